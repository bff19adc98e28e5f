/*
 * Tracks each NPC's mission progress and shop, and saves and restores that progress. An NPC walks
 * its ordered missions array by index, and once the index passes the end getMission hands back
 * rngMission instead. NPCS holds every NPC and finds them by id through a dictionary built on
 * first lookup. It can also search all NPCs for a boss tied to a monster name, and it writes or
 * reads four per-NPC values through SecurePrefs. save does nothing until load has run, because it
 * is gated on the loaded flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.Collections.Generic;

public class NPC : MonoBehaviour
{
    public string id;
    public Sprite sprite;
    public string showName;
    public string introText;

    public MissionAttrs[] missions;
 
    public ShopItem[] shop;
    
    /// <summary>
    /// Index into missions; anotheMission never moves it past missions.Length, and that value means
    /// the scripted list is finished and rngMission is in use.
    /// </summary>
    [NonSerialized]
    public int actualMission; //0 - serial ... n
        
    [NonSerialized]
    public bool accept;

    [NonSerialized]
    public bool hasRngMission;

    [NonSerialized]
    public MissionAttrs rngMission;

    public float valueAmmount;

    [NonSerialized]
    public float valuefactor = 1;

    [NonSerialized]
    public bool active = true;
    /// <summary>
    /// Rerolled by anotheMission once the scripted missions are finished, and saved once it is
    /// positive or a key for it already exists.
    /// </summary>
    [NonSerialized]
    public int rngSeed;
    
    /// <summary>
    /// Runs the current mission and then advances. With scripted missions left the index moves on;
    /// otherwise the seed is rerolled. accept is cleared either way, and nothing happens when
    /// getMission returns null.
    /// </summary>
    public void process()
    {
        MissionAttrs mission = getMission();
        if(mission == null) return;
        mission.process();
        anotheMission();
        accept = false;
    }

    public bool valid()
    {
        MissionAttrs mission = getMission();
        if(mission == null) return false;
        return mission.valid();
    }

    public bool hasMissionRequires()
    {
        MissionAttrs mission = getMission();
        return mission != null && mission.missionAttrs.requires.Length > 0;
    }

    /// <summary>
    /// Example with three missions: actualMission 0, 1 or 2 returns missions[0..2]. At 3 it returns
    /// rngMission, which may be null if nothing assigned it, and sets hasRngMission.
    /// </summary>
    public MissionAttrs getMission()
    {
        if(actualMission >= missions.Length){
            if(!hasRngMission) {
                hasRngMission = true;
            }

            return rngMission;
        }

        return missions[actualMission];
    }

    public MissionBossInfo getBoss(string monster)
    {
        MissionAttrs mission = getMission();
        if(mission == null) return null;
        foreach (MissionRequireAttr mra in mission.missionAttrs.requires){
            // A boss comes back only when the requirement's boss name matches exactly, this NPC's
            // mission is accepted, and the mission is not yet valid.
            if(mra.boss != null && mra.boss.name.Equals(monster) && !mission.valid() && accept){
                return mra.boss;
            }
        }

        return null;
    }

    /// <summary>
    /// True only while a scripted mission remains; false once the NPC is on its random mission or
    /// when missions is null.
    /// </summary>
    public bool anyMission()
    {
        return missions != null && actualMission < missions.Length;
    }

    public bool hasShop()
    {
        return shop != null && shop.Length > 0;
    }

    /// <summary>
    /// The index caps at missions.Length. With two missions it goes 0, 1, 2 and then stays at 2.
    /// Each later call instead clears accept and hasRngMission and picks a new seed from 0 to
    /// 9999998, since Random.Range excludes its int maximum.
    /// </summary>
    public void anotheMission()
    {
        if(actualMission < missions.Length){
            actualMission++;
        }else{
            accept = false; 
            hasRngMission = false;
            rngSeed = UnityEngine.Random.Range(0,9999999);
        }
    }
}

public class NPCS : SaveLoad
{
    public static NPCS instance;

    public NPC[] npcs;

    private Dictionary<string,NPC> hash;

    private bool loaded;
    
    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Builds the id-to-NPC map on the first call; a duplicate id keeps the later NPC, and an
    /// unknown name throws KeyNotFoundException because the indexer is used.
    /// </summary>
    public NPC get(string name)
    {
        
        if(hash == null){
            hash = new Dictionary<string,NPC>();
            foreach(NPC npc in npcs){
                hash[npc.id] = npc;
            }
        }

        return hash[name];
    }

    /// <summary>
    /// Returns the boss from the first NPC, in array order, whose own getBoss matches the monster.
    /// </summary>
    public MissionBossInfo getBoss(string monster)
    {
        for(int i = 0; i < npcs.Length; i++){
            if(npcs[i].getBoss(monster) != null){
                return npcs[i].getBoss(monster);
            }
        }

        return null;
    }
    /// <summary>
    /// A key is written when its value differs from the default or the key was saved before. This
    /// way a value that returns to its default still overwrites the older entry.
    /// </summary>
    public override void save()
    {
        if(!loaded) return;
        for(int i = 0; i < npcs.Length; i++) {

            if(npcs[i].actualMission > 0 || SecurePrefs.instance.hasKey("npc" + npcs[i].id + ".am=")){
                SecurePrefs.instance.set("npc"+ npcs[i].id +".am=",npcs[i].actualMission,false);
            }

            if(npcs[i].accept || SecurePrefs.instance.hasKey("npc" + npcs[i].id + ".a=")){
                SecurePrefs.instance.set("npc"+ npcs[i].id +".a=",npcs[i].accept ? 1 : 0 ,false);
            }

            if(npcs[i].rngSeed > 0 || SecurePrefs.instance.hasKey("npc" + npcs[i].id + ".s=")){
                SecurePrefs.instance.set("npc"+ npcs[i].id +".s=",npcs[i].rngSeed,false);
            }

            if(!npcs[i].active || SecurePrefs.instance.hasKey("npc" + npcs[i].id + ".e=")){
                SecurePrefs.instance.set("npc"+ npcs[i].id +".e=",npcs[i].active ? 1 : 0,false);
            }
        }
    }

    /// <summary>
    /// Missing keys are read with fallbacks of mission 0, not accepted, seed 0 and active.
    /// hasRngMission is cleared on every load.
    /// </summary>
    public override void load()
    {
        for(int i = 0; i < npcs.Length; i++) {
            npcs[i].actualMission = SecurePrefs.instance.getInt("npc"+ npcs[i].id +".am=",0,false);
            npcs[i].accept = (SecurePrefs.instance.getInt("npc"+ npcs[i].id +".a=",0,false) == 1) ? true : false;
            npcs[i].rngSeed = SecurePrefs.instance.getInt("npc"+ npcs[i].id +".s=",0,false);
            npcs[i].active = (SecurePrefs.instance.getInt("npc"+ npcs[i].id +".e=",1,false) == 1) ? true : false;
            npcs[i].hasRngMission = false;
        }

        loaded = true;;
    }
  
}
