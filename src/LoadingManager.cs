/*
 * Shows a loading overlay that hides itself once the given timeout passes, unless hide is called
 * first.
 */
using UnityEngine;

public class LoadingManager : MonoBehaviour
{
    public static LoadingManager instance;

    public GameObject view;

    private float timeout;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        // Uses unscaled time, so the overlay still times out while the game is paused.
        if(Time.unscaledTime > timeout && view.activeSelf)
        {
            hide();
        }
    }

    /// <summary>
    /// The timeout is in seconds, and each call sets a new deadline from the current time.
    /// </summary>
    public void show(float timeout)
    {
        view.SetActive(true);
        this.timeout = Time.unscaledTime + timeout;        
    }

    public void hide()
    {
        view.SetActive(false);
    }
}
