/*
 * Switches between two sets of objects. The multiplayer set is shown when social is set and the
 * social view is open, or when battle is set and the battle manager is active. Otherwise the
 * normal set is shown. Each object is toggled only when its state differs, and the outgoing set is
 * hidden before the incoming one is shown.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ShowHideMultiplayer : MonoBehaviour
{
    public bool battle;
    public bool social;

    public GameObject[] normal;
    public GameObject[] multiplayer;

    private void OnEnable()
    {
        // Runs the check at once so the right set is visible on the first enabled frame.
        Update();
    }

    private void Update()
    {
        if (MultiplayerSocial.instance == null || MultiplayerBattleManager.instance == null)
        {
            // Until both multiplayer singletons exist, neither set is touched.
            return;
        }

        if (((social && MultiplayerSocial.instance.isView()) || (battle && MultiplayerBattleManager.instance.active)))
        {
            foreach (GameObject g in normal)
            {
                if (g.activeSelf)
                {
                    g.SetActive(false);
                }
            }
            foreach (GameObject g in multiplayer)
            {
                if (!g.activeSelf)
                {
                    g.SetActive(true);
                }
            }
        }
        else
        {
            foreach (GameObject g in multiplayer)
            {
                if (g.activeSelf)
                {
                    g.SetActive(false);
                }
            }
            foreach (GameObject g in normal)
            {
                if (!g.activeSelf)
                {
                    g.SetActive(true);
                }
            }
        }
    }
}
