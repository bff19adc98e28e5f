/*
 * Button handler that shows a localized coming soon message.
 */
using UnityEngine;

public class ComingSoon : MonoBehaviour
{
    public void Press()
    {
        MsgManager.show(TextLang.get("coming_soon"), MsgMode.Msg);
    }
}
