/*
 * Drives an NPC's dialog marker. Every frame it shows the NPC's view when the NPC is active. It
 * enables the click collider and the dialogNew marker only when the NPC has a mission or a shop,
 * the tutorial is finished and the NPC's tile area is unlocked. A click opens the mission screen,
 * choosing missions over the shop.
 */
using UnityEngine;

public class DialogButton : MonoBehaviour
{
    public GameObject view;
    public GameObject dialogNew;
    public Transform center;
    public string id;

    // Use this for initialization
    void Start()
    {
        Maps.instance.getMap().addNPC(this);
    }

    void OnEnable()
    {
        // Refreshing on enable applies the visibility rules at once, before the next Update.
        Update();
    }

    // Update is called once per frame
    void Update()
    {
        NPC npc = NPCS.instance.get(id);
        TileObject to = GetComponentInParent<TileObject>();
        bool show = npc.active && (npc.anyMission() || npc.hasShop()) && TutorialManager.isFinish() && Maps.instance.getMap().areaUnlocked(to.i, to.j);

        if (view != null && view.activeSelf != npc.active)
            view.SetActive(npc.active);

        GetComponent<Collider2D>().enabled = show;
        if (dialogNew.activeSelf != show)
            dialogNew.SetActive(show);
    }

    public void showIntro(System.Action action)
    {
        MissionScreen.show(this, true, false, action);
    }

    void OnClick()
    {
        NPC npc = NPCS.instance.get(id);
        if (npc.anyMission())
            MissionScreen.show(this, false, false, null);
        else if (npc.hasShop())
            MissionScreen.show(this, false, true, null);
    }
}
