/*
 * Defines learnable spells with per-level costs, and the registry that tracks them. A Spell's
 * level is -1 while unlearned and otherwise indexes levels; the getNext helpers read the following
 * entry, capped at the last one. upgrade spends money for the first level of a priced spell and
 * spell points otherwise. equip is limited by the slot count that Spells derives from rank. Spells
 * maps names to spells in Awake, saves level and equip state per spell, and on load makes Thunder
 * learned and equipped if it was not.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;


/// <summary>
/// One step of a spell's progression: the rank and points needed to reach it, the effect level it
/// uses and its mana cost.
/// </summary>
[System.Serializable]
public class SpellLevel {
    public int minRank;
    public int points;
    public int effectLevel;
    public int mana;
}

public class Spell : MonoBehaviour {

    public string showName;
    public string analyticsName;
    public string desc;
    public Sprite sprite;

    [Space]
    public MoneyType moneyType;
    public int value;
    
    [Space]
    public EffectType effect;
    public SpellLevel[] levels;

    [Space]
    public int power;

    [NonSerialized]
    public int level;

    [NonSerialized]
    public bool equiped;
    
    /// <summary>
    /// Returns null while the spell is unlearned.
    /// </summary>
    public SpellLevel getLevel()
    {
        if(level == -1) return null;
        return levels[level];
    }

    public string getPowerString()
    {
        return EffectTypesAttrs.instance.powerToString(effect,level,power);
    }

    public string getPowerName()
    {
        return EffectTypesAttrs.instance.powerName(effect);
    }

    public int getMana()
    {
        return level == -1 ? 0 : levels[level].mana;
    }

    public float getAccuracy()
    {
        return level == -1 ? 0 : EffectTypesAttrs.instance.get(effect,levels[level].effectLevel,false).accuracy;
    }

    public int getMinTurns()
    {
        return level == -1 ? 0 : EffectTypesAttrs.instance.get(effect,levels[level].effectLevel,false).minTurns;
    }

    public int getMaxTurns()
    {
        return level == -1 ? 0 : EffectTypesAttrs.instance.get(effect,levels[level].effectLevel,false).maxTurns;
    }

    /// <summary>
    /// The index is capped at the last level, so at max level these report the current level's
    /// values; from -1 they report levels[0].
    /// </summary>
    public string getNextPowerString()
    {
        return EffectTypesAttrs.instance.powerToString(effect,Mathf.Min(levels.Length-1, level+1),power);
    }

    public int getNextMana()
    {
        return levels[Mathf.Min(levels.Length-1, level+1)].mana;
    }

    public float getNextAccuracy()
    {
        return EffectTypesAttrs.instance.get(effect,levels[Mathf.Min(levels.Length-1, level+1)].effectLevel,false).accuracy;
    }

    public int getNextMinTurns()
    {
        return EffectTypesAttrs.instance.get(effect,levels[Mathf.Min(levels.Length-1, level+1)].effectLevel,false).minTurns;
    }

    public int getNextMaxTurns()
    {
        return EffectTypesAttrs.instance.get(effect,levels[Mathf.Min(levels.Length-1, level+1)].effectLevel,false).maxTurns;
    }

    public int getNextMinRank()
    {
        return levels[Mathf.Min(levels.Length-1, level+1)].minRank;
    }

    public int getNextPoints()
    {
        return levels[Mathf.Min(levels.Length-1, level+1)].points;
    }

    public bool isMaxLevel()
    {
        return level >= levels.Length-1;
    }

    public bool canUpgrade()
    {
        // Checks only points and rank; for a priced first level, upgrade lets MoneyView.buy decide
        // instead.
        return !isMaxLevel() && Player.instance.spellPoints >= getNextPoints() && Stars.instance.rank >= getNextMinRank();
    }

    /// <summary>
    /// Refuses at max level or when rank is too low. Then either buys the first level of a priced
    /// spell or pays spell points, raising level by one and logging the analytics name, or the
    /// GameObject name when that is empty.
    /// </summary>
    public bool upgrade()
    {
        if(isMaxLevel()) return false;        
        if(Stars.instance.rank < getNextMinRank()){
            MsgManager.showError(TextLang.get("need_rank"));
			return false;
        }

        //Se for premium
        if (moneyType != MoneyType.None && level == -1){
            // The first level of a priced spell costs value in moneyType and no spell points; a
            // failed purchase leaves level at -1.
            if (MoneyView.buy(moneyType, value, 0, null, "Spell")){
                level++;
                Analytics.LogEvent("Upgrade_Skill", string.IsNullOrEmpty(analyticsName) ? name : analyticsName);
                return true;
            }else{
                return false;
            }
        }

        // Later levels, and the first level of a spell with MoneyType.None, cost getNextPoints
        // spell points.
        if(Player.instance.spellPoints >= getNextPoints()){
            Player.instance.spellPoints -= getNextPoints();        
            level++;
            Analytics.LogEvent("Upgrade_Skill", string.IsNullOrEmpty(analyticsName) ? name : analyticsName);
            return true;
        }else{
            MsgManager.showError(TextLang.get("need_skill_points"));
        }

        return false;
    }
    
    public bool canEquip()
    {
        // Unlearned spells cannot be equipped; the count includes this spell if it is already
        // equipped.
        return level >= 0 && Spells.instance.totalEquiped() < Spells.instance.getSlots();
    }

    public bool equip()
    {
        if(canEquip()){
            equiped = true;
			return true;
        }else{
            MsgManager.showError(TextLang.get("cannot_equip"));
        }

		return false;
    }

    public void unequip()
    {
        equiped = false;
    }
}

public class Spells : SaveLoad {

    public static Spells instance;

    public Spell[] spells;
    public int[] slotLevels;

    [NonSerialized]
    public string actual;


    private Dictionary<string,Spell> spellsHash;
        
    private bool loaded;

    public void Awake()
    {
        instance = this;
        // Keys are GameObject names, which the save keys also use; a duplicate name keeps the
        // later spell.
        spellsHash = new Dictionary<string, Spell>();
        for(int i = 0; i < spells.Length; i++){
            spellsHash[spells[i].name] = spells[i];
        }
    }
    
    public override void Start()
    {
        base.Start();
    }

    public void select(string name)
    {
        actual = name;
    }

    public Spell get()
    {
        return get(actual);
    }

    /// <summary>
    /// An unknown name throws KeyNotFoundException.
    /// </summary>
    public Spell get(string name)
    {
        return spellsHash[name];
    }

    public int totalEquiped()
    {
        int t = 0;
        for(int i = 0; i < spells.Length; i++){
            if(spells[i].equiped) t++;            
        }

        return t;
    }

    /// <summary>
    /// slotLevels lists the rank needed for each slot after the first. With {5, 10}, rank 7 gives 2
    /// slots and rank 10 gives 3. The last matching index wins, so a rank that meets a later entry
    /// gets every slot up to it.
    /// </summary>
    public int getSlots()
    {
        int slots = 1;

        for(int i = 0; i < instance.slotLevels.Length; i++){
            if(Stars.instance.rank >= instance.slotLevels[i]){
                slots = i+2;
            }
        }

        return slots;
    }

    /// <summary>
    /// As with NPCs, a key is written when it differs from its default or was saved before, so
    /// unlearning or unequipping still overwrites.
    /// </summary>
    public override void save()
    {
        if(!loaded) return;

        foreach(Spell s in spells){
            if(s.level >= 0 || SecurePrefs.instance.hasKey("sp"+s.name+".l=")){
                SecurePrefs.instance.set("sp"+s.name+".l=",s.level,false);
            }

            if(s.equiped || SecurePrefs.instance.hasKey("sp"+s.name+".e=")){
                SecurePrefs.instance.set("sp"+s.name+".e=",(s.equiped ? 1 : 0),false);
            }
        }
    }

    public override void load()
    {
        foreach(Spell s in spells){
            s.level = SecurePrefs.instance.getInt("sp"+s.name+".l=",-1,false);
            s.equiped = SecurePrefs.instance.getInt("sp"+s.name+".e=",0,false) == 1 ? true : false;
        }

        // Thunder must be in spells or get throws; a fresh save has it learned at level 0 and
        // equipped.
        Spell starter = get("Thunder");
        if(starter.level == -1){
            starter.equiped = true;
            starter.level = 0;
        }

        loaded = true;
    }
}
