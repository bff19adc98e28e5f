/*
 * Lays out a GridLayoutGroup with fixed padding and stretched column spacing on enable, then each
 * frame sets the view's height to fit the rows of children.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoGridLayout : MonoBehaviour
{
    public int space = 20;
    public int verticalSpace = 20;

    public RectTransform view;

    private RectTransform r;
    private GridLayoutGroup g;

    private int n;

    private void OnEnable()
    {
        r = GetComponent<RectTransform>();
        g = GetComponent<GridLayoutGroup>();

        g.padding.left = space;
        g.padding.right = space;
        g.padding.top = verticalSpace;
        g.padding.bottom = verticalSpace;

        float w = r.rect.width - space * 2;

        n = (int)(w / g.cellSize.x);

        // Leftover width is spread between columns; e.g. width 500, space 20 and cell 100 give w
        // 460, n 4 and spacing 20. The max keeps one column from dividing by zero.
        g.spacing = new Vector2((w - n * g.cellSize.x) / Mathf.Max(n - 1, 1), g.spacing.y);
    }

    void Update()
    {
        int s = Mathf.CeilToInt((float)r.childCount / n);

        view.sizeDelta = new Vector2(view.sizeDelta.x, s * g.cellSize.y + s * g.spacing.y + g.padding.top + g.padding.bottom);
    }
}
