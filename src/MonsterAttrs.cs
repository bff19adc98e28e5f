/*
 * Holds all monster species and per-rarity settings, and answers lookups by name through a
 * dictionary built on first use. Awake derives each species' XP, base value and area bitmask from
 * the shared award settings. get loads saved state first if no load has happened yet. The queries
 * count known species, test collection goals and pick random monsters by rarity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class MonsterRarityAttrs
{
    public float prob;
    public Sprite layoutSprite;
    public float dropChance = 0;
}

public class MonsterAttrs : SaveLoad
{
    static public MonsterAttrs instance;

    [Space]
    public TileObject groundMonsterTile;
    public TileObject waterMonsterTile;
    public TileObject lendMonsterTile;

    [Space]
	public Sprite bossLayoutSprite;

    [Space]
    public MonsterValues[] monstersAttrs;
    public MonsterRarityAttrs[] monsterRarityAttrs;
    Dictionary<string, MonsterValues> monstersHash;
    bool loaded;


    public float awardValue = 100;
    public float awardXP = 10;

    [Space]
    public float luckyValueFactor = 0.5f;

    void Awake()
    {
        instance = this;

        foreach(var val in monstersAttrs)
        {
            // Rarity values are one-based, so a rarity whose value is 1 reads index 0.
            var rarityIndex = ((int)val.rarity) - 1;
            var rarityAttr = monsterRarityAttrs[rarityIndex];
            var rarityNextAttr = monsterRarityAttrs[Mathf.Min(monsterRarityAttrs.Length - 1, rarityIndex + 1)];

            // With awardXP 10, awardValue 100 and awardFactor 1.5, a species gets 15 stars and a
            // start value of 150. The area flags pack into a bitmask, so area0 plus area2 gives 1
            // | 4 = 5.
            val.stars = Mathf.RoundToInt(awardXP * val.awardFactor);
            val.startValue = Mathf.RoundToInt(awardValue * val.awardFactor);
            val.area = (val.area0 ? 1 : 0) | (val.area1 ? 2 : 0) | (val.area2 ? 4 : 0);
        }
    }

    float iterpolateRank(int rank, float value0, float value1)
    {
        if(value0 > 0)
        {
            return value0;
        }
        else
        {
            var f = rank / 5f;
            return Mathf.Lerp(value0, value1, f);
        }
    }

    public override void Update()
    {
        base.Update();

        // Posts the total collected count through SocialController on every frame.
        SocialController.instance.PostScore(1, MonsterValues.collected);
    }

    public MonsterValues get(string name)
    {
		if(String.IsNullOrEmpty(name))
			return null;

        // Loading on first lookup means even early callers see saved quantities and knowledge.
        if(! instance.loaded)
        {
            instance.load();
        }

        // The dictionary is built once per MonsterAttrs (so once per scene) from the instance's
        // list; a duplicate name makes Add throw.
        if(monstersHash == null)
        {
            monstersHash = new Dictionary<string, MonsterValues>();
            foreach(var val in instance.monstersAttrs)
            {
                monstersHash.Add(val.name, val);
            }
        }
		
		MonsterValues ret = null;
		// An unknown name is logged and yields null.
		try {
			ret = monstersHash[name];
		} catch (Exception) { print("Monster no Exists: " + name); }
		
        return ret;
    }

    public MonsterRarityAttrs getRarity(MonsterRarity rarity)
    {
        return instance.monsterRarityAttrs[((int)rarity) - 1];
    }

    public MonsterRarityAttrs getRarity(string name)
    {
        return getRarity(get(name).rarity);
    }

    public int getProb(string name)
    {
        // Legendary monsters return their rarity's prob cast to int, and every other monster
        // returns 100.
        if(this.get(name).isLend())
            return (int)getRarity(this.get(name).rarity).prob;
        else
            return 100;
    }

    public int countKnows()
    {
        var count = 0;
        foreach(var val in instance.monstersAttrs)
        {
            if(val.know)
            {
                count++;
            }
        }
        return count;
    }

    public bool allKnows()
    {
        return countKnows() == instance.monstersAttrs.Length;
    }

    public bool allRarity(MonsterRarity rarity)
    {
        foreach(var val in instance.monstersAttrs)
        {
            if(val.rarity == rarity && !val.know)
            {
                return false;   
            }
        }
        return true;
    }

    public bool oneOfEach()
    {
        foreach(var val in instance.monstersAttrs)
        {
            // Legendary species are skipped here, and removeOneOfEach takes one from exactly the
            // species this test requires.
            if(val.rarity != MonsterRarity.Lendary && (!val.know || val.quantity == 0))
            {
                return false;
            }
        }
        return true;
    }

    public void removeOneOfEach()
    {
        foreach(var val in instance.monstersAttrs)
        {
            if(val.rarity != MonsterRarity.Lendary)
            {
                val.sub(1);
            }
        }
    }

    public MonsterValues getRandomMonster(int minRarity, int maxRarity)
    {
        var monsters = new List<MonsterValues>();
        foreach(var val in instance.monstersAttrs)
        {
            // Both rarity bounds are inclusive and compared as enum integer values.
            if((int)val.rarity >= minRarity && (int)val.rarity <= maxRarity)
            {
                monsters.Add(val);
            }
        }

        return monsters[UnityEngine.Random.Range(0, monsters.Count)];
    }

    public override void save()
    {
        // Saving is skipped until load has run, so defaults never replace stored progress.
        if(!loaded)
        {
            return;
        }

        foreach(var attr in monstersAttrs)
        {
            attr.save();
        }

        SecurePrefs.instance.set("mc=", MonsterValues.collected);
    }

    public override void load()
    {
        foreach(var attr in this.monstersAttrs)
        {
            attr.load();
        }

        MonsterValues.collected = SecurePrefs.instance.getInt("mc=", 0);

        loaded = true;
    }
}
