/*
 * Offers one reward per calendar day from a cycle parsed from the semicolon-separated rewards
 * string. Update opens the screen once the date differs from the last claim, unless the social
 * view is open or the tutorial is unfinished. show builds one item per day, marks days already
 * taken and scrolls to the current one. take grants the current reward and advances the day; after
 * the last day it empties the cycle so the next show parses it again. save and load keep the day,
 * the date and the cycle in SecurePrefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardManager : SaveLoad
{
	public static DailyRewardManager instance;
	public GameObject screen;
	public DailyRewardItem baseItem;
	public Transform view;
	public ScrollRect scroll;
	public string rewards;

	private int day;
	private System.DateTime date;
	private DailyReward[] days = new DailyReward[0] { };
	private bool isLoaded;

	private void OnEnable()
	{

	}

	public void show() {
		screen.SetActive(true);

		// An empty cycle means a first run or a finished cycle, so the rewards are parsed again
		// from the string.
		if (days.Length == 0) {
			var list = new List<DailyReward>();

			string[] split = rewards.Split(new char[] { ';' });
			foreach (string s in split) {
				list.Add(new DailyReward() { reward = RewardAttr.build(s) });
			}

			days = list.ToArray();
		}

		int count = 0;
		// The count caps the loop at 999 destructions.
		while (this.view.childCount > 0 && count++ < 999) {
			DestroyImmediate(this.view.GetChild(0).gameObject);
		}

		for (int i = 0; i < days.Length; i++) {
			GameObject go = Instantiate(baseItem.gameObject, this.view);
			go.GetComponent<DailyRewardItem>().build(i, days[i].reward, this.day > i);
		}

		LayoutRebuilder.ForceRebuildLayoutImmediate(scroll.GetComponent<RectTransform>());

		if (days.Length > 1) {
			// The scroll position runs from 0 to 1 across the days. For example, day 3 of 7 gives
			// 3 / 6 = 0.5. With one day the division would be by zero, so it is skipped.
			this.scroll.normalizedPosition = new UnityEngine.Vector2((float)this.day / (float)(days.Length - 1), 0f);
		}
	}

	public void take() {
		screen.SetActive(false);
		try {
			RewardScreen.show(days[day].reward);
		} catch (System.Exception) {
		}

		// Finishing the last day restarts the cycle at day 0 with an empty list. Any other day
		// advances by one.
		if (day >= days.Length - 1) {
			days = new DailyReward[0] { };
			day = 0;
		} else {
			day++;
		}
		date = System.DateTime.Now;
	}

	public override void Update() {
		base.Update();

		if (MultiplayerSocial.instance.isView() || !TutorialManager.isFinish()) {
			return;
		}

		if (System.DateTime.Now.Date != this.date.Date && !this.screen.activeSelf) {
			this.show();
		}
	}

	public override void save() {
		// Saving before load would write the field defaults over the stored progress.
		if (!isLoaded) return;
		SecurePrefs.instance.set("rd=", day);
		SecurePrefs.instance.set("rdd=", date.ToBinary().ToString());
		SecurePrefs.instance.set("drn=", days.Length);
		for (int i = 0; i < days.Length; i++) {
			SecurePrefs.instance.set("dr" + i + ".t=", (int)days[i].reward.type);
			SecurePrefs.instance.set("dr" + i + ".n=", days[i].reward.itemName);
			SecurePrefs.instance.set("dr" + i + ".c=", days[i].reward.count);
		}
	}

	public override void load() {
		isLoaded = true;
		day = SecurePrefs.instance.getInt("rd=");
		// With no stored date it defaults to now, so the screen first opens on the next calendar
		// day.
		date = System.DateTime.FromBinary( System.Convert.ToInt64( SecurePrefs.instance.getString("rdd=", System.DateTime.Now.ToBinary().ToString() ) ) );
		days = new DailyReward[SecurePrefs.instance.getInt("drn=")];
		for (int i = 0; i < days.Length; i++) {
			days[i] = new DailyReward();
			days[i].reward = new RewardAttr();
			days[i].reward.type = (RewardType)SecurePrefs.instance.getInt("dr" + i + ".t=");
			days[i].reward.itemName = SecurePrefs.instance.getString("dr" + i + ".n=");
			days[i].reward.count = SecurePrefs.instance.getInt("dr" + i + ".c=");
		}
	}
}
