/*
 * Parses a semicolon-separated requirement string into MissionRequireAttr entries, then consumes
 * them or totals their award as a group.
 */
using UnityEngine;
using System;

public class MultMissionRequireAttr {

    public MissionRequireAttr[] requires;

    public MultMissionRequireAttr(string str) {
        // A null or empty string gives no requirements, so a mission built from it is valid at
        // once.
        if (string.IsNullOrEmpty(str)) {
            requires = new MissionRequireAttr[0];
        } else {
            string[] split = str.Split(';');
            MonoBehaviour.print(split.Length);
            requires = new MissionRequireAttr[split.Length];
            // Each segment is parsed on its own, and the order of the string is kept.
            for (int i = 0; i < split.Length; i++) {
                requires[i] = new MissionRequireAttr(split[i]);
            }
        }
    }

    public void process() {
        foreach (MissionRequireAttr att in requires) {
            att.process();
        }
    }

    public float calcAward() {
        float r = 0;
        foreach (MissionRequireAttr att in requires) {
            // Item awards are asked for with sell=true, and the results of all entries are added
            // together.
            r += att.calcAward(true);
        }
        return r;
    }

    public static MultMissionRequireAttr build(string str) {
        return new MultMissionRequireAttr(str);
    }
}
