/*
 * One queued reward popup of RewardScreen; process says whether the reward is given when the
 * popup closes.
 */
using System;

public class RewardShowInfo
{
    public string str;
    public Action action;
    public RewardAttr reward;
    public bool process;
}
