/*
 * Sets up the main menu scene on enable and takes it down on disable, except when it was left for
 * spaceship editing.
 */
using UnityEngine;

public class MainScreenManager : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnEnable()
    {
        SpaceshipScreenManager.isEdit = false;
        Sun.setMode(1);
        Spaceships.instance.toMainMenu();
    }

    void OnDisable()
    {
        // While the spaceship editor is open, the spaceship, sun mode and camera size are left as
        // they are.
        if (SpaceshipScreenManager.isEdit)
            return;
        Spaceships.instance.hideSpaceship();
        Sun.setMode(0);
        MainCamera.resetSize();
    }
}
