/*
 * One queued message box request of MsgManager.
 */
using System;
using UnityEngine;

public class MsgShowInfo
{
    public string str;
    public Action<bool> action;
    public MsgMode mode;
    public int value;
    public Sprite sprite;
}
