/*
 * Shows a fraction as a horizontal bar by scaling the mask along x, or the fill when no mask is
 * set. The fill is registered with the mask only while this component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class BarView : MonoBehaviour
{
    public RectMask2D mask;
    public Image fill;

    private Vector3[] bounds;

    /// <summary>
    /// The factor is clamped to 0..1 and NaN shows an empty bar; e.g. 1.4 gives a full bar and -0.2
    /// an empty one.
    /// </summary>
    public void Build(float factor)
    {
        if (mask != null)
        {
            if (!float.IsNaN(factor))
            {
                mask.rectTransform.localScale = new Vector3(Mathf.Clamp01(factor), 1, 1);
            }
            else
            {
                mask.rectTransform.localScale = new Vector3(0, 1, 1);
            }
        }
        else
        {
            if (!float.IsNaN(factor))
            {
                fill.rectTransform.localScale = new Vector3(Mathf.Clamp01(factor), 1, 1);
            }
            else
            {
                fill.rectTransform.localScale = new Vector3(0, 1, 1);
            }
        }
    }

    private void OnEnable()
    {
        if (mask != null)
        {
            mask.AddClippable(fill);
        }
    }

    private void OnDisable()
    {
        if (mask != null)
        {
            mask.RemoveClippable(fill);
        }
    }
}
