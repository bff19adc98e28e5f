/*
 * Mission dialog panel. build fills the image, the localized title and text, and one requirement
 * entry and one reward entry per mission item, then stores the mission and an optional callback.
 * show picks the normal or end view by whether the mission is valid, and complete shows the
 * rewards, processes the mission, runs the callback and closes the host screen. Map buttons stay
 * hidden while the panel is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using SpaceLife;

public class GenericNPC : MonoBehaviour {

    public Image image;
    public Text missionNameText, missionText;
    [Space]
    public GameObject taskRequiresView;
    public GameObject taskRewardsView;
    [Space]
    public GameObject missionNormalView;
    public GameObject missionEndView;
    [Space]
    public Reward rewardBase;
    public MissionRequire missionBase;
    private MissionAttrs m;
    private System.Action action;

    public void build(MissionAttrs m, Sprite s, System.Action action = null)
    {
        image.sprite = s;
        missionNameText.text = TextLang.get("Quests", ':', m.nameText);
        missionText.text = processText(m, TextLang.get("Quests", ':', m.text));
        // DestroyImmediate is needed here: Destroy is deferred, so childCount would not drop and
        // the loop would not end.
        while (taskRequiresView.transform.childCount > 0)
        {
            DestroyImmediate(taskRequiresView.transform.GetChild(0).gameObject);
        }
        if (m.missionAttrs.requires.Length > 0)
        {
            foreach (MissionRequireAttr attr in m.missionAttrs.requires)
            {
                print(attr.type + ", " +attr.name);
                GameObject obj = Instantiate(missionBase.gameObject);
                obj.transform.SetParent(taskRequiresView.transform, true);
                obj.transform.localScale = Vector3.one;
                obj.SetActive(true);
                obj.GetComponent<MissionRequire>().set(attr);
            }
        }
        while (taskRewardsView.transform.childCount > 0)
        {
            DestroyImmediate(taskRewardsView.transform.GetChild(0).gameObject);
        }
        if (m.rewardAttrs.rewards.Length > 0)
        {
            foreach (RewardAttr attr in m.rewardAttrs.rewards)
            {
                GameObject obj = Instantiate(rewardBase.gameObject);
                obj.transform.SetParent(taskRewardsView.transform, true);
                obj.transform.localScale = Vector3.one;
                obj.SetActive(true);
                obj.GetComponent<Reward>().build(attr);
            }
        }
        // Stored after the lists are built; show and complete read these.
        this.m = m;
        this.action = action;
    }

    private string processText(MissionAttrs m, string text)
    {
        if(string.IsNullOrEmpty(text))
        {
            return text;
        }
        // Tokens are %s, %q or %l followed by a requirement index: s gives minSize with one
        // decimal plus "m", q gives count, and l gives count minus one.
        MatchCollection results = Regex.Matches(text, "%([sql])(\\d+)");
        foreach (Match match in results) // s = size; q = quant; l = lower
        {
            int pos = int.Parse(match.Groups[2].Value);
            if(match.Groups[1].Value.Equals("s"))
            {
                // Example: %s0 with minSize 3 becomes "3.0m"; Replace swaps every copy of the same
                // token.
                text = text.Replace(match.Groups[0].Value, m.missionAttrs.requires[pos].minSize.ToString("F1") + "m");
            }
            else if(match.Groups[1].Value.Equals("q"))
            {
                text = text.Replace(match.Groups[0].Value, m.missionAttrs.requires[pos].count.ToString());
            }
            else if(match.Groups[1].Value.Equals("l"))
            {
                // Example: %l1 with count 5 becomes "4".
                text = text.Replace(match.Groups[0].Value, (m.missionAttrs.requires[pos].count - 1).ToString());
            }
        }
        return text;
    }

    public void show()
    {
        missionNormalView.SetActive(!m.valid());
        missionEndView.SetActive(m.valid());
    }

    public void hide()
    {
        GenericMissionScreen.hide();
    }

    public void complete()
    {
        if(m.rewardAttrs != null)
        {
            foreach(RewardAttr r in m.rewardAttrs.rewards)
            {
                RewardScreen.show(r, true);
            }
        }
        // Rewards are shown before process and the callback run, and the host screen closes last.
        m.process();
        if(action != null)
        {
            action.Invoke();
        }
        hide();
    }

    public void end()
    {
        hide();
    }

    /// <summary>
    /// Map buttons return in OnDisable, so any path that deactivates this object restores them.
    /// </summary>
    void OnEnable()
    {
        MapScreen.hideButtons();
    }

    void OnDisable()
    {
        MapScreen.showButtons();
    }
}
