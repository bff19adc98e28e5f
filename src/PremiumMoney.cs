/*
 * Holds the premium credit balance, shows it formatted through Money.instance and saves it along
 * with the highest balance reached. As with the PVP balance, the private field stores the count
 * plus a fixed offset and the money property converts. Update logs a milestone event the first
 * time the balance reaches 99, 250, 500 or 999. It checks against reached, which is saved and
 * restored, so each milestone is logged once across sessions. add saves right away; remove does
 * not.
 */
using UnityEngine;
using UnityEngine.UI;

public class PremiumMoney : SaveLoad {

    public Text text;
    public ValueChangeAnim valuechange;

    public int max = 999;
    private int _money;
    /// <summary>
    /// Values outside 0..max are logged and reset the balance to 0 rather than clamped.
    /// </summary>
    public int money
    {
        get { return _money - 54982935; }
        set
        {
            if(value < 0 || value > max){
                Analytics.LogException("Inconsistent data, coins count out of range!",false);
                _money = 54982935;
            }else{
                value = Mathf.Clamp(value,0,max);
                _money = value + 54982935;
            }
            
        }
    }

    public Sprite sprite;

    private int reached;
    private int offset;

    public static PremiumMoney instance;
    private bool loaded;

    private int lastMoney = -1;

    void Awake()
    {
        instance = this;

        // A new player starts with 2 credits; load uses this as the fallback when no saved balance
        // exists.
        money = 2;
    }

    // Update is called once per frame
    public override void Update () {
        base.Update();

        // Going from 80 to 300 with reached at 80 logs both the 99 and 250 events in the same
        // frame, and reached then becomes 300.
        if(lastMoney != money){
            if(money >= 99 && reached < 99){
                Analytics.LogEvent("Credits_Reached", "99");
            }

            if(money >= 250 && reached < 250){
                Analytics.LogEvent("Credits_Reached", "250");
            }

            if(money >= 500 && reached < 500){
                Analytics.LogEvent("Credits_Reached", "500");
            }

            if(money >= 999 && reached < 999){
                Analytics.LogEvent("Credits_Reached", "999");
            }

            // reached only ever rises, so spending never re-arms a milestone.
            if(money > reached)
                reached = money;
                        
            text.text = Money.instance.getFormated(money);            
            lastMoney = money;
        }
    }

    public void add(int total){
        instance.valuechange.Animate(total,null);
        instance.money = Mathf.Min(instance.max, instance.money + total);
        Analytics.logEarnCredits(total);
        instance.save();
        PlayerPrefs.Save();
    }

    public void remove(int total, string name){
        instance.valuechange.Animate(-total,null);
        instance.money = Mathf.Max(0, instance.money - total);
        Analytics.logSpentCredits(name,total);
    }

    public Sprite getSprite(){
        return instance.sprite;
    }

    public bool canAdd(int total){
        return instance.money + total <= instance.max;
    }

    public bool canRemove(int total){
        return instance.money - total >= 0;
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

        SecurePrefs.instance.set("cs=",money,true);
        SecurePrefs.instance.set("cr=",reached,true);
    }

    public override void load()
    {
        loaded = true;
       
        money = SecurePrefs.instance.getInt("cs=",money,true);
        reached = SecurePrefs.instance.getInt("cr=",0,true);
    }

    /// <summary>
    /// With moneyHack set, a click adds 999, which add caps at max; otherwise it navigates the
    /// menu, unless the social view is showing.
    /// </summary>
    public void click(){
        if(Globals.get().moneyHack){
            add(999);
        }else{
            if(!MultiplayerSocial.instance.isView())
                MenuManager.instance.goDirect("2,7,1");
        }
    }
}
