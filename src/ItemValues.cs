/*
 * Describes one shop or inventory item: its price, discount, stock limit, rank gate, crafting
 * recipe and XP award. It keeps two counters, count and globalCount, which are saved under
 * per-item keys in SecurePrefs. Prices and discounts come from remote config, with the serialized
 * fields as defaults. Every addition goes through add, which clamps globalCount to getLimit and
 * grants XP through Stars. Crafting is startCraft, which spends the materials, followed later by
 * endCraft, which adds one item.
 */
using System;
using UnityEngine;

public class ItemValues : MonoBehaviour
{
	public GameObject o;
	public ItemType type;
    public Sprite sprite;
    [Space]
	public MoneyType moneyType;
	public int value = 0;
    public int sellValue = 0;
    /// <summary>
    /// globalCount is the counter checked against the stock limit and by isAvailable; a non-global
    /// add changes only count.
    /// </summary>
    [System.NonSerialized]
    public int globalCount = 0;
	[Space]
	public string showName;
	public string analyticsName;
    public string desc;
    [Space]
    public bool hasXP = true;
    public int maxCount = 99;
    public int craftDuration = 10;
    [Space]
	public int minRank = 0;
    public RankLimit[] rankLimit;
    public int orderOffset;
	public int startCount = 0;
    [System.NonSerialized]
	public int dataMode = -1;
    [System.NonSerialized]
    public int count;
    [Space]
    public CraftRequire[] craftRecipe;
    [Space]
	public CraftRequire[] materialRequires;
    [System.NonSerialized]
    public float off = 0.0f;
    /// <summary>
    /// These are lazily filled caches where zero or null means not yet computed, so a computed
    /// result of zero is looked up again on the next call.
    /// </summary>
    int _minRank = 0;
	int _value = 0;
	float _off = 0f;
	string _analyticsName;
	Sprite _sprite = null;
    int _xp = 0;

    public bool isMax()
    {
        return globalCount >= getLimit();
    }

    public int getLimit()
    {
        // A maxCount of 0 means the default of 99, and materials are further capped by the
        // spaceship's materials attribute when there is one; for example, maxCount 99 with
        // materials 40 gives 40.
        var maxCount = this.maxCount == 0 ? 99 : this.maxCount;
        if(type == ItemType.Material)
        {
            maxCount = Mathf.Min(maxCount, Spaceships.instance.getAttrs() == null ? maxCount : Spaceships.instance.getAttrs().materials);
        }
        return maxCount;
    }

    public bool canAdd(int i)
    {
        return globalCount + i <= getLimit() && globalCount + i >= 0;
    }

    public virtual int getMinRank()
    {
		// When minRank is 0 the rank is derived from the price: Money value 10000 gives floor(100
		// * 0.18) - 4 = 14, and PVPCoins value 400 gives 20 - 4 = 16.
		if(_minRank == 0)
		{
			if(minRank == 0)
			{
				if(moneyType == MoneyType.Money)
				{
					_minRank = Mathf.FloorToInt(Mathf.Sqrt(value) * 0.18f) - 4;
				}
				else if(moneyType == MoneyType.PVPCoins)
				{
					_minRank = Mathf.FloorToInt(Mathf.Sqrt(value)) - 4;
				}	
			}
			else
			{
				_minRank = minRank;
			}
		}

        // Consecutive rankLimit entries form bands from rank[i] up to rank[i+1]. Inside the
        // player's band, owning at least limit items pushes the rank to the next band: with
        // entries {5, 3} and {10, ...} and player rank 7, globalCount 3 gives 10 and globalCount 2
        // gives 5. A rank outside every band falls back to _minRank.
        if(rankLimit != null && rankLimit.Length > 0)
        {
            for(int i = 0; i < rankLimit.Length - 1; i++)
            {
                if(Stars.instance.rank >= rankLimit[i].rank && Stars.instance.rank < rankLimit[i + 1].rank)
                {
                    return globalCount >= rankLimit[i].limit ? rankLimit[i + 1].rank : rankLimit[i].rank;
                }
            }
        }

        return _minRank;
	}

    public void add(int i, bool global = true, bool addXP = true)
    {
        if(global)
        {
            int limit = getLimit();
            // The upper bound is never below the current total, so a lowered limit takes nothing
            // away. For example, globalCount 95, limit 99 and i 10 give val 4, while globalCount
            // 120 over a limit of 99 gives val 0 for any positive i.
            int val = Mathf.Clamp(globalCount + i, 0, Mathf.Max(globalCount, limit)) - globalCount;
            count += val;
            globalCount += val;

            // XP is granted once per call, not per unit, and only when something was actually
            // added.
            if(addXP && val > 0)
            {
                Stars.instance.addStars(getXP(), getAnalitycsName());
            }
        }
        else
        {
            count += i;
        }
    }

    public bool canCraft()
    {
        if(!canAdd(1))
        {
            return false;
        }
        foreach(var needed in craftRecipe)
        {
            var currentCount = ItemsAttrs.instance.get(needed.material).count;
            if(currentCount < needed.count)
                return false;
        }
        return true;
    }

    public bool startCraft()
    {
        if(!canCraft())
        {
            return false;
        }
        // Materials are spent here, but the item is only added by endCraft, which the caller must
        // invoke when crafting completes.
        foreach(var needed in craftRecipe)
        {
            ItemsAttrs.instance.get(needed.material).add(-needed.count);
        }
        return true;
    }

    public void endCraft()
    {
        add(1);
    }

	public virtual int getValue()
	{
		// The remote value overrides the serialized price, and Credit prices are further scaled by
		// a per-category factor: 50 credits with factor 1.2 give 60.
		if(_value == 0)
		{
			var value = RemoteConfig.instance.getInt("item_" + getAnalitycsName() + "_value", this.value);
			if(moneyType == MoneyType.Credit)
				_value = Mathf.FloorToInt(RemoteConfig.instance.getFloat("category_" + type + "_factor", 1f) * value);
			else
				_value = value;
		}
		return _value;
	}

	public virtual float getOff()
	{
		// No discount applies until the tutorial is finished.
		if(! TutorialManager.isFinish())
			return 0f;

		if(_off == 0)
        {
            _off = RemoteConfig.instance.getFloat("item_" + getAnalitycsName() + "_off", off);
			// Credit items add the remote category discount to the item's own.
			if(moneyType == MoneyType.Credit)
				_off += RemoteConfig.instance.getFloat("category_" + type + "_off", 0f);
        }
		
		return _off;
	}

    public string getAnalitycsName()
    {
        if(_analyticsName == null)
		{
			// Falls back to the GameObject name, which also forms the remote config keys for price
			// and discount.
			_analyticsName = !String.IsNullOrEmpty(analyticsName) ? analyticsName : name;
		}
		return _analyticsName;
    }

    public Sprite getSprite()
    {
        if(_sprite == null)
		{
			// The sprite is found in this order: the assigned sprite, then a TileObject's first
			// rotation SpriteRenderer (including inactive children), then the first SpriteRenderer
			// under a SubShip.
			_sprite = sprite;
			if(_sprite == null)
			{
				if(o.GetComponent<TileObject>() != null)
				{
					SpriteRenderer sprite = o.GetComponent<TileObject>().rotations[0].o.GetComponentInChildren<SpriteRenderer>(true);
					if(sprite != null)
					{
						_sprite = sprite.sprite;
					}
				}
				if(_sprite == null && o.GetComponent<SubShip>())
				{
					_sprite = o.GetComponentInChildren<SpriteRenderer>().sprite;
				}
			}
			
		}
		return _sprite;
    }

    public int getXP()
    {
        if(_xp == 0)
        {
            // The XP is a quarter of what Stars computes for this currency and base value, rounded
            // up; PVP-coin items and items with hasXP off give none.
            _xp = hasXP && moneyType != MoneyType.PVPCoins ? Mathf.CeilToInt(Stars.instance.calcXP(moneyType, value) * 0.25f) : 0;
        }

        return _xp;
    }

    public float getAward(bool sell = false)
    {
        // A price is converted into award units by dividing by the currency's rate, so 5 credits
        // at 0.001 give 5000. A sell value always uses the coin rate.
        if(sell && sellValue > 0)
        {
            return sellValue / Values.instance.awardToCoin;
        }
        else if(moneyType == MoneyType.Money)
        {
            return value / Values.instance.awardToCoin;
        }
        else if(moneyType == MoneyType.Credit)
        {
            return value / Values.instance.awardToCredit;
        }
        else if(moneyType == MoneyType.PVPCoins)
        {
            return value / Values.instance.awardToPvPCoin;
        }
        return 0;
    }

    public float getAwardRemaining()
    {
        // The discounted price is at least 1, so value 1000 with 0.2 off gives 800. Only the
        // shortfall against the wallet counts: with 300 coins and a rate of 1, the result is 500.
        var value = Mathf.Max(1, Mathf.RoundToInt(getValue() * (1f - getOff())));
        if(moneyType == MoneyType.Money)
        {
            return Mathf.Max(0, value - Money.instance.money) / Values.instance.awardToCoin;
        }
        else if(moneyType == MoneyType.Credit)
        {
            return Mathf.Max(0, value - PremiumMoney.instance.money) / Values.instance.awardToCredit;
        }
        else if(moneyType == MoneyType.PVPCoins)
        {
            return Mathf.Max(0, value - PVPMoney.instance.money) / Values.instance.awardToPvPCoin;
        }
        return 0;
    }

    public bool isAvailable()
    {
        return globalCount > 0;
    }

    public void setAvailable(bool addXP = true)
    {
        if(!isAvailable())
        {
            add(1, true, addXP);
        }
    }

    public virtual void save()
    {
        // A key is written only when the value differs from startCount (what load reads for a
        // missing key) or was stored before. Untouched items therefore create no keys, yet a
        // count that drops to 0 still overwrites the old value.
        if(count != startCount || SecurePrefs.instance.hasKey("i" + name + ".c="))
        {
            SecurePrefs.instance.set("i" + name + ".c=", count);
        }
        if(globalCount != startCount || SecurePrefs.instance.hasKey("i" + name + ".gc="))
        {
            SecurePrefs.instance.set("i" + name + ".gc=", globalCount);
        }
    }

    public virtual void load()
    {
        // Missing keys start at startCount, and stored negatives are raised to 0.
        count = Mathf.Max(0, SecurePrefs.instance.getInt("i" + name + ".c=", startCount));
        globalCount = Mathf.Max(0, SecurePrefs.instance.getInt("i" + name + ".gc=", startCount));
    }

    public int calcCreditsRemaining()
    {
        float awardRemaining = 0;
        // Adds the award value of each missing material plus the price shortfall, converts to
        // credits and rounds up. Needing 5 of a material, holding 2, with a material award of 100
        // at rate 0.001 gives 0.3, which alone rounds up to 1 credit.
        foreach(CraftRequire need in materialRequires)
        {
            var mat = ItemsAttrs.instance.get(need.material);
            awardRemaining += Mathf.Max(0, need.count - mat.count) * mat.getAward() * Values.instance.awardToCredit;
        }
        awardRemaining += getAwardRemaining() * Values.instance.awardToCredit;
        return Mathf.CeilToInt(awardRemaining);
    }

    public bool use()
    {
        // The count is lowered before ConsumableManager applies the effect.
        if(type == ItemType.Consumable && canAdd(-1) && ConsumableManager.canUse(name))
        {
            add(-1);
            ConsumableManager.use(name);
            return true;
        }
        return false;
    }
}
