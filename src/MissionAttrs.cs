/*
 * Serializable mission definition. Its requirement and reward strings are parsed lazily into
 * requirement and reward sets. The reward set uses twice the requirements' award as the base for
 * any "*" counts. valid checks every requirement. process consumes the requirements but does not
 * give the rewards.
 */
using UnityEngine;
using System;

[Serializable]
public class MissionAttrs {

    public string nameText;
    public string text;
    public string descText;
    [Space]
    public string mission;
    [Space]
    public string reward;

    private MultRewardAttr _rewardAttrs;
    public MultRewardAttr rewardAttrs
    {
        get
        {
            if (_rewardAttrs == null)
            {
                // Reading rewardAttrs parses the requirements first. The result is cached, so
                // changing reward or mission afterwards has no effect.
                _rewardAttrs = new MultRewardAttr(reward, missionAttrs.calcAward() * 2);
            }
            return _rewardAttrs;
        }
    }

    private MultMissionRequireAttr _missionAttrs;
    public MultMissionRequireAttr missionAttrs
    {
        get
        {
            if (_missionAttrs == null)
            {
                // Parsed on first access and cached for the object's lifetime.
                _missionAttrs = new MultMissionRequireAttr(mission);
            }
            return _missionAttrs;
        }
    }

    /// <summary>
    /// Takes monsters and items without checking valid; callers use valid first so that counts do
    /// not go below what is required.
    /// </summary>
    public void process() {
        foreach (MissionRequireAttr att in missionAttrs.requires) {
            att.process();
        }
    }

    public bool valid() {
        // Stops at the first failed requirement; a mission with no requirements is always valid.
        foreach (MissionRequireAttr att in missionAttrs.requires) {
            if (!att.valid()) {
                return false;
            }
        }
        return true;
    }
}
