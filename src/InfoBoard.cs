/*
 * Opens the map info screen when clicked.
 */
using UnityEngine;

public class InfoBoard : MonoBehaviour
{
    public void OnClick()
    {
        MapInfoScreen.instance.show();
    }
}
