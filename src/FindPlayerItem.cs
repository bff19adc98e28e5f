/*
 * One row of a player search list; rows alternate colours by index parity, and its buttons pass
 * the stored PlayerInfo to MultiplayerSocial to view or set that user.
 */
using UnityEngine;
using UnityEngine.UI;

public class FindPlayerItem : MonoBehaviour
{
    public Text nameText;
    public Image background;
    public Color coupleColor, oddColor;
    private PlayerInfo info;

    public void build(PlayerInfo info, int i)
    {
        this.info = info;
        this.nameText.text = info.name;
        this.background.color = i % 2 == 0 ? coupleColor : oddColor;
    }

    public void view()
    {
        MultiplayerSocial.instance.startViewUser(info);
    }

    public void set()
    {
        MultiplayerSocial.instance.setUser(info);
    }
}
