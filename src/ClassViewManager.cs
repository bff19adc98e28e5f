/*
 * Shows the rank progress screen, filling its numbers and bar from the star count and the current
 * rank's maxStars, and switches between the progress view and the top-rank view.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClassViewManager : MonoBehaviour
{
    public static ClassViewManager instance;
    public GameObject screen;

    public Text minText;
    public Text maxText;
    public Text fillText;
    public Text emptyText;
    public RectTransform fillBar;

    public GameObject xpView;
    public GameObject maxRankView;

    public BarView barView;
    // Use this for initialization
    void Awake()
    {
        instance = this;
    }

    public void show()
    {
        screen.SetActive(true);

        Rank r = Stars.instance.getRank();
        minText.text = 0 + "";
        maxText.text = r.maxStars + "";
        fillText.text = Stars.instance.stars + "";
        emptyText.text = (r.maxStars - Stars.instance.stars) + "";


        Vector2 v = fillBar.parent.GetComponent<RectTransform>().rect.size;
        // getPercent is treated as a fraction of the parent's width. For example, 0.4 on a
        // 500-wide parent gives a 200-wide fill.
        fillBar.GetComponent<LayoutElement>().preferredWidth = Stars.instance.getPercent() * v.x;

        barView.Build(Stars.instance.getPercent());

        // The progress view shows below the last rank and the top-rank view shows at it; exactly
        // one of the two is active.
        xpView.SetActive(Stars.instance.rank < Stars.instance.ranks.Length - 1);
        maxRankView.SetActive(Stars.instance.rank >= Stars.instance.ranks.Length - 1);
    }
    public void hide()
    {
        screen.SetActive(false);
    }
}
