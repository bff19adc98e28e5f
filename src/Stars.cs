/*
 * Tracks the player's rank and the stars (XP) earned toward the next one. Awake computes each
 * rank's star threshold. addStars carries overflow through as many ranks as it covers and pins the
 * total at the top rank. Update redraws the bar and labels only when dirt is set. load restores
 * rank and stars and then has Player rebuild its level-based stats.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class Rank
{
    public int maxStars;
}

public class Stars : SaveLoad {

    public static Stars instance;

    public Rank[] ranks;
    
    public float starCoins; //XP
    public int factor = 10; //XP factor

    public BarView bar;

    public Text text;
    public Text numberText;
    public GameObject earnAnim;

    public GameObject view;
    public AudioSource sound;
    public Sprite sprite;

    [HideInInspector]
    public int rank;

    [HideInInspector]
    public int stars;

	private bool loaded;

    private bool dirt = true;

    // Use this for initialization
    void Awake () {
        instance = this;       

        for(int i = 0; i < ranks.Length; i++){
            // With factor 10, i = 0 gives (int)(5 + 1 * 1) * 10 = 60, i = 1 gives (int)(5 + 2 *
            // 1.25) = 7, so 70, and i = 4 gives (int)(5 + 5 * 2) * 10 = 150.
            ranks[i].maxStars = (int) (5 + (i + 1) * ( ( i / 4f ) + 1 )) * factor;
        }
    }
	
	// Update is called once per frame
	public override void Update () {
        base.Update();
        if(dirt){
            numberText.text = rank.ToString();
            text.text = stars + "/" + ranks[rank].maxStars;
            bar.Build(getPercent());    

            //Hack to BarView warm up
            bar.gameObject.SetActive(false);
            bar.gameObject.SetActive(true);
            dirt = false;
        }
    }

    public override void save()
    {
        if(!loaded) return;
        SecurePrefs.instance.set("xp=",stars,false);
        SecurePrefs.instance.set("lv=",rank,false);
    }

    public override void load()
    {
        // A fresh save starts at rank 1 with 0 stars; loadRank runs after both are read so Player
        // sees the restored rank.
        rank = SecurePrefs.instance.getInt("lv=",1,false);
        stars = SecurePrefs.instance.getInt("xp=",0,false);

        Player.instance.loadRank();
        dirt = true;
        loaded = true;;
    }

    public float calcXP(MoneyType moneyType = MoneyType.Coins, int value = 0)
    {
        if(moneyType == MoneyType.Credit){
            return (value / Values.instance.awardToCredit) * Values.instance.awardToXP;
        }else if(moneyType == MoneyType.Coins){
            return (value / Values.instance.awardToCoin) * Values.instance.awardToXP;
        }else if(moneyType == MoneyType.PVPCoins){
            return (value / Values.instance.awardToPvPCoin) * Values.instance.awardToXP;
        }
        
		return 0; //Nenhum XP é ganho na compra de itens físicos
    }

    public Rank getRank()
    {
        return ranks[rank];
    }

    public float getPercent()
    {
        return (float) stars / (float) ranks[rank].maxStars;
    }

    /// <summary>
    /// With thresholds 60, 70, 80, 90 and rank 0 holding 50 stars, adding 100 gives 150, then 90 at
    /// rank 1, then 20 at rank 2. At the last rank the call returns early, and reaching that rank
    /// sets stars to its threshold so the bar shows full.
    /// </summary>
    public void addStars(int n, string name)
    {
        if(rank == ranks.Length-1){
            return;
        }

        stars += n;

        bool rankup = false;
        while(stars >= ranks[rank].maxStars && rank < ranks.Length-1){
            stars -= ranks[rank].maxStars;
            rank++;
            rankup = true;            
        }

        if(rank == ranks.Length-1){
            stars = ranks[rank].maxStars;
        }

        if(rankup){
            MsgManager.show(TextLang.get("rank_up"),MsgMode.Msg);
            sound.Play();
            Analytics.LogLevel(rank);
        }

        // The earn animation and the XP event fire only for gains of at least 1.
        if(n >= 1){        
            earnAnim.SetActive(true);
            Analytics.LogEvent("Earn_XP", name, n);
        }

        dirt = true;

    }

    public void show()
    {
        view.SetActive(true);
    }

    public void hide()
    {
        view.SetActive(false);
    }

    public void hint()
    {
        MsgManager.show(TextLang.get("xp_hint"),MsgMode.Msg);
    }
}
