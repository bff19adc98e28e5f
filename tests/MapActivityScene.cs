// Shared setup of the map's activities: the map builder's Game scene (tests/MapScene.cs) with what a
// map's activities show on it: the toasts (NoticeList and its Notice prefab), the hunt's battle
// screen and its catalogues (the pieces of tests/BattleScene.cs), the wild monsters' jump tiles,
// the map screen's trap list and the pointer's drag from it, and the way to a map as the player
// goes (the main menu's Travel, then the map's card).
using System;
using System.Collections.Generic;
using UnityEngine;

static class MapActivityScene
{
    public static NoticeList notices;
    public static RewardScreen rewards;
    public static MonsterCatchManager battle;

    // A fresh start (over folder, a new one when null) into the Game scene with the map parts, the
    // toasts and the battle screen, and what scene adds.
    public static MenuManager Boot(Action scene, string folder = null, Dictionary<string, string> texts = null)
    {
        return MapScene.Boot(() =>
        {
            GameObject notice = Host.Prefab("Notice", go => { Host.Add<NoticeItem>(go); Host.Add<Animator>(go); });
            notices = Game.Add<NoticeList>("NoticeList");
            notices.noticeBase = notice.GetComponent<NoticeItem>();
            notices.maxChilds = 3;
            rewards = MapScene.Find<RewardScreen>();
            BattleScene.Effects();
            battle = BattleScene.Battle();
            scene?.Invoke();
        }, texts, folder);
    }

    // The tile a wild monster jumps up on (MonsterAttrs' ground or water monster tile): MonsterJump,
    // its look playing the jump (an Animator whose clip ends after a second).
    public static TileObject JumpTile(string id)
    {
        MonsterJump jump = MapScene.Tile<MonsterJump>(id);
        jump.sprite = Game.Child(jump.gameObject, "Look");
        Host.Add<Animator>(jump.sprite);
        return jump.GetComponent<TileObject>();
    }

    // The map screen's trap list (MapScreen.huntCabinList) with a draggable entry for each item named:
    // a DragDropObject on the map's touch surface (Manager), its picture and count, and the layer
    // its picture is dragged on.
    public static void TrapList(params string[] items)
    {
        DynamicList list = MapScene.screen.huntCabinList;
        GameObject dragLayer = Host.Object("DragLayer", MapScene.screen.transform);
        DragDropObject entry = Host.Add<DragDropObject>(Host.Object("Cabin", list.transform));
        entry.gameObject.SetActive(false);
        entry.m = MapScene.touch;
        entry.baseImage = Host.Add<UnityEngine.UI.Image>(Host.Object("Image", entry.transform));
        entry.countText = Host.Add<UnityEngine.UI.Text>(Host.Object("Count", entry.transform));
        entry.controlBase = dragLayer;
        list.itemBase = entry;
        list.names = items;
    }

    // The player's drag of a list entry, as the pointer does it: pressed on its picture, moved to
    // the screen point, released there.
    public static void Drag(DragDropObject entry, Vector2 to)
    {
        Vector2 from = entry.baseImage.transform.position;
        var data = new UnityEngine.EventSystems.PointerEventData(null) { position = from, button = UnityEngine.EventSystems.PointerEventData.InputButton.Left };
        Host.Pointer<UnityEngine.EventSystems.IBeginDragHandler>(entry.gameObject, data, (h, d) => h.OnBeginDrag(d));
        Host.Frames(1);
        data.position = (from + to) / 2;
        Host.Pointer<UnityEngine.EventSystems.IDragHandler>(entry.gameObject, data, (h, d) => h.OnDrag(d));
        Host.Frames(1);
        data.position = to;
        Host.Pointer<UnityEngine.EventSystems.IDragHandler>(entry.gameObject, data, (h, d) => h.OnDrag(d));
        Host.Pointer<UnityEngine.EventSystems.IEndDragHandler>(entry.gameObject, data, (h, d) => h.OnEndDrag(d));
        Host.Frames(1);
    }

    // The player's way to a map: Travel on the main menu, then the map's card on the world screen.
    public static Map Go(string name)
    {
        Host.Click(Game.Child(MapScene.menu.mainMenu, "TravelButton"));
        Host.Frames(3);
        Host.Click(MapScene.cards[name].gameObject);
        Host.Frames(3);
        return Maps.instance.getMap();
    }

    // Toasts shown, newest last: the count each one reads.
    public static string[] Toasts()
    {
        return Array.ConvertAll(notices.GetComponentsInChildren<NoticeItem>(), n => n.quantity.text);
    }
}
