/*
 * Opens and closes a help panel; the static instace field points to the last instance to wake.
 */
using UnityEngine;

public class HelpScreen : MonoBehaviour
{
    public static HelpScreen instace;
    public GameObject screen;

    void Awake()
    {
        instace = this;
    }

    public void show()
    {
        screen.SetActive(true);
    }

    public void hide()
    {
        screen.SetActive(false);
    }
}
