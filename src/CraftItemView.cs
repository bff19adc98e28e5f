/*
 * Shows one craftable item for one table: build fills the name, image and recipe row, and Update
 * reflects each frame whether the item is crafting, done or idle. Button handlers craft, take, pay
 * credits or watch a rewarded video, and paying and video both end in take. A required item
 * raising isDone makes the view hide the recipe and play the Start animation. build must run
 * before Update, since Update walks reqItems.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CraftItemView : MonoBehaviour
{
    public Text nameText;
    public Image itemImage;
    public Animator itemAnim;

    public CraftRequireItem itemBase;
    public GameObject moreBase;
    public Transform view;

    public GameObject craftButton;
    public Text craftTimeText;
    public BarView progressBar;

    public GameObject takeButton;
    public GameObject videoButton;
    public GameObject payButton;
    public MoneyView moneyView;

    private string itemName;
    private CraftTable table;
    /// <summary>
    /// The seconds value last drawn; build sets it to -1 to force the next redraw.
    /// </summary>
    private int last_s;

    public int maxTimeToVideo = 200;
    public int minTimeToVideo = 20;
    public float creditsPerMinute = 30;

    private List<CraftRequireItem> reqItems;
    private List<GameObject> mores;
    private int value;

    void Update()
    {
        ItemValues i = (table == null) ? null : ItemsAttrs.instance.get(table.crafting);

        double t = 0;
        int s = 0;
        int m = 0;
        int h = 0;

        bool isThis = false;
        bool isDone = false;

        if (table != null)
        {
            System.TimeSpan r = table.getRemainingTime();

            t = r.TotalSeconds;

            // One is added so the last partial second shows as 1 rather than 0; with no table s
            // stays 0.
            s = r.Seconds + 1;
            m = r.Minutes;
            h = r.Hours;

            isThis = table.isCrafting(itemName);
            isDone = table.isDone(itemName);
        }

        // Only the seconds field is compared, so this block redraws about once a second.
        if (s != last_s)
        {
            craftButton.gameObject.SetActive(!isThis);
            craftTimeText.gameObject.SetActive(isThis && !isDone);
            progressBar.gameObject.SetActive(isThis && !isDone);
            progressBar.Build(table != null ? table.getProgress() : 0);
            takeButton.gameObject.SetActive(isThis && isDone);

            // Formats as h:mm:ss, m:ss or s; e.g. 1h 2m 5s gives 1:02:05, 2m 5s gives 2:05 and 5s
            // gives 5.
            craftTimeText.text = (h > 0 ? h + ":" : string.Empty) + ((h > 0 || m > 0) ? m.ToString(h > 0 ? "00" : "0") + ":" : string.Empty) + s.ToString(h > 0 || m > 0 ? "00" : "0");

            // The video offer shows only while remaining seconds lie strictly between
            // minTimeToVideo and maxTimeToVideo and a rewarded craft ad is loaded.
            videoButton.SetActive(isThis && !isDone && t > minTimeToVideo && t < maxTimeToVideo && AdsManager.adLoaded(AdType.RewardedCraft));

            payButton.SetActive(isThis && !isDone);
            // Price is remaining minutes times creditsPerMinute, rounded up and capped at the
            // item's value; e.g. 90 s at 30 per minute gives 45, and a value of 40 caps it at 40.
            value = Mathf.Min(i == null ? 0 : i.value, Mathf.CeilToInt(((float)t / 60) * creditsPerMinute));
            moneyView.Build(MoneyType.Credit, value);
        }

        // Any required item raising isDone clears every flag, hides the recipe and restarts the
        // item animation from Start.
        bool changed = false;
        foreach (CraftRequireItem r in reqItems)
        {
            if (r.isDone)
            {
                changed = true;
            }
        }

        if (changed)
        {
            foreach (CraftRequireItem r in reqItems)
            {
                r.isDone = false;
            }

            hideReqs();

            itemAnim.Play("Start");
        }
    }

    public void video()
    {
        MsgManager.show(TextLang.get("ask_craft_video"), MsgMode.Ask, null, (yes) =>
        {
            if (yes)
            {
                // The ad is checked again after the answer, as the earlier check only set the
                // button's visibility.
                if (!AdsManager.adLoaded(AdType.RewardedCraft))
                {
                    MsgManager.showError(TextLang.get("video_wait"));
                    return;
                }

                AdsManager.Show(AdType.RewardedCraft, (reward) =>
                {
                    if (reward)
                    {
                        Analytics.LogEvent("Craft", "Watch_Video", 1);

                        take();
                    }
                });
            }
        }
        );
    }

    public void pay()
    {
        // value comes from the last redraw, so the charged price can lag the remaining time by up
        // to a second.
        if (moneyView.buy(MoneyType.Credit, value))
        {
            take();
        }
    }

    public void build(CraftTable table, string itemName)
    {
        this.table = table;
        this.itemName = itemName;

        ItemValues i = ItemsAttrs.instance.get(itemName);

        nameText.text = TextLang.get(i.showName);
        itemImage.sprite = i.getSprite();

        // DestroyImmediate makes childCount drop each pass; with deferred Destroy the loop would
        // not end.
        while (view.childCount > 0)
        {
            DestroyImmediate(view.GetChild(0).gameObject);
        }

        reqItems = new List<CraftRequireItem>();
        mores = new List<GameObject>();

        for (int k = 0; k < i.craftRecipe.Length; k++)
        {
            CraftRequireItem c = Instantiate(itemBase, view).GetComponent<CraftRequireItem>();
            c.gameObject.SetActive(true);
            c.build(i.craftRecipe[k], itemImage.transform);

            // Separators go only between entries, so n entries get n-1 separators.
            if (k < i.craftRecipe.Length - 1)
            {
                GameObject more = Instantiate(moreBase, view);
                mores.Add(more);
                more.SetActive(true);
            }

            reqItems.Add(c);
        }

        itemAnim.StopPlayback();
        if (table.isCrafting(itemName))
        {
            itemAnim.Play("Loop");
            hideReqs();
        }
        else
        {
            itemAnim.Play("Idle");
            showReqs();
        }
        last_s = -1;
    }

    private void hideReqs()
    {
        foreach (CraftRequireItem c in reqItems)
        {
            c.gameObject.SetActive(false);
        }

        foreach (GameObject m in mores)
        {
            m.SetActive(false);
        }
    }

    private void showReqs()
    {
        foreach (CraftRequireItem c in reqItems)
        {
            c.gameObject.SetActive(true);
        }

        foreach (GameObject m in mores)
        {
            m.SetActive(true);
        }
    }

    public void craft()
    {
        if (table.isCrafting())
        {
            MsgManager.showError(TextLang.get("is_crafting"));
        }
        else
        {
            ItemValues i = ItemsAttrs.instance.get(itemName);

            // The item's startCraft decides whether crafting may begin; only on success are the
            // recipe entries and the table started.
            if (i.startCraft())
            {
                foreach (CraftRequireItem c in reqItems)
                {
                    c.startCraft();
                }

                table.startCraft(itemName);
            }
            else
            {
                MsgManager.showError(TextLang.get("need_materials"));
            }
        }
    }

    /// <summary>
    /// Recipe entries end before the table does, then the view returns to idle with the recipe
    /// shown.
    /// </summary>
    public void take()
    {
        foreach (CraftRequireItem c in reqItems)
        {
            c.endCraft();
        }

        table.endCraft();

        itemAnim.StopPlayback();
        itemAnim.Play("Idle");
        showReqs();
    }
}
