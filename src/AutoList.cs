/*
 * Each frame places active children left to right, with a gap of space before, between and after
 * them, then sets its own width to the total run.
 */
using UnityEngine;

public class AutoList : MonoBehaviour
{
    public float space = 0;

    private void Awake()
    {
    }

    void Update()
    {
        float posX = space;
        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject go = transform.GetChild(i).gameObject;
            if (go.activeSelf)
            {
                RectTransform r = go.GetComponent<RectTransform>();

                r.localPosition = new Vector3(posX, r.localPosition.y, r.localPosition.z);

                // Scaled width is used so scaled children still keep exact gaps; inactive children
                // take no room.
                posX += r.rect.width * r.localScale.x + space;
            }
        }

        RectTransform p = GetComponent<RectTransform>();
        p.sizeDelta = new Vector2(posX, p.sizeDelta.y);
    }
}
