/*
 * One required material shown during crafting: build sets the icon, count badge and fly target,
 * startCraft begins a timed move of the view toward that target while callers poll isDone, and
 * endCraft snaps the view back.
 */
using UnityEngine;
using UnityEngine.UI;

public class CraftRequireItem : MonoBehaviour
{
    public Image image;
    public GameObject quantView;
    public Text quantText;
    public GameObject view;
    public float animDuration = 4;
    [System.NonSerialized]
    public bool isDone;
    private bool anim;
    private float t;
    private Vector3 p0;
    private Transform target;

    public void build(CraftRequire req, Transform target)
    {
        this.target = target;
        ItemValues v = ItemsAttrs.instance.get(req.material);
        quantView.SetActive(req.count > 1);
        quantText.text = req.count.ToString();
        image.sprite = v.getSprite();
        view.transform.localPosition = Vector3.zero;
        anim = false;
    }

    public void startCraft()
    {
        anim = true;
        t = 0f;
        p0 = view.transform.position;
        quantView.SetActive(false);
        isDone = false;
    }

    public void endCraft()
    {
        view.transform.localPosition = Vector3.zero;
    }

    void Update()
    {
        if(anim)
        {
            // Unscaled time keeps the move going while the game's time scale is slowed or stopped.
            t += Time.unscaledDeltaTime;
            float k = t / animDuration;
            // With animDuration 4, after 2 seconds k is 0.5 and SmoothStep gives 0.5, so the view
            // is halfway; the target is read again each frame.
            view.transform.position = Vector3.Lerp(p0, target.transform.position, Mathf.SmoothStep(0, 1, k));
            if(k > 1)
            {
                anim = false;
                isDone = true;
            }
        }
    }
}
