/*
 * Retriggers an AudioSource by toggling its GameObject whenever this object is enabled. stop
 * deactivates it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using Random = UnityEngine.Random;
public class PlaySound : MonoBehaviour
{

    public AudioSource sound;

    private void OnEnable()
    {
        // Deactivating first ensures the following activation is a real off-to-on change, even if
        // the object was already active.
        sound.gameObject.SetActive(false);
        sound.gameObject.SetActive(true);
    }

    public void stop()
    {
        sound.gameObject.SetActive(false);
    }
}
