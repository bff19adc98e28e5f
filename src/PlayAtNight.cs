/*
 * Each frame plays nightState or dayState on this object's Animator, depending on whether
 * TimeSystem reports night for the current map.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using Random = UnityEngine.Random;

public class PlayAtNight : MonoBehaviour
{
    public string dayState;
    public string nightState;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

        bool night = TimeSystem.isNight();

        if (night)
        {
            GetComponent<Animator>().Play(nightState);
        }
        else
        {
            GetComponent<Animator>().Play(dayState);
        }
    }

}
