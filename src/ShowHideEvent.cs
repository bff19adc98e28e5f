/*
 * Each frame makes view's active state match the named EventManager flag, or its inverse when
 * invert is set. SetActive is called only when the state actually differs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ShowHideEvent : MonoBehaviour
{
    public GameObject view;
    public bool invert;

    public string eventName;
    // Update is called once per frame
    void Update()
    {
        if (!invert)
        {
            if (view.activeSelf != EventManager.instance.get(eventName))
            {
                view.SetActive(EventManager.instance.get(eventName));
            }
        }
        else
        {
            if (view.activeSelf == EventManager.instance.get(eventName))
            {
                view.SetActive(!EventManager.instance.get(eventName));
            }
        }
    }
}
