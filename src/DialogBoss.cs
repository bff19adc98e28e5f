/*
 * Boss encounter dialog. build shows the current map's boss sprite and name, lists one
 * MissionRequire row per requirement of the map's boss mission, and stores a callback. show
 * switches between the unfinished and finished mission views by whether the mission is valid, and
 * offers the video button only when a rewarded boss ad is loaded. complete processes a fresh copy
 * of the boss mission, runs the callback and closes the dialog. Watching a video through to its
 * reward also reaches complete. Enabling hides the map buttons and disabling brings them back.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DialogBoss : MonoBehaviour {
	public Image image;
	public Text nameText;

	[Space()]
	public GameObject taskRequiresView;

	[Space()]
	public GameObject missionNormalView;
	public GameObject missionEndView;

	public GameObject videoButton;

	[Space()]
	public MissionRequire missionBase;

	private MissionAttrs m;

	private System.Action action;

	public void build(System.Action action) {
		MapValues map = Maps.instance.get();
		MonsterValues mv = MonsterAttrs.instance.get( map.bossName );

		image.sprite = mv.sprite;
		nameText.text = mv.showName;

		m = new MissionAttrs();
		m.mission = map.bossMission;
		// Removes rows left from an earlier build before adding new ones.
		while (taskRequiresView.transform.childCount > 0) {
			DestroyImmediate(taskRequiresView.transform.GetChild(0).gameObject);
		}
		if (m.missionAttrs.requires.Length > 0) {
			foreach (MissionRequireAttr mr in m.missionAttrs.requires) {
				print(mr.type + ", " + mr.name);
				var go = Instantiate(missionBase.gameObject);
				go.transform.SetParent(taskRequiresView.transform, true);
				go.transform.localScale = Vector3.one;
				go.SetActive(true);
				var mrc = go.GetComponent<MissionRequire>();
				mrc.set(mr);
			}
		}

		this.action = action;
	}

	public void show() {
		// Reads m, so build has to run before show.
		missionNormalView.SetActive(!m.valid());
		missionEndView.SetActive(m.valid());

		videoButton.SetActive(AdsManager.adLoaded(AdType.RewardedBoss));
	}

	public void hide() {
		BossScreen.hide();
	}

	public void video() {
		MsgManager.show(TextLang.get("ask_boss_video"), MsgMode.Ask, null, delegate (bool yes) {
			if (yes) {
				if (!AdsManager.adLoaded(AdType.RewardedBoss)) {
					MsgManager.showError(TextLang.get("video_wait"));
				} else {
					// A video that ends without a reward closes the dialog instead of completing.
					AdsManager.Show(AdType.RewardedBoss, delegate (bool reward) {
						if (reward) {
							Analytics.LogEvent("Boss", "Watch_Video", 1);
							this.complete();
						} else {
							this.hide();
						}
					});
				}
			}
		});		
	}

	public void complete() {
		MapValues map = Maps.instance.get();

		// Uses a fresh MissionAttrs for the map's boss mission instead of m, so it does not depend
		// on build having run.
		m = new MissionAttrs();
		m.mission = map.bossMission;
		m.process();

		if (action != null) {
			action();
		}
		
		hide();
	}

	public void end() {
		hide();
	}

	void OnEnable() {
		MapScreen.hideButtons();
	}

	void OnDisable() {
		MapScreen.showButtons();
	}
}
