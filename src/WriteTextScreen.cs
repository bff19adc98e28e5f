/*
 * Modal text prompt: show sets the title and clears the field; confirm hands the written text to
 * the caller's action and hides the screen, cancel only hides it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class WriteTextScreen : MonoBehaviour
{
    public static WriteTextScreen instance;

    public GameObject screen;
    public Text titleText;
    public InputField input;

    private Action<string> action;

    void Awake()
    {
        instance = this;
    }

    public void show(string title, Action<string> onText)
    {
        action = onText;
        titleText.text = title;
        input.text = string.Empty;
        screen.SetActive(true);
    }

    public void confirm()
    {
        string text = input.text;
        Action<string> a = action;
        hide();
        if (a != null)
            a(text);
    }

    public void hide()
    {
        action = null;
        screen.SetActive(false);
    }
}
