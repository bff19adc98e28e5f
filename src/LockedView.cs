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
    private int lastRank2 = -1;
    private bool[] iterBackup;
    private Button[] buttons;

    private void OnEnable()
    {
        lastRank2 = -1;
    }

    void Update()
    {
        if(lastRank != Stars.instance.rank || rank != lastRank2)
        {
            BlackWhiteGroup blackWhiteGroup = GetComponent<BlackWhiteGroup>();
            if (Stars.instance.rank >= rank)
            {
                blackWhiteGroup.reset();
                if (buttons != null)
                {
                    for (int i = 0; i < buttons.Length; i++)
                        buttons[i].interactable = iterBackup[i];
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
                iterBackup = new bool[buttons.Length];
                for (int i = 0; i < buttons.Length; i++)
                    iterBackup[i] = buttons[i].interactable;
                view.SetActive(true);
                if (hide != null)
                    hide.SetActive(false);
            }

            if (rankText != null)
                rankText.text = (starMode ? string.Empty : "Lv. ") + rank;

            lastRank = Stars.instance.rank;
            lastRank2 = rank;
        }
    }
}
