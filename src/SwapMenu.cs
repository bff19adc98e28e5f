/*
 * Tab pager of the shop and monsters menus: one page per tab, each with its scroll rect. set shows
 * a tab's page and scrolls it to a normalized position (goDirect's "screen,tab,pos").
 */
using UnityEngine;
using UnityEngine.UI;

public class SwapMenu : MonoBehaviour
{
    public GameObject[] pages;
    public ScrollRect[] scrolls;

    public void set(int tab)
    {
        for (int i = 0; i < pages.Length; i++)
            pages[i].SetActive(i == tab);
    }

    public void set(int tab, float pos)
    {
        set(tab);
        if (tab >= 0 && tab < scrolls.Length && scrolls[tab] != null)
            scrolls[tab].horizontalNormalizedPosition = Mathf.Clamp01(pos);
    }
}
