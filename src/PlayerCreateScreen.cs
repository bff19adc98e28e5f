/*
 * Validates a new nickname before the player is created. The name must have 4 to 11 characters,
 * contain only ASCII letters, digits and underscore, and not be taken already. Each failure shows
 * a localized error and keeps the screen open. On success or on cancel, the screen notifies the
 * social service and then hides itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerCreateScreen : MonoBehaviour
{
    public InputField nickInput;

    public void confirm()
    {
        if(nickInput.text.Length <= 3)
        {
            MsgManager.showError(TextLang.get("short_name"));
        }
        else if (nickInput.text.Length >= 12)
        {
            MsgManager.showError(TextLang.get("long_name"));
        }
        else if (!System.Text.RegularExpressions.Regex.IsMatch(nickInput.text, @"^[a-zA-Z_0-9]+$"))
        {
            MsgManager.showError(TextLang.get("invalid_name"));
        }
        else if (MultiplayerSocial.instance.hasNickName(nickInput.text))
        {
            MsgManager.showError(TextLang.get("exists_name"));
        }
        else
        {
            MultiplayerSocial.instance.createPlayer(nickInput.text);
            gameObject.SetActive(false);
        }
    }

    public void cancel()
    {
        MultiplayerSocial.instance.cancelCreate();
        gameObject.SetActive(false);
    }
}
