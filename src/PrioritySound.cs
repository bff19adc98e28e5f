/*
 * Lets only one sound play at a time through a shared static slot, with the highest priority
 * winning. A newly enabled sound with equal or higher priority deactivates the current one. A
 * lower one deactivates itself. For example, a new 2 replaces a current 2, but a new 1 gives way.
 */
using UnityEngine;

public class PrioritySound : MonoBehaviour
{

    static PrioritySound actual;

    public int priority;

    private void OnEnable()
    {
        if (actual == null || priority >= actual.priority)
        {
            if (actual != null)
            {
                actual.gameObject.SetActive(false);
            }
            actual = this;
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    private void OnDisable()
    {
        if (actual == this)
        {
            actual = null;
        }
    }

    private void Update()
    {
        // The slot is freed once the AudioSource stops, so a lower-priority sound can play after a
        // higher one finishes.
        if (actual == this && !GetComponent<AudioSource>().isPlaying)
        {
            actual = null;
        }
    }
}
