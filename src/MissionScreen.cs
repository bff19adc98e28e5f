/*
 * Static entry point for an NPC mission dialog. show moves the camera to the button's center and,
 * in the callback it passes to moveToPos, opens the screen and builds the dialog from that NPC's
 * mission. Update notices when the screen has been closed and calls MainCamera.unlockMove once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MissionScreen : MonoBehaviour
{
    public DialogNPC dialog;
    public GameObject screen;

    /// <summary>
    /// Set in Awake; the static show and hide methods use it, so an instance must have awoken
    /// first.
    /// </summary>
    static MissionScreen m;

    public static void show(DialogButton b, bool intro, bool shop, Action action)
    {
        MainCamera.moveToPos(b.center.position, delegate
       {
           m.screen.SetActive(true);
           m.active = true;
           m.dialog.gameObject.SetActive(true);
           m.dialog.build(NPCS.instance.get(b.id).getMission(), NPCS.instance.get(b.id), intro);
           m.dialog.show(intro, shop, action);
       });
    }

    public static void hide()
    {
        m.screen.SetActive(false);
    }

    void Awake()
    {
        m = this;
    }

    void Start()
    {
        screen.SetActive(false);
    }

    private bool active;

    // Update is called once per frame
    void Update()
    {
        // The active flag ensures unlockMove runs once per close, not every frame.
        if(!screen.activeSelf && active)
        {
            active = false;
            MainCamera.unlockMove();
        }
    }
}
