/*
 * MenuManager's screen switch, on MenuManager's transition object. start shows the first screen.
 * Play hides the shown screen and shows the target on a later frame, the old one turned off before
 * the new one is turned on; it answers false while a switch runs or when the target is already
 * shown. The cover (or altCover, asked for by the world map) is shown while the switch runs.
 */
using System.Collections;
using UnityEngine;

public class Transition : MonoBehaviour
{
    public static Transition instance;

    public GameObject cover;
    public GameObject altCover;

    private GameObject actual;
    private bool running;

    void Awake()
    {
        instance = this;
    }

    void OnDisable()
    {
        running = false;
    }

    public static void start(GameObject first)
    {
        if (instance.actual != null && instance.actual != first)
            instance.actual.SetActive(false);
        instance.actual = first;
        first.SetActive(true);
    }

    public static bool Play(GameObject target, bool alt = false)
    {
        if (instance.running || (instance.actual == target && target.activeSelf))
            return false;

        instance.running = true;
        instance.StartCoroutine(instance.play(target, alt ? instance.altCover : instance.cover));
        return true;
    }

    IEnumerator play(GameObject target, GameObject c)
    {
        if (c != null)
            c.SetActive(true);

        yield return null;

        if (actual != null)
            actual.SetActive(false);
        actual = target;
        target.SetActive(true);

        if (c != null)
            c.SetActive(false);
        running = false;
    }
}
