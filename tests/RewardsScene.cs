// Shared setup for free credits, the daily reward, subscribe items, other
// apps and rating: the start's Game scene (GameScene) with, added as the scene holds them,
// the remote config the test writes (the ads and free-credit amounts), a close button on the
// reward popup, the free-credit button and a FreeItem in the shop, the daily rewards string the
// test gives, two subscribe items and a plain one in the catalogue and the shop (their popup and
// sub buttons wired to the game's calls), the other apps' promo buttons and a CrossAppButton in
// the options, a ReviewManager on the ship screen and a second ship in the catalogue.
using System;
using System.IO;
using System.Linq;
using SpaceLife;
using UnityEngine;

class RewardsScene
{
    public const string Ship2 = "Explorer";
    public static readonly string[] SubItems = { "Drone", "Lamp" }, SubLinks = { "https://social.example/page", "https://video.example/channel" };

    public MenuManager menu;
    public MsgManager msg;
    public RewardScreen reward;
    public GameObject closeReward;
    public FreeCoinManager freeCoin;
    public GameObject freeItemButton;
    public DailyRewardManager daily;
    public GameObject takeDaily;
    public SubscribeManager subscribe;
    public Item[] items;
    public CrossAppManager crossApp;
    public CrossAppButton crossAppButton;

    // A start over the folder (a new one when null), with the remote config given (JSON) written
    // to the server folder first, and the daily rewards given; runs to the main menu.
    public static RewardsScene Boot(string folder = null, string remoteConfig = null, string dailyRewards = "coins=100;credits=1")
    {
        folder ??= Game.NewFolder();
        if (remoteConfig != null)
        {
            Directory.CreateDirectory(Path.Combine(folder, "server"));
            File.WriteAllText(Path.Combine(folder, "server", "remote_config.json"), remoteConfig);
        }
        var s = new RewardsScene();
        Game.Start(folder);
        Host.OnSceneLoaded("Game", () => { GameScene.Build(); Host.Scene(() => s.Build(dailyRewards)); });
        Game.Boot();
        Host.Frames(5);
        return s;
    }

    // What a session of an earlier day left saved: the tutorial done, the daily reward last seen
    // that day.
    public static void SavedOn(string folder, DateTime day)
    {
        Game.Start(folder);
        Game.Boot(false);
        Host.Frames(1);
        SecurePrefs.instance.set("Tutorial", 1);
        SecurePrefs.instance.set("rdd=", day.ToBinary().ToString());
        Application.Quit();
    }

    static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectsOfType<T>().Single(); }

    void Build(string dailyRewards)
    {
        menu = Find<MenuManager>();
        msg = Find<MsgManager>();
        reward = Find<RewardScreen>();
        closeReward = Game.Button(Host.Object("Close", reward.screen.transform), reward.hide);

        freeCoin = Find<FreeCoinManager>();
        Game.Button(freeCoin.button, freeCoin.press);
        freeCoin.interval = 10;
        freeCoin.showDuration = 10;
        FreeItem freeItem = Host.Add<FreeItem>(Host.Object("FreeItem", menu.shopSwap.pages[0].transform));
        freeItemButton = Game.Button(Host.Object("Watch", freeItem.transform), freeItem.press);

        daily = Find<DailyRewardManager>();
        daily.rewards = dailyRewards;
        takeDaily = Game.Child(daily.screen, "Take");

        ItemsAttrs catalogue = Find<ItemsAttrs>();
        foreach (string name in SubItems.Append("Chair"))
        {
            ItemValues value = Host.Add<ItemValues>(Host.Object(name, catalogue.transform));
            value.moneyType = MoneyType.Coins;
            value.value = 50;
            value.showName = name.ToLowerInvariant();
        }
        SpaceshipValues ship = Host.Add<SpaceshipValues>(Host.Object(Ship2, catalogue.transform));
        ship.type = ItemType.Spaceship;
        catalogue.itemsAttrs = catalogue.GetComponentsInChildren<ItemValues>(true);

        subscribe = Find<SubscribeManager>();
        subscribe.itemName = SubItems;
        subscribe.link = SubLinks;
        subscribe.key = new[] { "SubFacebook", "SubYoutube" };
        subscribe.interval = 0.1f;
        subscribe.showDuration = 30;
        subscribe.button = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            int k = i;
            subscribe.button[i] = Game.Button(Host.Object("SubscribePopup" + i, subscribe.transform), () => subscribe.subscribe(k));
            subscribe.button[i].SetActive(false);
        }
        items = SubItems.Append("Chair").Select(name =>
        {
            Item item = Host.Add<Item>(Host.Object(name, menu.shopSwap.pages[0].transform));
            item.name = name;
            item.availableView = null;
            Host.Add<BlackWhiteGroup>(item.gameObject);
            Host.Add<LockedView>(item.gameObject);
            Game.Button(item.buyButton, item.add);
            item.subButton = new[] { Host.Object("Sub0", item.transform), Host.Object("Sub1", item.transform) };
            foreach (GameObject b in item.subButton) Game.Button(b, item.subscribe);
            return item;
        }).ToArray();

        crossApp = Find<CrossAppManager>();
        crossApp.interval = 0.05f;
        foreach (GameObject b in crossApp.button) Game.Button(b, crossApp.press);
        crossAppButton = Host.Add<CrossAppButton>(Host.Object("OtherApp", menu.optionsMenu.transform));
        crossAppButton.app = "app3";
        Game.Button(crossAppButton.gameObject, crossAppButton.press);

        Host.Add<ReviewManager>(Host.Object("Review", menu.mySpaceshipMenu.transform));
    }

    public string message { get { return msg.screen.activeSelf ? msg.text.text : null; } }
    public float credits { get { return PremiumMoney.instance.get(); } }
    public float coins { get { return Money.instance.get(); } }
    public string[] opened { get { return Host.log.Where(l => l.StartsWith("OpenURL: ")).Select(l => l.Substring(9)).ToArray(); } }
    public int ads { get { return Host.log.Count(l => l.StartsWith("Ad shown")); } }

    // Goes to a screen with the main menu's button, and back with the screen's back button.
    public void Open(string button)
    {
        Host.Click(Game.Child(menu.mainMenu, button));
        Host.Frames(2);
    }

    public void Back(GameObject screen)
    {
        Host.Click(Game.Child(screen, "BackButton"));
        Host.Frames(2);
    }
}
