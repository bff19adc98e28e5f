/*
 * Animates the status label of the multiplayer waiting room. A timer repeating every half second
 * redraws the current status string with one to three trailing dots. Find, Prepare and Waiting
 * swap that string, redraw at once, and show the exit button only while players are being found.
 * exit asks the battle manager to cancel.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerWaitRoomScreen : MonoBehaviour
{
    public Text text;
    public GameObject exitButton;
    int points;
    string str;

    void Start()
    {
        InvokeRepeating("waitPoint", 0, 0.5f);
    }

    public void waitPoint()
    {
        // points cycles through 0, 1 and 2, so the loop below draws 1, 2 or 3 dots.
        points = (points + 1) % 3;
        text.text = str;
        for (int i = 0; i <= points; i++)
        {
            text.text += ".";
        }
    }

    public void Find()
    {
        str = TextLang.get("finding_players");
        waitPoint();
        exitButton.SetActive(true);
    }

    public void Prepare()
    {
        str = TextLang.get("preparing");
        waitPoint();
        exitButton.SetActive(false);
    }

    public void Waiting()
    {
        str = TextLang.get("waiting_players");
        waitPoint();
        exitButton.SetActive(false);
    }

    public void exit()
    {
        MultiplayerBattleManager.instance.cancel();
    }
}
