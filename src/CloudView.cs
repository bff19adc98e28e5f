/*
 * Shows the player's code whenever this panel is enabled, and lets them type another code to
 * redeem, showing an error message when redemption fails.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CloudView : MonoBehaviour
{
    public Text text;
    private static Action<string> tb;
    private void OnEnable()
    {
        // Read again on each enable, so reopening the panel shows the current code.
        text.text = "Code: " + MultiplayerSocial.instance.getCode();
    }
    public void reddem()
    {
        WriteTextScreen.instance.show("Write your code:", delegate (string code)
        {
            if (!MultiplayerSocial.instance.reddemCode(code))
            {
                MsgManager.show("Invalid Code");
            }

        });

    }

}
