/*
 * Starts loading the "Game" scene in the background at Start with activation held back, and only
 * releases activation once loadScreen is active.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadingScene : MonoBehaviour
{
    AsyncOperation o;
    public GameObject loadScreen;
    public Text loadText;

    // Use this for initialization
    void Start()
    {
        o = SceneManager.LoadSceneAsync("Game");

        o.allowSceneActivation = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (loadScreen.activeSelf)
        {
            o.allowSceneActivation = true;

            // Progress is a fraction, so 0.5 displays as "Loading 50%".
            loadText.text = "Loading " + Mathf.FloorToInt(o.progress * 100) + "%";
        }
    }
}
