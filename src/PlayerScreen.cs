/*
 * Exposes the last awakened instance statically so other code can show or hide its screen object.
 */
using UnityEngine;

public class PlayerScreen : MonoBehaviour
{
    public static PlayerScreen instance;
    public GameObject screen;

    void Awake()
    {
        instance = this;
    }

    public void show()
    {
        this.screen.SetActive(true);
    }

    public void hide()
    {
        this.screen.SetActive(false);
    }

    void Update()
    {
        
    }
}
