/*
 * Keeps a capped list of locally recorded battle replays and shows either these or the multiplayer
 * records as a list of items. addRecord stores each finished replay with both player names, the
 * date, the duration and the serialized data, and drops the oldest entry once the limit is passed.
 * save and load keep the list in secure prefs under keys numbered by position, with the replay
 * bytes as Base64.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleRecordsManager : SaveLoad {

    public static BattleRecordsManager instance;
    public GameObject screen;

    /// <summary>
    /// Largest number of local records kept; each extra record pushes out the oldest one.
    /// </summary>
    public int limit = 10;

    public Transform contentArea;
    public BattleRecordItem itemBase;

    /// <summary>
    /// Null until load runs, so showLocal and addRecord depend on load having been called first.
    /// </summary>
    private List<RecordInfo> records;
    /// <summary>
    /// Blocks save until load has filled records, so an early save cannot overwrite stored records
    /// with an empty count.
    /// </summary>
    private bool loaded;

    void Awake()
    {
        instance = this;
    }

    public void showMultiplayer()
    {
        screen.SetActive(true);
        show(MultiplayerSocial.instance.getBattleRecords());
    }

    public void showLocal()
    {
        screen.SetActive(true);
        show(records);
    }

    /// <summary>
    /// Sorts the given list in place and rebuilds the item views from it.
    /// </summary>
    public void show(List<RecordInfo> list)
    {

        // The comparison subtracts the two records' ages, so a younger record sorts first and the
        // list runs newest to oldest.
        list.Sort((RecordInfo a, RecordInfo b) => (int)(System.DateTime.Now.Subtract(a.date).TotalSeconds - System.DateTime.Now.Subtract(b.date).TotalSeconds));

        // Removes the previous items at once, so old and new entries are never both counted under
        // contentArea.
        while(contentArea.childCount > 0)
        {
            DestroyImmediate(contentArea.GetChild(0).gameObject);
        }

        foreach(RecordInfo info in list)
        {
            BattleRecordItem item = Instantiate(itemBase.gameObject).GetComponent<BattleRecordItem>();
            item.build(info);
            // SetParent with worldPositionStays false keeps the item's local layout values inside
            // the list.
            item.transform.SetParent(contentArea, false);
            item.transform.localScale = Vector3.one;
            item.gameObject.SetActive(true);
        }
    }


    public void hide()
    {
        screen.SetActive(false);
    }

    public void addRecord(BattleReplay replay)
    {
        RecordInfo info = new RecordInfo();
        info.date = DateTime.Now;
        info.player_A = replay.player.playerName;
        info.player_B = replay.monster.playerName;
        info.duration = replay.getDuration();
        info.data = replay.serialize();

        records.Add(info);
        // Only one record is added per call, so removing a single entry brings the count back to
        // the limit.
        if(records.Count > limit)
        {
            int i = 0;
            // Finds the record with the greatest age. For example, with 11 records and a limit of
            // 10, the one saved earliest is removed.
            for(int it = 0; it < records.Count; it++)
            {
                if (DateTime.Now.Subtract(records[it].date).TotalSeconds > DateTime.Now.Subtract(records[i].date).TotalSeconds) i = it;
            }
            records.RemoveAt(i);
        }
    }



    public override void save()
    {
        if (!loaded) return;

        SecurePrefs.instance.set("brn=", records.Count);
        for(int i = 0; i < records.Count; i++)
        {
            RecordInfo info = records[i];
            SecurePrefs.instance.set("br" + i + ".pa=", info.player_A);
            SecurePrefs.instance.set("br" + i + ".pb=", info.player_B);
            SecurePrefs.instance.set("br" + i + ".dt=", info.date.ToBinary().ToString());
            SecurePrefs.instance.set("br" + i + ".d=", info.duration);
            // The serialized replay bytes are stored as Base64 text under the plain "br" + index
            // key.
            SecurePrefs.instance.set("br" + i, Convert.ToBase64String(info.data, 0, info.data.Length));
        }
    }
    public override void load()
    {
        records = new List<RecordInfo>();
        int count = SecurePrefs.instance.getInt("brn=", 0);
        for(int i = 0; i < count; i++)
        {
            RecordInfo info = new RecordInfo();
            info.player_A = SecurePrefs.instance.getString("br" + i + ".pa=", string.Empty);
            info.player_B = SecurePrefs.instance.getString("br" + i + ".pb=", string.Empty);
            // A missing date falls back to the time of loading.
            info.date = DateTime.FromBinary(long.Parse(SecurePrefs.instance.getString("br" + i + ".dt=", System.DateTime.Now.ToBinary().ToString())));
            info.duration = SecurePrefs.instance.getFloat("br" + i + ".d=", 0);
            info.data = Convert.FromBase64String(SecurePrefs.instance.getString("br" + i, string.Empty));
            records.Add(info);
        }
        loaded = true;
    }
}
