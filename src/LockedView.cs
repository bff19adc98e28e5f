/*
 * Locks a panel until Stars' rank reaches the required rank. While locked it applies the
 * BlackWhiteGroup effect, shows view, hides the optional hide object and records every child
 * Button's interactable flag. On unlock it restores those flags and reverses the rest. Update only
 * redoes this work when the player's rank or the required rank has changed.
 */
using UnityEngine;
using UnityEngine.UI;

public class LockedView : MonoBehaviour
{
    public GameObject view;
    public GameObject hide;
    public Text rankText;
    public bool starMode;
    public int rank;

    private int lastRank = -1;
    private int lastRequiredRank = -1;
    private bool[] interactableBackup;
    private Button[] buttons;

    private void OnEnable()
    {
        // Clearing the cached required rank forces a re-evaluation on the first Update after each
        // enable.
        lastRequiredRank = -1;
    }

    void Update()
    {
        if(lastRank != Stars.instance.rank || rank != lastRequiredRank)
        {
            BlackWhiteGroup blackWhiteGroup = GetComponent<BlackWhiteGroup>();
            if (Stars.instance.rank >= rank)
            {
                blackWhiteGroup.reset();
                if (buttons != null)
                {
                    // Restores the flags captured in the locked branch; buttons is then nulled so
                    // the restore runs only once.
                    for (int i = 0; i < buttons.Length; i++)
                        buttons[i].interactable = interactableBackup[i];
                    buttons = null;
                }
                view.SetActive(false);
                if (hide != null)
                    hide.SetActive(true);
            }
            else
            {
                blackWhiteGroup.set();
                buttons = GetComponentsInChildren<Button>(true);
                interactableBackup = new bool[buttons.Length];
                for (int i = 0; i < buttons.Length; i++)
                    interactableBackup[i] = buttons[i].interactable;
                view.SetActive(true);
                if (hide != null)
                    hide.SetActive(false);
            }

            if (rankText != null)
                rankText.text = (starMode ? string.Empty : "Lv. ") + rank;

            lastRank = Stars.instance.rank;
            lastRequiredRank = rank;
        }
    }
}
