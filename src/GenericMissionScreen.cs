/*
 * Mission dialog host reached through a static instance set in Awake. show moves the camera to the
 * given object, then opens the screen and builds the NPC panel on arrival; when the screen is
 * later closed, Update unlocks camera movement once.
 */
using UnityEngine;

public class GenericMissionScreen : MonoBehaviour
{
    public GenericNPC npc;
    public GameObject screen;
    private bool active;
    private static GenericMissionScreen m;

    void Awake()
    {
        m = this;
    }

    public static void show(MissionAttrs ma, Sprite s, GameObject o, System.Action action = null)
    {
        Vector3 p = o.transform.position;
        MainCamera.moveToPos(p, delegate()
        {
            m.screen.SetActive(true);
            m.active = true;
            m.npc.gameObject.SetActive(true);
            m.npc.build(ma, s, action);
            m.npc.show();
        });
    }

    public static void hide()
    {
        m.screen.SetActive(false);
    }

    void Start()
    {
        screen.SetActive(false);
    }

    void Update()
    {
        if (!screen.activeSelf && active)
        {
            active = false;
            MainCamera.unlockMove();
        }
    }
}
