/*
 * Records a battle as a list of timestamped actions, plays them back against the real clock, and
 * converts a whole replay to and from a length-prefixed binary blob. StartRecord fixes the start
 * time and empties the list, and addAction stamps each action with unscaled seconds since then.
 * StartReplay resets the clock and the cursor, after which getActual is polled to hand out each
 * action once its time has passed, until isEnd reports the list is used up. serialize writes
 * version, both entity blobs, the actions, startTurn and winner, and deserialize reads them back
 * in the same order.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class BattleReplay
{
    /// <summary>
    /// Written at the head of every serialized replay; deserialize reads a winner field only when
    /// the stored value is 2 or more.
    /// </summary>
    public static int version = 2;

    public BattleEntityInfo player;
    public BattleEntityInfo monster;

    public List<BattleReplayAction> actions;
    public int startTurn;
    public int winner;

    /// <summary>
    /// Version read back by deserialize; serialize ignores it and always writes the static version.
    /// </summary>
    public int v;

    /// <summary>
    /// Time.unscaledTime when recording or replay began, so action times do not depend on
    /// Time.timeScale.
    /// </summary>
    private float startTime;
    /// <summary>
    /// Index of the next action getActual will return.
    /// </summary>
    private int replayAction = 0;

    public void StartReplay()
    {
        startTime = Time.unscaledTime;
        replayAction = 0;
    }

    public void StartRecord(BattleEntityInfo player, BattleEntityInfo monster)
    {
        startTime = Time.unscaledTime;
        this.player = player;
        this.monster = monster;
        actions = new List<BattleReplayAction>();
    }

    public void addAction(BattleAction a)
    {
        BattleReplayAction ra = new BattleReplayAction();
        // Seconds since StartRecord; for example, recording started at 10.0 and an action at 12.5
        // stores 2.5.
        ra.time = Time.unscaledTime - startTime;
        ra.action = a;
        actions.Add(ra);
        MonoBehaviour.print(ra.time + ", " + ra.action.effectName);
    }

    public BattleReplayAction getActual()
    {
        try
        {
            // An action is released only once the replay clock is past its stored time, and at
            // most one per call, so several due actions come out over successive polls. An index
            // past the end or a null list throws, and the catch turns that into null.
            if (Time.unscaledTime - startTime > actions[replayAction].time)
            {
                return actions[replayAction++];
            }
        }
        catch(System.Exception)
        {
        }

        return null;
    }

    public bool isEnd()
    {
        // Throws if actions was never set by StartRecord or deserialize.
        return replayAction >= actions.Count;
    }

    public byte[] serialize()
    {
        MemoryStream mem = new MemoryStream();
        BinaryWriter file = new BinaryWriter(mem);

        // Layout: version, each entity as int length plus bytes, action count, then per action a
        // float time, int length and bytes, then startTurn and winner.
        file.Write(version);
        byte[] data = player.serialize();
        file.Write(data.Length);
        file.Write(data);
        data = monster.serialize();
        file.Write(data.Length);
        file.Write(data);

        file.Write(actions.Count);
        for (int i = 0; i < actions.Count; i++)
        {
            file.Write(actions[i].time);
            data = actions[i].action.serialize();
            file.Write(data.Length);
            file.Write(data);
        }

        file.Write(startTurn);
        file.Write(winner);

        return mem.ToArray();
    }

    public static BattleReplay deserialize(byte[] data)
    {
        try
        {
            BinaryReader file = new BinaryReader(new MemoryStream(data));
            BattleReplay ret = new BattleReplay();
            int v = file.ReadInt32();
            ret.v = v;

            int len = file.ReadInt32();
            ret.player = BattleEntityInfo.deserialize(file.ReadBytes(len));
            len = file.ReadInt32();
            ret.monster = BattleEntityInfo.deserialize(file.ReadBytes(len));

            int count = file.ReadInt32();
            ret.actions = new List<BattleReplayAction>();
            for (int i = 0; i < count; i++)
            {
                BattleReplayAction ra = new BattleReplayAction();
                ra.time = file.ReadSingle();
                int dataLen = file.ReadInt32();
                ra.action = BattleAction.deserialize(file.ReadBytes(dataLen));
                ret.actions.Add(ra);
                MonoBehaviour.print(ra.time + ", " + ra.action.effectName);
            }

            ret.startTurn = file.ReadInt32();
            // Version 1 blobs end after startTurn, so winner stays 0 for them.
            ret.winner = 0;

            if (v >= 2)
            {
                ret.winner = file.ReadInt32();
            }

            return ret;
        }
        catch(System.Exception)
        {
            // Any read failure, such as truncated data, yields no replay at all rather than a
            // partial one.
            return null;
        }
    }

    public float getDuration()
    {
        if (actions == null || actions.Count == 0)
            return 0;
        // Duration is the time of the last stored action; an empty or missing list gives 0.
        return actions[actions.Count - 1].time;
    }
}

public class BattleReplayAction
{
    public float time;
    public BattleAction action;
}

/// <summary>
/// Value type holding one battle step; serialize and deserialize must list its fields in the same
/// order, as the byte format carries no field names or version.
/// </summary>
public struct BattleAction
{
    public bool pass;
    public bool isSelf;
    public int mp;
    public string selfName;

    public int pd;
    public int type;
    public StrokeAnimType strokeAnim;
    public int power;

    public string effectName;
    public EffectSnapshot effect;

    public byte[] serialize()
    {
        MemoryStream mem = new MemoryStream();
        BinaryWriter file = new BinaryWriter(mem);

        file.Write(pass);
        file.Write(isSelf);
        file.Write(mp);
        // Null strings are written as empty, so they come back as "" rather than null.
        file.Write((selfName == null) ? "" : selfName);
        file.Write(pd);
        file.Write(type);
        file.Write((int)strokeAnim);
        file.Write(power);

        // deserialize reads damage, poisonDamage and power with ReadSingle, so their types and
        // this order must stay matched.
        file.Write((int)effect.e);
        file.Write(effect.damage);
        file.Write(effect.poisonDamage);
        file.Write(effect.power);
        file.Write(effect.turns);
        file.Write(effect.anim);
        file.Write((effectName == null) ? "" : effectName);

        return mem.ToArray();
    }

    /// <summary>
    /// Exceptions from short data propagate to the caller; BattleReplay.deserialize catches them.
    /// </summary>
    public static BattleAction deserialize(byte[] data)
    {
        BinaryReader file = new BinaryReader(new MemoryStream(data));
        
        BattleAction ret;
        ret = new BattleAction();
        ret.pass = file.ReadBoolean();
        ret.isSelf = file.ReadBoolean();
        ret.mp = file.ReadInt32();
        ret.selfName = file.ReadString();
        ret.pd = file.ReadInt32();
        ret.type = file.ReadInt32();
        ret.strokeAnim = (StrokeAnimType)file.ReadInt32();
        ret.power = file.ReadInt32();

        ret.effect = new EffectSnapshot();
        ret.effect.e = (EffectType)file.ReadInt32();
        ret.effect.damage = file.ReadSingle();
        ret.effect.poisonDamage = file.ReadSingle();
        ret.effect.power = file.ReadSingle();
        ret.effect.turns = file.ReadInt32();
        ret.effect.anim = file.ReadInt32();
        ret.effectName = file.ReadString();

        return ret;
    }
}
