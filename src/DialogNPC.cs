/*
 * NPC conversation panel with dialog, task and shop views. build fills the header and splits the
 * intro or mission text into semicolon-separated pages. It also rebuilds the requirement, reward
 * and shop item rows. show then picks which view opens, so build must run first. next pages
 * through the text; after the last page it opens the task view for a mission, or otherwise closes
 * the panel. Every closing path runs the stored callback and then hides the mission screen.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DialogNPC : MonoBehaviour {

	public Image image;
	public Text nameText;
	public Text dialogNameText;
	public Text dialogText;

	[Space()]
	public GameObject dialogView;
	public GameObject taskView;
	public GameObject shopView;

	[Space()]
	public GameObject taskRequiresView;
	public GameObject taskRewardsView;

	[Space()]
	public GameObject dialogIntrolView;
	public GameObject dialogNormalView;
	public GameObject dialogAcceptView;

	public GameObject missionNormalView;
	public GameObject missionEndView;

	[Space()]
	public SpaceLife.Reward rewardBase;
	public MissionRequire missionBase;

	[Space()]
	public GameObject itemsView;
	public Item baseItem;

	[Space()]
	public GameObject shopButton;
	public GameObject backButton;

	public GameObject completeButtonTest;

	private GameObject o;
	private NPC npc;
	private System.Action action;

	private int actual;
	private string[] texts;

	private MissionAttrs m;

	private bool intro;

	public void build(MissionAttrs m, NPC npc, bool intro) {
		this.npc = npc;
		this.m = m;
		this.intro = intro;
		image.sprite = npc.sprite;
		nameText.text = npc.showName;

		// In intro mode the pages are localisation keys, which updateText turns into text.
		if (intro) {
			print(npc.introText + ", " + TextLang.get(npc.introText));
			dialogNameText.text = TextLang.get("introduction") + ":";
			texts = npc.introText.Split( new char[] { ';' } );
		}

		if (m != null) {
			// Mission pages replace intro pages only outside intro mode. The header marks a
			// mission that has already been accepted as in progress.
			if (!intro) {
				if (!npc.accept) {
					dialogNameText.text = TextLang.get("Quests", ':', m.nameText);
				} else {
					dialogNameText.text = TextLang.get("Quests", ':', m.nameText) + " (" + TextLang.get("in_progress") + ")";
				}
				texts = m.text.Split(new char[] { ';' });
			}

			// The requirement and reward rows are cleared first, so repeated builds do not pile up
			// duplicates.
			while (taskRequiresView.transform.childCount > 0) {
				DestroyImmediate(taskRequiresView.transform.GetChild(0).gameObject);
			}
			print(m.missionAttrs.requires.Length);
			if (m.missionAttrs.requires.Length > 0) {
				foreach (MissionRequireAttr mr in m.missionAttrs.requires) {
					var go = Instantiate(missionBase.gameObject);
					go.transform.SetParent(taskRequiresView.transform, true);
					go.transform.localScale = Vector3.one;
					go.SetActive(true);
					var mrc = go.GetComponent<MissionRequire>();
					mrc.set(mr);
				}
			}

			while (taskRewardsView.transform.childCount > 0) {
				DestroyImmediate(taskRewardsView.transform.GetChild(0).gameObject);
			}

			if (m.rewardAttrs.rewards.Length > 0) {
				foreach (RewardAttr r in m.rewardAttrs.rewards) {
					var go = Instantiate(rewardBase.gameObject);
					go.transform.SetParent(taskRewardsView.transform, true);
					go.transform.localScale = Vector3.one;
					go.SetActive(true);
					SpaceLife.Reward reward = go.GetComponent<SpaceLife.Reward>();
					reward.build(r);
				}
			}
		}

		// The shop rows are rebuilt only when the NPC sells something. An empty shop keeps any
		// rows already there.
		if (npc.shop.Length > 0) {
			while (itemsView.transform.childCount > 0) {
				DestroyImmediate(itemsView.transform.GetChild(0).gameObject);
			}
			foreach (ShopItem i in npc.shop) {
				var go = Instantiate(baseItem.gameObject);
				go.transform.SetParent(itemsView.transform, true);
				go.transform.localScale = Vector3.one;
				go.GetComponent<Item>().name = i.itemName;
				go.GetComponent<Item>().overrideValue = i.value;
				go.SetActive(true);
			}
		}


		// The test complete button appears only when the forceMissionPass global is on.
		completeButtonTest.SetActive(Globals.get().forceMissionPass);
	}

	private void updateText() {
		if (m != null && !intro) {
			// Mission pages are localised, and then their placeholders are filled in from the
			// mission's requirements.
			dialogText.text = processText(m, TextLang.get("Quests", ':', texts[actual].Trim()));
		} else {
			dialogText.text = TextLang.get(texts[actual].Trim());
		}
	}

	/// <summary>
	/// Moves to the next page. Past the last page it returns false without touching the text, so
	/// next can switch views.
	/// </summary>
	private bool nextText() {
		actual++;
		if (actual >= texts.Length) {
			return false;
		}
		updateText();
		return true;

	}

	/// <summary>
	/// Replaces %s, %q or %l followed by a requirement index. s gives minSize to one decimal plus
	/// "m", q gives count, and l gives count minus one. For example, with requires[0].count = 5,
	/// "Bring %q0" becomes "Bring 5" and %l0 becomes 4. The index must exist in requires.
	/// </summary>
	private string processText(MissionAttrs m, string text) {
		if (string.IsNullOrEmpty(text)) {
			return text;
		}
		MatchCollection matchs = Regex.Matches(text, @"%([sql])(\d+)");

		foreach (Match v in matchs) {
			int index = int.Parse(v.Groups[2].Value);

			if (v.Groups[1].Value.Equals("s")) {
				text = text.Replace(v.Groups[0].Value, m.missionAttrs.requires[index].minSize.ToString("F1") + "m");
			} else if (v.Groups[1].Value.Equals("q")) {
				text = text.Replace(v.Groups[0].Value, m.missionAttrs.requires[index].count.ToString());
			} else if (v.Groups[1].Value.Equals("l")) {
				text = text.Replace(v.Groups[0].Value, (m.missionAttrs.requires[index].count - 1).ToString());
			}
		}

		return text;
	}

	/// <summary>
	/// Intro takes priority over shop. Otherwise an accepted mission opens its task view and an
	/// unaccepted one opens the dialog.
	/// </summary>
	public void show(bool intro, bool shop, System.Action action) {
		this.action = action;
		shopButton.SetActive(npc.hasShop());
		backButton.SetActive(npc.anyMission());

		if (intro) {
			showDialog(true);
		} else {
			if (shop) {
				showShop();
			} else {
				if (npc.accept) {
					showTask();
				} else {
					showDialog(false);
				}
			}
		}
	}

	private void showDialog(bool intro) {
		dialogView.SetActive(true);
		taskView.SetActive(false);
		shopView.SetActive(false);
		if (intro) {
			dialogIntrolView.SetActive(true);
			dialogNormalView.SetActive(false);
			dialogAcceptView.SetActive(false);
		} else {
			dialogIntrolView.SetActive(false);
			// A mission with requirements shows the normal dialog buttons; one without them shows
			// the accept buttons.
			dialogNormalView.SetActive(npc.hasMissionRequires());
			dialogAcceptView.SetActive(!npc.hasMissionRequires());
		}

		// Each opening of the dialog restarts at the first page.
		this.actual = 0;
		updateText();
	}

	private void showTask() {
		dialogView.SetActive(false);
		taskView.SetActive(true);
		shopView.SetActive(false);

		// A mission whose requirements are met shows the end view with its completion options.
		bool valid = npc.valid();
		missionNormalView.SetActive(!valid);
		missionEndView.SetActive(valid);
	}

	private void showShop() {
		dialogView.SetActive(false);
		taskView.SetActive(false);
		shopView.SetActive(true);
	}

	private void hide() {
		if (action != null) {
			action();
		}
		MissionScreen.hide();
	}

	public void next() {
		// With no pages, or after the last page, the panel leaves the dialog.
		if (texts == null || !nextText()) {
			if (m != null && !intro) {
				showTask();
			} else {
				hide();
			}
		}
	}

	public void back() {
		showDialog(false);
	}

	public void shop() {
		showShop();
	}

	public void ok() {
		// Marks the mission as accepted, so the next show opens the task view.
		npc.accept = true;
		hide();
	}

	public void complete() {
		// Shows each reward, then lets the NPC process the mission. The analytics event reads
		// actualMission after process has run.
		MissionAttrs m = npc.getMission();
		if (m.rewardAttrs != null) {
			foreach (RewardAttr r in m.rewardAttrs.rewards) {
				RewardScreen.show( r );
			}
		}

		npc.process();
		Analytics.LogEvent( "Mission_Completed", "NPC_" + npc.id + "_mission_" + (npc.actualMission + 1), 1 );
		hide();
	}

	public void accept() {
		// Completes only after the player confirms.
		MsgManager.show(TextLang.get("are_you_sure"), MsgMode.Ask, null, delegate (bool yes) {
			if (yes) {
				complete();
				
				return;
			}
		});
	}

	public void refuse() {
		MsgManager.show(TextLang.get("are_you_sure"), MsgMode.Ask, null, delegate (bool yes) {
			if (yes) {
				// After confirmation the NPC switches to another mission and the panel closes.
				npc.anotheMission();
				hide();

				return;
			}
		});
	}

	public void cancel() {
		hide();
	}

	void OnEnable() {
		MapScreen.hideButtons();
	}

	void OnDisable() {
		MapScreen.showButtons();
	}
}
