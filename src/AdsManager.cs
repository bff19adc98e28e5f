/*
 * Loads and shows AdMob rewarded and interstitial ads for four ad types kept in a dictionary keyed
 * by AdType. Start fills that dictionary with per-platform unit IDs, initializes the SDK and
 * begins a load for each type. Ad event handlers only set flags on the type's AdInfo. Each frame,
 * Update passes the outcome to the callback that Show stored, then clears it. A reward, close,
 * load failure or app exit through an ad drops the ad object and loads it again after RETRY_DELAY
 * seconds.
 */
using UnityEngine;
using System.Collections;
using GoogleMobileAds.Api;
using System;
using System.Collections.Generic;

/// <summary>
/// Per-type state shared by loadAd, the handlers, Update and Show. Handlers raise end and reward
/// and Update clears them. loadingAd blocks overlapping loads, and subscribed marks rewarded
/// handlers as attached.
/// </summary>
class AdInfo {
	public string android_ID;
	public string iOS_ID;
	public bool end;
	public bool reward;
	public bool loadingAd;
	public bool subscribed;
	public Action<bool> action;
	public RewardBasedVideoAd rewardVideo;
	public InterstitialAd interstitial;
}

public class AdsManager : MonoBehaviour {
	public bool debug;

	private RewardBasedVideoAd rewardVideo;
	private static AdsManager instance;
	private AdRequest request;
	private InterstitialAd interstitial;
	private static int RETRY_DELAY = 20;

	private bool reward, reload, started, loadingAd, loadingInterstitial;
	private float interstitialTime;
	private Action<bool> action;
	/// <summary>
	/// The rewarded type last passed to Show. The shared rewarded handlers compare against it.
	/// </summary>
	private AdType shown;

	Dictionary<AdType, AdInfo> hash;

	/// <summary>
	/// Static members read this instance. Show and forceReload also need Start to have run, because
	/// hash is built there.
	/// </summary>
	void Awake() {
		instance = this;
	}

	// Use this for initialization
	void Start () {
		Debug.Log("Starting Ads");

		string appid;
		appid = "YOUR_ADMOB_APP_ID";
		
		hash = new Dictionary<AdType, AdInfo>();

		hash.Add(AdType.Rewarded, new AdInfo() { android_ID = "YOUR_ANDROID_REWARDED_AD_UNIT_ID", iOS_ID = "YOUR_IOS_REWARDED_AD_UNIT_ID" });
		hash.Add(AdType.RewardedBoss, new AdInfo() { android_ID = "YOUR_ANDROID_REWARDED_BOSS_AD_UNIT_ID", iOS_ID = "YOUR_IOS_REWARDED_BOSS_AD_UNIT_ID" });
		hash.Add(AdType.RewardedCraft, new AdInfo() { android_ID = "YOUR_ANDROID_REWARDED_CRAFT_AD_UNIT_ID", iOS_ID = "YOUR_IOS_REWARDED_CRAFT_AD_UNIT_ID" });
		hash.Add(AdType.Interstitial, new AdInfo() { android_ID = "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID", iOS_ID = "YOUR_IOS_INTERSTITIAL_AD_UNIT_ID" });

		MobileAds.Initialize(appid);

		foreach (KeyValuePair<AdType, AdInfo> pair in hash) {
			loadAd(pair.Key);
		}
	}
	

	// Update is called once per frame
	void Update () {
		// When a handler has raised end, the type's callback runs once with its reward flag. For
		// example, OnAdRewarded sets reward and end, so the next frame calls action(true), and a
		// close without a reward yields action(false).
		foreach (KeyValuePair<AdType, AdInfo> pair in hash) {
			if (pair.Value.end) {
				if (pair.Value.action != null) {
					pair.Value.action(pair.Value.reward);
					pair.Value.action = null;
				}
				pair.Value.end = false;
				pair.Value.reward = false;
			}
		}

		if (reward) {
			if (action != null) {
				action(true);
				action = null;
			}

			reward = false;
		}
	}

	void loadAd(AdType type) {
		AdInfo info = hash[type];
		
		// While a load for this type is pending, the call does nothing. The handlers or
		// forceReload clear the flag.
		if (info.loadingAd) {
			return;
		}
		
		// When remote config disables ads, nothing loads and loadingAd stays false, so a later
		// call can still try.
		bool enableAds = RemoteConfig.instance.getBool("enable_ads", true);
		if(!enableAds) {
			return;
		}

		info.loadingAd = true;
		// Any platform other than iPhone uses the Android ID.
		string rewardID = Application.platform == RuntimePlatform.IPhonePlayer ? info.iOS_ID : info.android_ID;

        if(debug) {
            request = new AdRequest.Builder()
                .AddTestDevice("YOUR_TEST_DEVICE_ID_1")
                .AddTestDevice("YOUR_TEST_DEVICE_ID_2")
                .AddTestDevice("YOUR_TEST_DEVICE_ID_3")
                .Build();
        } else {
            request = new AdRequest.Builder().Build();
        }

		if (type == AdType.Interstitial) {
			info.interstitial = new InterstitialAd(rewardID);
			info.interstitial.LoadAd(request);

			// reloadAd only schedules the next load RETRY_DELAY seconds ahead. Clearing loadingAd
			// after it therefore still happens before that loadAd runs.
			info.interstitial.OnAdClosed += (object o, EventArgs args) => {
				reloadAd(type);
				info.loadingAd = false;
				info.end = true;
			};
			info.interstitial.OnAdFailedToLoad += (object o, AdFailedToLoadEventArgs args) => {
				print(args.Message);
				reloadAd(type);
				info.loadingAd = false;
			};
			info.interstitial.OnAdLeavingApplication += (object o, EventArgs args) => {
				reloadAd(type);
				info.loadingAd = false;
			};
		} else{
			// All rewarded types take the same RewardBasedVideoAd.Instance, so their AdInfo
			// entries point at one shared ad object.
			info.rewardVideo = RewardBasedVideoAd.Instance;
			info.rewardVideo.LoadAd(request, rewardID);
			// The one rewarded video object serves every rewarded type: each type's handlers are
			// added once, and only the type being shown takes its events.
			if (info.subscribed) {
				return;
			}
			info.subscribed = true;

			info.rewardVideo.OnAdRewarded += (object o, Reward r) => {
				if (shown != type) return;
				reloadAd(type);
				info.loadingAd = false;
				info.reward = true;
				info.end = true;
			};
			info.rewardVideo.OnAdClosed += (object o, EventArgs args) => {
				if (shown != type) return;
				reloadAd(type);
				info.loadingAd = false;
				info.end = true;
			};
			info.rewardVideo.OnAdLeavingApplication += (object o, EventArgs args) => {
				if (shown != type) return;
				reloadAd(type);
				info.loadingAd = false;
			};
			// Load failures are not filtered by shown. Each subscribed rewarded type's failure
			// handler runs and schedules its own reload.
			info.rewardVideo.OnAdFailedToLoad += (object o, AdFailedToLoadEventArgs args) => {
				print(args.Message);
				reloadAd(type);
				info.loadingAd = false;
			};
		}
	}

	/// <summary>
	/// Clearing both references makes Show and adLoaded treat the type as not loaded until the
	/// delayed loadAd creates a new ad.
	/// </summary>
	void reloadAd(AdType type) {
		if (hash[type].interstitial != null) {
			hash[type].interstitial.Destroy();
		}
		hash[type].rewardVideo = null;
		hash[type].interstitial = null;
		StartCoroutine(_reloadAd(type));
	}

	IEnumerator _reloadAd(AdType type) {
		yield return new WaitForSeconds(RETRY_DELAY);
		loadAd(type);
	}

	public static void forceReload(AdType type) {
		instance.hash[type].loadingAd = false;
		instance.hash[type].rewardVideo = null;
		instance.loadAd(type);
	}

	/// <summary>
	/// Rewarded is tried before interstitial. The callback runs later from Update once a handler
	/// raises end, or at once with false if neither ad is loaded.
	/// </summary>
	public static void Show(AdType type, Action<bool> action = null) {
		if(instance.hash[type].rewardVideo != null && instance.hash[type].rewardVideo.IsLoaded() ) {
			instance.shown = type;
			instance.hash[type].action = action;
			instance.hash[type].rewardVideo.Show();
		} else if(instance.hash[type].interstitial != null && instance.hash[type].interstitial.IsLoaded()) {
			instance.hash[type].action = action;
			instance.hash[type].interstitial.Show();
		} else
        {
            if (action != null)
                action(false);
        }
	}

	/// <summary>
	/// Returns false before Awake has set the instance.
	/// </summary>
	public static bool adLoaded(AdType type) {
		if(instance == null) {
			return false;
		}

		return (instance.hash[type].rewardVideo != null && instance.hash[type].rewardVideo.IsLoaded())
			|| (instance.hash[type].interstitial != null && instance.hash[type].interstitial.IsLoaded());
	}
}
