/*
 * Queues reward pop-ups behind one static instance. The static show overloads either apply a
 * hidden reward at once or enqueue it, and the first entry is shown when the screen is closed.
 * hide closes the screen, processes the current reward if requested, runs its callback, then shows
 * the next queued reward.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SpaceLife;

public class RewardScreen : MonoBehaviour
{
    public GameObject screen;
    public Text text;
    public Image background;
    public Reward reward;
    static RewardScreen r;

    RewardShowInfo actual;
    Queue<RewardShowInfo> rewards = new Queue<RewardShowInfo>();

    void Awake()
    {
        r = this;
    }

    /// <summary>
    /// Calls the full overload without a process flag, so the reward is not processed.
    /// </summary>
    public static void show(RewardAttr rw, Action action)
    {
        show(rw, TextLang.get("earned"), action);
    }

    /// <summary>
    /// Unlike the overload above, this one processes the reward by default.
    /// </summary>
    public static void show(RewardAttr rw, Action action, bool process = true)
    {
        show(rw, TextLang.get("earned"), action, process);
    }

    public static void show(RewardAttr rw, bool process = true)
    {
        show(rw, TextLang.get("earned"), null, process);
    }

    public static void show(RewardAttr rw, string str, Action action = null, bool process = false)
    {
        // Hidden rewards skip the screen: they are processed if asked and the callback runs
        // immediately.
        if (rw.isHide())
        {
            if (process)
            {
                rw.process();
            }

            if (action != null)
            {
                action?.Invoke();
            }
        }
        else
        {
            r.rewards.Enqueue(new RewardShowInfo() { str = str, action = action, reward = rw, process = process});
            // Displays at once only when this is the sole queued entry and nothing is on screen;
            // otherwise hide picks it up later.
            if (r.rewards.Count == 1 && !r.screen.activeSelf)
            {
                r.actual = r.rewards.Dequeue();
                r.show(r.actual);
            }
        }
    }

    void show(RewardShowInfo reward)
    {
        this.screen.SetActive(true);
        text.text = reward.str;
        this.reward.build(reward.reward);
    }

    public void hide()
    {
        screen.SetActive(false);

        // Processing and the callback run after the screen closes. A callback that calls show
        // again finds the screen inactive, so that reward is shown at once.
        if (actual.process)
        {
            actual.reward.process();
        }

        if (actual.action != null)
        {
            actual.action?.Invoke();
        }
        if (r.rewards.Count > 0 && !screen.activeSelf)
        {
            this.actual = r.rewards.Dequeue();
            this.show(this.actual);
        }
    }
}
