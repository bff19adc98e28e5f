/*
 * Resets the ScrollRect to position zero on each enable, and each frame pins an axis to zero while
 * that axis's scrollbar object is inactive.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoScroll : MonoBehaviour
{
    private ScrollRect s;

    private void Awake()
    {
        s = GetComponent<ScrollRect>();
    }

    private void OnEnable()
    {
        s.horizontalNormalizedPosition = 0;
        s.verticalNormalizedPosition = 0;
    }

    void Update()
    {
        if (s.horizontalScrollbar != null && !s.horizontalScrollbar.gameObject.activeSelf)
        {
            s.horizontalNormalizedPosition = 0;
        }

        if (s.verticalScrollbar != null && !s.verticalScrollbar.gameObject.activeSelf)
        {
            s.verticalNormalizedPosition = 0;
        }
    }
}
