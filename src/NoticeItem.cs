/*
 * Drives one pop-up notice in a NoticeList stack. build sets the icon, count and limit marker and
 * places the item at its slot. Update eases the item toward the targetPos that the list assigns.
 * After fadeDelay seconds it plays the End animation and destroys itself once that finishes. On
 * destroy it removes itself from the list and asks the list to restack the rest.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class NoticeItem : MonoBehaviour
{
    public Image image;
    public Text quantity;
    public GameObject limitDialogView;
    public float fadeDelay;
    float startTime;
    NoticeList list;
    [NonSerialized]
    public Vector2 targetPos;

    public void build(NoticeList list, Sprite s, int n, int i, bool limit)
    {
        this.list = list;
        image.sprite = s;
        quantity.text = n.ToString();
        this.limitDialogView.SetActive(limit);
        var r = GetComponent<RectTransform>();
        // Slot i sits (height+space)*(i+0.5) below the anchor: with height 40 and space 5, slot 1
        // is at -67.5.
        r.anchoredPosition = new Vector2(0, -(r.sizeDelta.y + list.space) * (i + 0.5f));
    }

    // Use this for initialization
    void Start()
    {
        this.startTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        var r = GetComponent<RectTransform>();
        // Moves a fifth of the remaining distance each frame, so the motion slows as it nears the
        // target.
        r.anchoredPosition += (targetPos - r.anchoredPosition)/5;

        var a = GetComponent<Animator>();
        if (Time.time - this.startTime > fadeDelay)
        {
            if (!a.GetCurrentAnimatorStateInfo(0).IsName("End"))
            {
                GetComponent<Animator>().Play("End");

            }

        }

        if(a.GetCurrentAnimatorStateInfo(0).IsName("End"))
        {
            // A normalizedTime of 1 or more means the End clip has played through once.
            if (a.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
            {
                Destroy(gameObject);
            }
        }
    }

    void OnDestroy()
    {
        this.list.removeItem(this);
        this.list.updateItems();
    }

}
