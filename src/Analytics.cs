/*
 * Static helpers that forward game events to Firebase Analytics and Unity Analytics. Each helper
 * first checks valid(), then calls each backend whose static flag is on. The helpers' Firebase
 * calls sit in try blocks, so a Firebase exception does not reach the caller, while the Unity
 * calls are not wrapped. valid() stops logging past the premium or money thresholds, after a
 * failed license check, or while the multiplayer view is open.
 */
using UnityEngine;
using Firebase.Analytics;
using UnityEngine.Analytics;

public class Analytics : MonoBehaviour {
	public static Analytics instance = null;
	private static bool googleActive = false;
	/// <summary>
	/// firebaseActive and unityActive gate their backend in every method here.
	/// </summary>
	private static bool firebaseActive = false;
	private static bool unityActive = false;

	/// <summary>
	/// Logs the license failure event directly rather than through LogEvent, because valid()
	/// returns false whenever LicenseCheckFailed is 1 and would drop it.
	/// </summary>
	void Start () {
		instance = this;

		if(SecurePrefs.instance.getInt("LicenseCheckFailed") == 1) {
			if(firebaseActive) {
				FirebaseAnalytics.LogEvent("License_check_failed");
			}

			if(unityActive) {
				UnityEngine.Analytics.Analytics.CustomEvent("License_check_failed");
			}
		}
	}

	/// <summary>
	/// Sends a bare event name with no parameters.
	/// </summary>
	public static void LogEvent(string name) {
		if (valid()) {
			if (firebaseActive) {
				try {
					FirebaseAnalytics.LogEvent(name);
				} catch(System.Exception e) {

				}
			}

			if (unityActive) {
				UnityEngine.Analytics.Analytics.CustomEvent(name);
			}
		}
	}

	/// <summary>
	/// Firebase gets the standard item name and quantity parameters, and Unity gets the same values
	/// under the keys name and quantity.
	/// </summary>
	public static void LogEvent(string e, string name, int quant = 1) {
		if (valid()) {
			if (firebaseActive) {
				try {
					FirebaseAnalytics.LogEvent(
						e,
						new Parameter[] {
							new Parameter(FirebaseAnalytics.ParameterItemName, name),
							new Parameter(FirebaseAnalytics.ParameterQuantity, quant)
						}
					);
				} catch(System.Exception e2) {

				}
			}

			if (unityActive) {
				UnityEngine.Analytics.Analytics.CustomEvent(e, new System.Collections.Generic.Dictionary<string, object>() {
						{ "name", name },
						{ "quantity", quant}});
			}
		}
	}

	/// <summary>
	/// Same as the overload above, with an item category added for both backends.
	/// </summary>
	public static void LogEvent(string e, string category, string name, int quant = 1) {
		if (valid()) {
			if (firebaseActive) {
				try {
					FirebaseAnalytics.LogEvent(
						e,
						new Parameter[] {
							new Parameter(FirebaseAnalytics.ParameterItemName, name),
							new Parameter(FirebaseAnalytics.ParameterItemCategory, category),
							new Parameter(FirebaseAnalytics.ParameterQuantity, quant)
						}
					);
				} catch(System.Exception e2) {

				}
			}

			if (unityActive) {
				UnityEngine.Analytics.Analytics.CustomEvent(e, new System.Collections.Generic.Dictionary<string, object>() {
						{ "name", name },
						{ "category", category },
						{ "quantity", quant}});
			}
		}
	}

	/// <summary>
	/// The three earn helpers share Firebase's standard earn-currency event and differ only in the
	/// currency name. Unity gets a separate event name per currency.
	/// </summary>
	public static void logEarnCoins(int coins) {
		if (valid()) {
			if (firebaseActive) {
				try {
					FirebaseAnalytics.LogEvent(
						FirebaseAnalytics.EventEarnVirtualCurrency,
						new Parameter[] {
						new Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, "Coins"),
						new Parameter(FirebaseAnalytics.ParameterValue, coins)}
					);
				} catch(System.Exception e) {

				}
			}

			if (unityActive) {
				UnityEngine.Analytics.Analytics.CustomEvent("Earn_Coins", new System.Collections.Generic.Dictionary<string, object>() { { "value", coins } });
			}
		}
	}

	public static void logEarnCredits(int coins) {
		if (valid()) {
			if (firebaseActive) {
				try {
					FirebaseAnalytics.LogEvent(
						FirebaseAnalytics.EventEarnVirtualCurrency,
						new Parameter[] {
						new Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, "Credits"),
						new Parameter(FirebaseAnalytics.ParameterValue, coins)}
					);
				} catch(System.Exception e) {

				}
			}

			if (unityActive) {
				UnityEngine.Analytics.Analytics.CustomEvent("Earn_Credits", new System.Collections.Generic.Dictionary<string, object>() { { "value", coins } });
			}
		}
	}

	public static void logEarnPVPCoins(int coins) {
		if (valid()) {
			if (firebaseActive) {
				try {
					FirebaseAnalytics.LogEvent(
						FirebaseAnalytics.EventEarnVirtualCurrency,
						new Parameter[] {
						new Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, "PVP-Coins"),
						new Parameter(FirebaseAnalytics.ParameterValue, coins)}
					);
				} catch(System.Exception e) {

				}
			}

			if (unityActive) {
				UnityEngine.Analytics.Analytics.CustomEvent("Earn_PVP_Coins", new System.Collections.Generic.Dictionary<string, object>() { { "value", coins } });
			}
		}
	}

	/// <summary>
	/// The three spend helpers mirror the earn ones with Firebase's spend-currency event, sending
	/// the currency name and amount.
	/// </summary>
	public static void logSpentCoins(string name, int coins) {
		if (valid()) {
			if (firebaseActive) {
				try {
					FirebaseAnalytics.LogEvent(
						FirebaseAnalytics.EventSpendVirtualCurrency,
						new Parameter[] {
						new Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, "Coins"),
						new Parameter(FirebaseAnalytics.ParameterValue, coins)}
					);
				} catch(System.Exception e) {

				}
			}

			if (unityActive) {
				UnityEngine.Analytics.Analytics.CustomEvent("Spent_Coins", new System.Collections.Generic.Dictionary<string, object>() { { "value", coins } });
			}
		}
	}

	public static void logSpentCredits(string name, int coins) {
		if (valid()) {
			if (firebaseActive) {
				try {
					FirebaseAnalytics.LogEvent(
						FirebaseAnalytics.EventSpendVirtualCurrency,
						new Parameter[] {
						new Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, "Credits"),
						new Parameter(FirebaseAnalytics.ParameterValue, coins)}
					);
				} catch(System.Exception e) {

				}
			}
			if (unityActive) {
				UnityEngine.Analytics.Analytics.CustomEvent("Spent_Credits", new System.Collections.Generic.Dictionary<string, object>() { { "value", coins } });
			}
		}
	}

	public static void logSpentPVPCoins(string name, int coins) {
		if (valid()) {
			if (firebaseActive) {
				try {
					FirebaseAnalytics.LogEvent(
						FirebaseAnalytics.EventSpendVirtualCurrency,
						new Parameter[] {
						new Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, "PVP-Coins"),
						new Parameter(FirebaseAnalytics.ParameterValue, coins)}
					);
				} catch(System.Exception e) {

				}
			}
			if (unityActive) {
				UnityEngine.Analytics.Analytics.CustomEvent("Spent_PVP_Coins", new System.Collections.Generic.Dictionary<string, object>() { { "value", coins } });
			}
		}
	}

	/// <summary>
	/// Firebase gets the standard level-up event with the level number, and Unity gets Level_Up.
	/// </summary>
	public static void LogLevel(int level) {
		if (valid()) {
			if (firebaseActive) {
				try  {
					FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLevelUp, new Parameter(FirebaseAnalytics.ParameterLevel, level));
				} catch(System.Exception e) {

				}
			}

			if (unityActive) {
				UnityEngine.Analytics.Analytics.CustomEvent("Level_Up", new System.Collections.Generic.Dictionary<string, object>() { { "level", level } });
			}
		}
	}

	/// <summary>
	/// Firebase gets the standard unlock-achievement event with the name as the achievement ID.
	/// </summary>
	public static void LogAchievement(string name) {
		if (valid()) {
			if (firebaseActive) {
				try {
					FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventUnlockAchievement,
						new Parameter(FirebaseAnalytics.ParameterAchievementId, name));
				} catch(System.Exception e) {

				}
			}

			if (unityActive) {
				UnityEngine.Analytics.Analytics.CustomEvent("Unlock_Achievement", new System.Collections.Generic.Dictionary<string, object>() { { "name", name } });
			}
		}
	}

	/// <summary>
	/// Logs the name as the item category of Firebase's view-item-list event.
	/// </summary>
	public static void LogViewItemList(string name) {
		if (valid()) {
			if (firebaseActive) {
				try {
					FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventViewItemList,
						new Parameter(FirebaseAnalytics.ParameterItemCategory, name));
				} catch(System.Exception e) {

				}
			}

			if (unityActive) {
				UnityEngine.Analytics.Analytics.CustomEvent("View_Items", new System.Collections.Generic.Dictionary<string, object>() { { "name", name } });
			}
		}
	}

	/// <summary>
	/// Firebase records the screen through SetCurrentScreen rather than an event, and Unity gets a
	/// custom Screen event.
	/// </summary>
	public static void LogScreen(string screen) {
		if (valid()) {
			if (firebaseActive) {
				try {
					FirebaseAnalytics.SetCurrentScreen(screen, null);
				} catch(System.Exception e) {

				}
			}

			if (unityActive) {
				UnityEngine.Analytics.Analytics.CustomEvent("Screen", new System.Collections.Generic.Dictionary<string, object>() { { "name", screen } });
			}
		}
	}

	/// <summary>
	/// Unlike the other helpers, the tutorial ones print a caught Firebase exception.
	/// </summary>
	public static void LogTutorialBegin() {
		if (valid()) {
			if (firebaseActive) {
				try {
					FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventTutorialBegin);
				}catch(System.Exception e) {
					print(e.ToString());
				}
			}

			if (unityActive) {
				UnityEngine.Analytics.Analytics.CustomEvent("TutorialBegin");
			}
		}
	}

	public static void LogTutorialComplete() {
		if (valid()) {
			if (firebaseActive) {
				try {
					FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventTutorialComplete);
				}catch(System.Exception e) {
					print(e.ToString());
				}
			}

			if (unityActive) {
				UnityEngine.Analytics.Analytics.CustomEvent("TutorialComplete");
			}
		}
	}

	/// <summary>
	/// Logging is allowed only while premium currency reached is at most 2500 and money reached is
	/// at most 10,000,000; for example, 2500 passes and 2501 blocks. It also needs
	/// LicenseCheckFailed not equal to 1 and the multiplayer view closed. All four singletons read
	/// here must be set before any helper is called.
	/// </summary>
	private static bool valid() {
		return PremiumMoney.instance.getReached() <= 2500 && Money.instance.getReached() <= 10000000
			&& SecurePrefs.instance.getInt("LicenseCheckFailed") != 1 && !MultiplayerSocial.instance.isView();
	}

	/// <summary>
	/// Prints both arguments but logs only the first, as the item name of an Exception event with
	/// quantity 1.
	/// </summary>
	public static void LogException(string a, bool b) {
		print("Event Exception: " + a + "," + b);
		LogEvent("Exception", a, 1);
	}
}
