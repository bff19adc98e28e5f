// Test helper for the account code and for finding and visiting players: devices that share one
// local server folder, each booting the start's Game scene (GameScene) plus the parts these jobs
// run through, rebuilt on every load of "Game" as the scene holds them: the nickname screen of
// MultiplayerSocial, an Online button (loginAndShowScreen), CloudView with its Redeem button and
// the WriteTextScreen prompt, PlayersFindScreen with its item template (a row is its own button,
// view), a Leave button shown by ShowHideMultiplayer in view mode, a second ship (Cruiser), a skin
// (Robot) for sale in the shop (SkinItem) and the ship screen's edit tabs and floor buttons
// (MySpaceshipManager).
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

static class AccountScene
{
    public const string Ship = "Cruiser", Robot = "Robot";

    public static string server;
    public static MenuManager menu;
    public static MultiplayerSocial social;
    public static MsgManager msg;
    public static LoadingManager loading;
    public static PlayerCreateScreen nick;
    public static CloudView cloud;
    public static WriteTextScreen prompt;
    public static PlayersFindScreen find;
    public static SkinItem robotItem;
    public static MySpaceshipManager shipScreen;
    public static GameObject online, redeem, okCode, confirmNick, cancelNick, findButton, leave;

    // A fresh start of a device over a new data folder, with the server folder shared by every
    // device of the test (a new one for the first); runs to the main menu.
    public static void Device(bool first = false)
    {
        if (first) server = null;
        Game.Start();
        Environment.SetEnvironmentVariable("GAME_SERVER_DIR", server ??= Path.Combine(Game.NewFolder(), "server"));
        Host.OnSceneLoaded("Game", GameScene.Build);
        Host.OnSceneLoaded("Game", Build);
        Game.Boot();
        Host.Frames(5);
    }

    static void Build()
    {
        GameScene.ShipPrefab(Ship);
        menu = UnityEngine.Object.FindObjectsOfType<MenuManager>().Single();
        social = UnityEngine.Object.FindObjectsOfType<MultiplayerSocial>().Single();
        msg = UnityEngine.Object.FindObjectsOfType<MsgManager>().Single();
        loading = UnityEngine.Object.FindObjectsOfType<LoadingManager>().Single();
        ItemsAttrs items = UnityEngine.Object.FindObjectsOfType<ItemsAttrs>().Single();

        SpaceshipValues ship = Host.Add<SpaceshipValues>(Host.Object(Ship, items.transform));
        ship.type = ItemType.Spaceship;
        ship.moneyType = MoneyType.Money;
        ship.value = 5000;
        ship.showName = "cruiser";
        ship.o = Resources.Load<GameObject>("Objects/Spaceships/" + Ship);
        ship.maxCount = 1;
        ship.floors = 1;
        ship.capacity = 20;
        Skin robot = Host.Add<Skin>(Host.Object(Robot, items.transform));
        robot.type = ItemType.Object;
        robot.moneyType = MoneyType.Money;
        robot.value = 50;
        robot.showName = "robot";
        robot.maxCount = 1;
        items.itemsAttrs = items.GetComponentsInChildren<ItemValues>(true);

        nick = Host.Add<PlayerCreateScreen>(Host.Object("NickScreen"));
        social.nickScreen = nick.gameObject;
        confirmNick = Game.Button(Host.Object("Confirm", nick.transform), nick.confirm);
        cancelNick = Game.Button(Host.Object("Cancel", nick.transform), nick.cancel);
        nick.gameObject.SetActive(false);
        online = Game.Button(Host.Object("Online", menu.mainMenu.transform), social.loginAndShowScreen);
        leave = Game.Button(Host.Object("Leave", menu.mainMenu.transform), social.stopViewUser);
        ShowHideMultiplayer swap = Host.Add<ShowHideMultiplayer>(Host.Object("ViewSwap", menu.mainMenu.transform));
        swap.social = true;
        swap.normal = new[] { online };
        swap.multiplayer = new[] { leave };

        cloud = Host.Add<CloudView>(Host.Object("Cloud", menu.optionsMenu.transform));
        redeem = Game.Button(Host.Object("Redeem", cloud.transform), cloud.reddem);
        prompt = Host.Add<WriteTextScreen>(Host.Object("WriteText"));
        okCode = Game.Button(Host.Object("OK", prompt.screen.transform), prompt.confirm);
        prompt.screen.SetActive(false);

        find = Host.Add<PlayersFindScreen>(Host.Object("Find", menu.playersMenu.transform));
        find.contentArea = Host.Object("Content", find.transform).transform;
        GameObject template = Host.Object("PlayerItem", find.transform);
        find.itemBase = Host.Add<FindPlayerItem>(template);
        Game.Button(template, find.itemBase.view);
        find.itemBase.nameText = Host.Add<Text>(Host.Object("Name", template.transform));
        find.itemBase.background = Host.Add<Image>(template);
        template.SetActive(false);
        findButton = Game.Button(Host.Object("FindButton", find.transform), find.find);

        // The ship screen's edit tabs and floor buttons (MySpaceshipManager); both ships have one floor.
        foreach (string name in new[] { GameScene.StarterShip, Ship })
            Resources.Load<GameObject>("Objects/Spaceships/" + name).GetComponent<Spaceship>().floorsLayout = new[] { 1 };
        shipScreen = Host.Add<MySpaceshipManager>(Host.Object("ShipScreen", menu.mySpaceshipMenu.transform));
        shipScreen.floorButtons = Host.Add<FloorButtons>(Host.Object("Floors", shipScreen.transform));
        shipScreen.floorButtons.ListBase = Host.Object("FloorList", shipScreen.floorButtons.transform);
        shipScreen.floorButtons.ListBase.SetActive(false);
        GameObject floor = Host.Object("FloorButton", shipScreen.floorButtons.transform);
        Host.Add<FloorButton>(floor).text = Host.Add<Text>(Host.Object("Text", floor.transform));
        Host.Add<SelectButton>(floor);
        floor.SetActive(false);
        shipScreen.floorButtons.buttonBase = floor;
        shipScreen.itemsButton = Host.Add<SelectButton>(Host.Object("ItemsTab", shipScreen.transform));
        shipScreen.spaceshipsButton = Host.Add<SelectButton>(Host.Object("ShipsTab", shipScreen.transform));
        shipScreen.itemsList = Host.Add<DynamicList>(Host.Object("ItemsList"));
        shipScreen.itemsList.gameObject.SetActive(false);

        robotItem = Host.Add<SkinItem>(Host.Object("RobotItem", menu.shopSwap.pages[0].transform));
        robotItem.name = Robot;
        robotItem.moneyView = Host.Add<MoneyView>(Host.Object("Price", robotItem.transform));
    }

    // The device's own player: the Online button, the first message's OK, the nickname typed and
    // confirmed; runs until the players' screen shows.
    public static void Login(string nickname)
    {
        Host.Click(online);
        Host.Frames(3);
        Host.Click(msg.okButton);
        nick.nickInput.text = nickname;
        Host.Click(confirmNick);
        Game.Until(() => menu.playersMenu.activeSelf, 2);
    }

    // Bea_7 plays on a device of her own (a second ship bought and set, two Spikes caught, the
    // save written) and goes online, which uploads her save; answers her uid and the code her
    // CloudView shows. The device then quits.
    public static (string uid, string code) Bea()
    {
        Device(first: true);
        Host.Do(() =>
        {
            ItemsAttrs.instance.get(Ship).setAvailable(false);
            Spaceships.instance.set(Ship);
            MonsterAttrs.instance.get("Spike").add(2);
            SecurePrefs.instance.forceSave();
        });
        Login("Bea_7");
        Host.Frames(2);
        var bea = (Uid, Code());
        Application.Quit();
        return bea;
    }

    // The code CloudView shows on the options screen ("Code: ..."), after which the main menu shows.
    public static string Code()
    {
        menu.goOptionsMenu();
        Host.Frames(2);
        string text = cloud.text.text;
        menu.goMainMenu();
        Host.Frames(2);
        return text;
    }

    public static string Message { get { return msg.screen.activeSelf ? msg.text.text : null; } }

    public static string Uid { get { return SecurePrefs.instance.getString("uid", "", true); } }
}
