/*
 * Shows one saved battle as a list row: build decodes the stored replay to fill both sides' names,
 * tint the winner and format the duration and date, and press decodes the same data again to hide
 * the records screen and start the replay. build must run before press, which reads the info it
 * stores.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class BattleRecordItem : MonoBehaviour
{
    public Text player_A;

    public Text player_B;

    public Text durationText;

    public Text dateText;

    public Color winColor;

    /// <summary>
    /// Kept so press can decode the replay again; null until build runs.
    /// </summary>
    RecordInfo info;

    public BattleRecordItem()
    {
    }

    public void build(RecordInfo info)
    {
        this.info = info;
        BattleReplay battleReplay = BattleReplay.deserialize(info.data);
        this.player_A.text = battleReplay.player.playerName + " lv" + battleReplay.player.level;
        if (battleReplay.monster.isMonster)
        {
            MonsterValues monsterValue = MonsterAttrs.instance.get(battleReplay.monster.monsterName);
            this.player_B.text = TextLang.get("Monsters", ',', monsterValue.showName);
        }
        else
        {
            this.player_B.text = battleReplay.monster.playerName + " lv" + battleReplay.monster.level;
        }
        // Only winner values 1 and 2 tint a side, so any other value leaves both names in their
        // default color.
        if (battleReplay.winner == 1)
        {
            this.player_A.color = this.winColor;
        }
        if (battleReplay.winner == 2)
        {
            this.player_B.color = this.winColor;
        }
        float duration = battleReplay.getDuration();
        // Shown as minutes and zero-padded seconds, e.g. 125.7 seconds gives 2 and floor(5.7) = 5,
        // so "2:05".
        this.durationText.text = Mathf.FloorToInt(duration / 60f) + ":" + Mathf.FloorToInt(Mathf.Repeat(duration, 60f)).ToString("00");
        this.dateText.text = info.date.ToShortDateString() + " " + info.date.ToShortTimeString();
    }

    public void press()
    {
        BattleReplay battleReplay = BattleReplay.deserialize(this.info.data);
        BattleRecordsManager.instance.hide();
        MonsterCatchManager.replayHunt(battleReplay);
    }
}
