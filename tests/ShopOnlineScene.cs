// Test helper for the IAP packs and the online profile: the part of the Game scene those jobs
// run through, built as the scene holds it: the wallets and what they call each frame (social
// scores, analytics' checks), the popups (MsgManager, RewardScreen, LoadingManager) hidden, the
// menus with MenuManager's Transition, the shop with its MoneyItem packs under the shop menu, the
// online profile (MultiplayerSocial, its nickname screen), and the buttons that call the game's
// methods (Players, the packs' buy, restore, the popups' OK/close, the nickname's confirm/cancel).
// The tutorial is switched off (Globals.tutorialOff), as on a device that finished it.
using SpaceLife;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

class ShopOnlineScene
{
    public string folder;
    public MsgManager msg;
    public RewardScreen reward;
    public LoadingManager loading;
    public MenuManager menu;
    public Sounds sounds;
    public ShopController shop;
    public MultiplayerSocial social;
    public PlayerCreateScreen nick;
    public MoneyItem[] packs;
    public RestorePurchases restore;
    public GameObject[] buy;
    public GameObject playersButton, okButton, closeReward, confirmNick, cancelNick;

    // A fresh start over the folder (a new one when null), the boot scene, then this scene with one
    // MoneyItem per (credits, coins) pack; runs the first frames.
    public static ShopOnlineScene Start(string folder = null, params (int credits, int coins)[] packs)
    {
        var s = new ShopOnlineScene { folder = Game.Start(folder) };
        Game.Boot(false);
        Host.Scene(() => s.Build(packs));
        Host.Frames(3);
        return s;
    }

    void Build((int credits, int coins)[] data)
    {
        Game.Add<Globals>("Globals").tutorialOff = true;
        Game.Add<TutorialManager>("Tutorial");
        Game.Add<Values>("Values");
        Game.Add<DataProcess>("DataProcess");
        Game.Add<MapsPersistenceManager>("MapsPersistence");
        Game.Add<RemoteConfig>("RemoteConfig");
        Game.Add<SocialController>("SocialController");
        Game.Add<MultiplayerBattleManager>("MultiplayerBattle");
        sounds = Game.Add<Sounds>("Sounds");

        Money money = Game.Add<Money>("Money");
        money.valuechange = Game.Add<ValueChangeAnim>("MoneyChange");
        money.dropsAnim = Game.Add<DropsAnim>("MoneyDrops");
        PremiumMoney credits = Game.Add<PremiumMoney>("PremiumMoney");
        credits.valuechange = Game.Add<ValueChangeAnim>("CreditsChange");

        msg = Game.Add<MsgManager>("Msg");
        msg.moneyView = Game.Add<MoneyView>("MsgMoney");
        okButton = Game.Button(msg.okButton, msg.ok);
        msg.screen.SetActive(false);

        reward = Game.Add<RewardScreen>("Reward");
        reward.reward = Host.Add<Reward>(Host.Object("RewardView", reward.screen.transform));
        closeReward = Game.Button(Host.Object("Close", reward.screen.transform), reward.hide);
        reward.screen.SetActive(false);

        loading = Game.Add<LoadingManager>("Loading");
        loading.view.SetActive(false);

        menu = Game.Add<MenuManager>("Menus");
        Host.Add<Transition>(menu.transition);

        shop = Game.Add<ShopController>("Shop");
        restore = Host.Add<RestorePurchases>(Host.Object("Restore", menu.shopMenu.transform));
        Game.Button(restore.button, restore.Press);
        packs = new MoneyItem[data.Length];
        buy = new GameObject[data.Length];
        for (int i = 0; i < data.Length; i++)
        {
            MoneyItem item = packs[i] = Host.Add<MoneyItem>(Host.Object("Pack" + i, menu.shopMenu.transform));
            item.credits = data[i].credits;
            item.coins = data[i].coins;
            item.showName = "pack_" + i;
            buy[i] = Game.Button(Host.Object("Buy", item.transform), item.buy);
        }

        social = Game.Add<MultiplayerSocial>("MultiplayerSocial");
        nick = Game.Add<PlayerCreateScreen>("NickScreen");
        social.nickScreen = nick.gameObject;
        social.playersScreen = menu.playersMenu;
        confirmNick = Game.Button(Host.Object("Confirm", nick.transform), nick.confirm);
        cancelNick = Game.Button(Host.Object("Cancel", nick.transform), nick.cancel);
        nick.gameObject.SetActive(false);
        playersButton = Game.Button(Host.Object("Players", menu.mainMenu.transform), social.loginAndShowScreen);
    }

    public bool showing { get { return msg.screen.activeSelf; } }
    public string message { get { return msg.text.text; } }
}
