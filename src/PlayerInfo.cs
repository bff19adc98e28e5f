/*
 * Plain data holders: a player's profile fields, a recorded match between two players with raw
 * bytes and a duration, and a list of players cached under a string key with a date.
 */
using System;
using System.Collections.Generic;

public class PlayerInfo {
    public string uid, name, lowName;
    public int version;
    public string data_src;
    public string device;
}

public class RecordInfo {
    public string player_A, player_B;
    public DateTime date;
    public float duration;
    public byte[] data;
}

public class CacheItem {
    public string key;
    public List<PlayerInfo> data;
    public DateTime date;
}
