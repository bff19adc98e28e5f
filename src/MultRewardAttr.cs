/*
 * Parses a semicolon-separated reward string into RewardAttr entries and applies them all
 * together.
 */
using UnityEngine;
using System;

public class MultRewardAttr {

    public RewardAttr[] rewards;

    /// <summary>
    /// The same award value goes to every entry, so each "*" reward is sized from the full mission
    /// award.
    /// </summary>
    public MultRewardAttr(string str, float award = 0) {
        if (string.IsNullOrEmpty(str)) {
            rewards = new RewardAttr[0];
        } else {
            string[] split = str.Split(';');
            rewards = new RewardAttr[split.Length];
            for (int i = 0; i < split.Length; i++) {
                rewards[i] = new RewardAttr(split[i], award);
            }
        }
    }

    public void process() {
        foreach (RewardAttr att in rewards) {
            att.process();
        }
    }

    /// <summary>
    /// Builds without an award, so any "*" count here rounds to 0.
    /// </summary>
    public static MultRewardAttr build(string str) {
        return new MultRewardAttr(str);
    }
}
