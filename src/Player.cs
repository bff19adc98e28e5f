/*
 * Holds the player's level-based stats: max HP and MP, spell and status points, and four
 * allocatable status values. Those values feed the damage, defence, magic, agility, speed and luck
 * formulas. Each frame Update refreshes the name and skin display and calls levelChange when
 * Stars.rank differs from the last rank seen. It also shows a notification when status points
 * grow. Stars.load calls loadRank, which sets lastRank before levelChange so that points for
 * earlier ranks are not granted again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.Collections.Generic;

public class Player : SaveLoad
{
    public static Player instance;

    public GameObject view;
    public GameObject notification;

    public Text nameText;
    public Image skinImage;
    public int startHP;
    public int startMP;

    public int mpRegen = 2;
    public int constLevelHP = 1;

    public int scaleLevelHP = 10;
    public int scaleLevelSkillPoints = 10;
    public int scaleLevelStatusPoints = 10;

    [Space]
    public float hpPointsFactor = 1;
    public float hpPointsScaleFactor = 2;
    public float damagePointsFactor = 0.1f;
    public float defencePointsFactor = 0.1f;
    public float magicPowerPointsFactor = 0.1f;
    public float magicDefencePointsFactor = 0.1f;
    public float agilityPointsFactor = 0.1f;
    public float speedPointsFactor = 0.1f;
    public float luckyPointsFactor = 0.1f;

    public int maxStatusValue = 60;

    [NonSerialized]
    public int maxHP;
    [NonSerialized]
    public int maxMP;

    [NonSerialized]
    public int spellPoints;

    [NonSerialized]
    public int statusPoints;
    
    [NonSerialized]
    public Element affinity;

    /// <summary>
    /// Must hold all four PlayerStatus keys before save or any stat getter runs; load fills them,
    /// and a missing key throws KeyNotFoundException.
    /// </summary>
    private Dictionary<PlayerStatus,int> statusValue = new Dictionary<PlayerStatus, int>();

    private int lastRank;

    private int lastPoints;

    private string lastName;

    private Sprite lastSkin;

    private int _hp;
    /// <summary>
    /// Writes are clamped to 0..maxHP, so isDead is true exactly when damage brings it to the
    /// floor.
    /// </summary>
    public int hp
    {
        get{
            return _hp;            
        }
        set{
            _hp = Mathf.Clamp(value,0,maxHP);        
        }
    }
    private int _mp;
    public int mp
    {
        get{
            return _mp;            
        }
        set{
            _mp = Mathf.Clamp(value,0,maxMP);        
        }
    }

    private bool loaded;
    
    void Awake()
    {
        instance = this;
    }

    public override void Start()
    {
        base.Start();

        print("-----");
    }

    public override void Update()
    {
        base.Update();
        
        string n = getName();
        Sprite s = Skins.instance.getSprite();
        // The label text and sprite are reassigned only when the name or the skin changes.
        if(lastName == null || !lastName.Equals(n) || lastSkin != s){
            nameText.text = n;
            skinImage.sprite = s;
            lastName = n;
            lastSkin = s;
        }

        if(lastRank != Stars.instance.rank){
            //We levelup!
            levelChange();
        }

        // The notification is shown only on an increase; spending points just updates lastPoints.
        if(lastPoints != statusPoints){
            if(statusPoints > lastPoints){
                notification.SetActive(true);
            }
            lastPoints = statusPoints;
        }
    }

    public void restoreHP()
    {
        hp = maxHP;
    }

    public void restoreMP()
    {
        mp = maxMP;
    }

    public bool isDead()
    {
        return hp == 0;
    }    

    public string getName()
    {
        string n = MultiplayerSocial.instance.getNickName();
        return string.IsNullOrEmpty(n) ? TextLang.get("player") : n;
    }

    /// <summary>
    /// Recomputes max HP from the current rank and grants points once for each rank from lastRank
    /// up to the new one. With scaleLevelSkillPoints 10, moving from rank 9 to 12 runs i = 9, 10,
    /// 11 and adds 1 + 2 + 2 = 5 spell points. HP and MP are refilled afterwards.
    /// </summary>
    public void levelChange()
    {
        maxMP = startMP;
        maxHP = getHPLevel(Stars.instance.rank);

        for(int i = lastRank; i < Stars.instance.rank; i++) {
            spellPoints += getSpellPointsAdd(i);
            statusPoints += getStatusPointsAdd(i);
        }

        lastRank = Stars.instance.rank;

        restoreHP();
        restoreMP();
    }

    /// <summary>
    /// maxHP and maxMP are stored here, but after loading they are rebuilt by levelChange through
    /// loadRank rather than read back.
    /// </summary>
    public override void save()
    {
        if(!loaded) return;

        SecurePrefs.instance.set("psp=",spellPoints,false);

        SecurePrefs.instance.set("pstp=",statusPoints,false);
        
        SecurePrefs.instance.set("pmh=",maxHP,false);
        SecurePrefs.instance.set("pmm=",maxMP,false);
        
        SecurePrefs.instance.set("pa=",(int) affinity,false);

        SecurePrefs.instance.set("psst=",statusValue[PlayerStatus.Strength],false);
        SecurePrefs.instance.set("psi=",statusValue[PlayerStatus.Inteligence],false);
        SecurePrefs.instance.set("pss=",statusValue[PlayerStatus.Speed],false);
        SecurePrefs.instance.set("psl=",statusValue[PlayerStatus.Lucky],false);

    }

    public override void load()
    {
        // A fresh save starts with one status point, zero spell points and zero in every status,
        // with affinity Element.None.
        statusPoints = SecurePrefs.instance.getInt("pstp=",1,false);
        spellPoints = SecurePrefs.instance.getInt("psp=",0,false);

        statusValue[PlayerStatus.Strength] = SecurePrefs.instance.getInt("psst=",0,false);
        statusValue[PlayerStatus.Inteligence] = SecurePrefs.instance.getInt("psi=",0,false);
        statusValue[PlayerStatus.Speed] = SecurePrefs.instance.getInt("pss=",0,false);
        statusValue[PlayerStatus.Lucky] = SecurePrefs.instance.getInt("psl=",0,false);    
        

        affinity = (Element) SecurePrefs.instance.getInt("pa=",(int) Element.None,false);

        loaded = true;
    }

    public void loadRank()
    {
        lastRank = Stars.instance.rank;
        levelChange();
    }

    private int getSpellPointsAdd(int level)
    {
        return level / scaleLevelSkillPoints + 1;
    }

    private int getStatusPointsAdd(int level)
    {
        return level / scaleLevelStatusPoints + 1;
    }



    private int getMaxHPAdd(int level)
    {
        return level / scaleLevelHP + constLevelHP;
    }

    /// <summary>
    /// Grows with rank raised to hpPointsScaleFactor. With startHP 100, hpPointsFactor 1 and scale
    /// 2, rank 5 gives 100 + floor(25) = 125.
    /// </summary>
    private int getHPLevel(int level)
    {
        return startHP + Mathf.FloorToInt(Mathf.Pow(level,hpPointsScaleFactor) * hpPointsFactor);
    }

    public int getStatusValue(PlayerStatus s)
    {
        return statusValue[s];
    }

    /// <summary>
    /// Needs both a free status point and room below maxStatusValue. addStatusValue does not check
    /// either, so callers test this first.
    /// </summary>
    public bool canAddStatusValue(PlayerStatus s)
    {
        return statusValue[s] < maxStatusValue && statusPoints > 0;
    }

    public float getDamage()
    {
        // Strength 10 with damagePointsFactor 0.1 gives a multiplier of 2; with
        // defencePointsFactor 0.1 getDefence rounds 1.0 to 1.
        return 1 + statusValue[PlayerStatus.Strength] * damagePointsFactor;
    }

    public int getDefence()
    {
        return Mathf.RoundToInt(statusValue[PlayerStatus.Strength] * defencePointsFactor);
    }

    public float getMagicPower()
    {
        return 1 + statusValue[PlayerStatus.Inteligence] * magicPowerPointsFactor;
    }

    public int getMagicDefence()
    {
        return Mathf.RoundToInt(statusValue[PlayerStatus.Inteligence] * magicDefencePointsFactor);
    }

    public int getAgility()
    {
        return Mathf.RoundToInt(statusValue[PlayerStatus.Speed] * agilityPointsFactor);
    }

    public float getSpeed()
    {
        return statusValue[PlayerStatus.Speed] * speedPointsFactor;
    }

    public float getLucky()
    {
        return 1 + statusValue[PlayerStatus.Lucky] * luckyPointsFactor;
    }
    
    public void addStatusValue(PlayerStatus s)
    {
        statusValue[s]++;
        statusPoints--;
    }

    public void addSkillPoints(int n)
    {
        spellPoints += n;
    }

    /// <summary>
    /// Opens the player screen and hides the notification, but only when the social view is not
    /// showing.
    /// </summary>
    public void press()
    {
        if(!MultiplayerSocial.instance.isView()){
            notification.SetActive(false);
            PlayerScreen.instance.show();
        }
    }

    public void show()
    {
        view.SetActive(true);
    }

    public void hide()
    {
        view.SetActive(false);
    }
}
