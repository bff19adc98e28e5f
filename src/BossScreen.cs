/*
 * show moves the camera to the boss, then opens the screen and dialog with the callback. A flag
 * records the opening, so whenever the screen later goes inactive, Update unlocks camera movement
 * once.
 */
using UnityEngine;

public class BossScreen : MonoBehaviour
{
    public DialogBoss dialog;
    public GameObject screen;

    private static BossScreen m;
    private bool active = false;

    void Awake()
    {
        m = this;
    }

    public static void show(Boss b, System.Action action)
    {
        MainCamera.moveToPos(b.center.position, ()=>
        {
            m.screen.SetActive(true);
            m.active = true;

            m.dialog.gameObject.SetActive(true);

            m.dialog.build(action);
            m.dialog.show();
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
