/*
 * Plays a random state from states on anim at random intervals between minDelay and maxDelay
 * seconds.
 */
using UnityEngine;


public class RandomAnim : MonoBehaviour
{

    public Animator anim;
    public string[] states;
    public float minDelay = 1;
    public float maxDelay = 2;


    // Use this for initialization
    void Start()
    {
        Invoke("play", Random.Range(minDelay, maxDelay));
    }

    public void play()
    {
        int n = Random.Range(0, states.Length);

        if (anim != null)
        {
            anim.Play(states[n]);
        }
        // Reschedules itself every time, so the chain continues even when anim is null.
        Invoke("play", Random.Range(minDelay, maxDelay));
    }

}
