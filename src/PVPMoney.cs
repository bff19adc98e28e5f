/*
 * Holds the player's PVP coin balance, shows it in a Text label and saves it. The private field
 * stores the count plus a fixed offset, and the money property converts in both directions. add
 * and remove act on the static instance, play the value-change animation and log to Analytics; add
 * also saves at once. save is skipped until load has run.
 */
using UnityEngine;
using UnityEngine.UI;

public class PVPMoney : SaveLoad {
    
    public Text text;
    public ValueChangeAnim valuechange;

    public int max = 9999;
    private int _money;
    /// <summary>
    /// Writes below 0 or above max are logged and reset the balance to 0 rather than clamped; with
    /// max 9999, setting 10000 yields 0.
    /// </summary>
    public int money
    {
        get { return _money - 8534985; }
        set
        {
            if(value < 0 || value > max){
                Analytics.LogException("Inconsistent data, pvp-coins count out of range!",false);
                _money = 8534985;
            }else{
                value = Mathf.Clamp(value,0,max);
                _money = value + 8534985;
            }
        }
    }

    public Sprite sprite;

    private int reached;
    private int offset;

    public static PVPMoney instance;
    private bool loaded;

    private int lastMoney = -1;

    void Awake()
    {
        instance = this;
        // Goes through the property so the offset is applied; load then uses this 0 as its
        // fallback value.
        money = 0;
    }

    // Update is called once per frame
    public override void Update () {
        base.Update();
        
        // The label is refreshed only when the balance changes; lastMoney starts at -1 so the
        // first frame always writes it.
        if(lastMoney != money){
            text.text = money.ToString();            
            lastMoney = money;
        }
    }

    public void add(int total){
        instance.valuechange.Animate(total,null);
        // Capping at max before the setter keeps a large gain from triggering the out-of-range
        // reset; 9990 plus 20 becomes 9999.
        instance.money = Mathf.Min(instance.max, instance.money + total);
        Analytics.logEarnPVPCoins(total);
        instance.save();
        PlayerPrefs.Save();
    }

    public void remove(int total, string name){
        instance.valuechange.Animate(-total,null);
        // Flooring at 0 likewise avoids the reset. Unlike add, remove does not save.
        instance.money = Mathf.Max(0, instance.money - total);
        Analytics.logSpentPVPCoins(name,total);
    }

    public bool canAdd(int total){
        return instance.money + total <= instance.max;
    }

    public bool canRemove(int total){
        return instance.money - total >= 0;
    }

    public Sprite getSprite(){
        return instance.sprite;
    }

    public float get(){
        return instance.money;
    }

    public int getReached(){
        return instance.reached;
    }
    
    public override void save()
    {
        if(!loaded) return;

        SecurePrefs.instance.set("pm=",money,true);
    }

    public override void load()
    {
        loaded = true;
       
        money = SecurePrefs.instance.getInt("pm=",money,true);
    }

    public void click(){
        if(Globals.get().moneyHack){
            add(999);
        }else{
            MsgManager.show(TextLang.get("pvp_coins_hint"),MsgMode.Msg,null,null);
        }
    }
}
