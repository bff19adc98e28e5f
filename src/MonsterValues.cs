/*
 * Holds one monster species' stats and spawn settings, plus the player's progress with it: whether
 * it is known, how many are held, the largest size caught and an oscillation factor. The sale
 * value is startValue (set by MonsterAttrs) scaled by oscillation and then by luck. Progress is
 * saved per species under keys built from the GameObject name.
 */
using System;
using UnityEngine;

public class MonsterValues : MonoBehaviour
{
	/// <summary>
	/// Totals monsters added across all species; sub never lowers it, and MonsterAttrs saves it.
	/// </summary>
	[System.NonSerialized]
	public static int collected = 0;

	public string showName;
	public Sprite sprite;
    [Space]
	public MonsterRarity rarity;
	public int level;
    [Space]
    public bool day = true;
    public bool night = false;

    [Space]
    public bool fixedPrice = false;
    public float awardFactor = 1;

    [Space]
	public Element element;
	public int maxHP;
	public int minNumber;
	public int maxNumber;
	public int defence;
	public int magicDefence;
	public int agility;
    public float speed;
    public float minSize = 0.5f;
    public float maxSize = 1f;
    public float missChance = 0.1f;
    public float criticalChance = 0.1f;
    public float addDropChance = 0;
    public MonsterSkill[] skills;

    [Space]
    public MonsterSection section;
    public int dungeonLevel;
    public bool boss;
    [Space]
    public bool area0 = false;
    public bool area1 = false;
    public bool area2 = false;

	public MonsterTile tile;
	public Drops drops;

    [Space]
    public StrokeAnimType strokeAnim;

    [System.NonSerialized]
	public float timeout = 0;
    [System.NonSerialized]
	public int stars = 0;
    [System.NonSerialized]
	public int startValue = 0;
    [System.NonSerialized]
	public int value = 0;
	[System.NonSerialized]
	public int quantity = 0;

    [System.NonSerialized]
	public float sizeRecord = 0;
    [System.NonSerialized]
	public bool know = false;
    [System.NonSerialized]
    public float dropChance = 0;
    [System.NonSerialized]
    public int area = 0;

    /// <summary>
    /// Setting oscillation recomputes value, so startValue must already be set: startValue 150 with
    /// oscillation 1.2 gives 180.
    /// </summary>
    public float oscillation 
    { 
        get 
        {
            return _oscillation;
        }
        set
        {
            _oscillation = value;
            this.value = Mathf.RoundToInt(value * startValue); 
        }
    }

    float _oscillation;

	public float getHuntSpeed()
	{
		return 1f;
	}

	public bool add(int n = 1, float s = 0)
	{
		this.know = true;
		// v is how many actually fit under the spaceship capacity. With quantity 8, capacity 10
		// and n 5, v is 2 and collected also grows by 2. The species becomes known even when
		// nothing fits.
		var v = Mathf.Min(this.quantity + n, Spaceships.instance.getAttrs().capacity) - this.quantity;
		this.quantity += v;
        collected += v;

        sizeRecord = Mathf.Max(s, sizeRecord);

        if(NoticeList.instance != null)
        {
            NoticeList.instance.noticeMonster(name);
        }

		return true;
	}

	public void sub(int n)
	{
		this.quantity = Mathf.Max(0, this.quantity - n);
	}

	public bool isLend()
	{
		return this.rarity == MonsterRarity.Lendary;
	}

    public int getValue()
    {
        // Luck above 1 raises the price by the excess times luckyValueFactor: value 100, luck 1.4
        // and factor 0.5 give 120.
        return Mathf.RoundToInt(value * (1f + (Player.instance.getLucky() - 1f) * MonsterAttrs.instance.luckyValueFactor));
    }

    public void save()
    {
        if(this.quantity > 0 || SecurePrefs.instance.hasKey("m" + name + ".q="))
        {
            SecurePrefs.instance.set("m" + name + ".q=", quantity);
        }

        if(this.know || SecurePrefs.instance.hasKey("m" + name + ".k="))
        {
            SecurePrefs.instance.set("m" + name + ".k=", this.know ? 1 : 0);
        }

        if(this.sizeRecord > 0 || SecurePrefs.instance.hasKey("m" + name + ".s="))
        {
            SecurePrefs.instance.set("m" + name + ".s=", this.sizeRecord);
        }

        // Unlike the other fields, oscillation is written on every save.
        SecurePrefs.instance.set("m" + name + ".o=", oscillation);
    }

    public void load()
    {
        this.quantity = SecurePrefs.instance.getInt("m" + name + ".q=", 0);
        this.know = SecurePrefs.instance.getInt("m" + name + ".k=", 0) == 1 ? true : false;
        this.sizeRecord = SecurePrefs.instance.getFloat("m" + name + ".s=", 0);

        // A missing oscillation defaults to 1, making value equal startValue.
        oscillation = SecurePrefs.instance.getFloat("m" + name + ".o=", 1);
    }

    public bool isMax()
    {
        return this.quantity >= Spaceships.instance.getAttrs().capacity;
    }
}
