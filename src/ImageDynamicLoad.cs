/*
 * Lazily replaces placeholder sprites on a UI Image. A tiny sprite is read as a placeholder whose
 * name gives a resource under Dynamic. Once the image is inside its scroll viewport, or at once
 * when there is none, Update requests it from ImageRequestManager, shows a shared loading sprite
 * and swaps in the result when done. Larger sprites count as already loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;

public class ImageDynamicLoad : MonoBehaviour
{
    public bool fixedPos;
    private string src;
    private ImageRequest loading;
    private RectTransform r;
    private Sprite lastSprite;
    public static Sprite loadingSprite;
    private static float lastFreeTime;
    private static float freeDelay = 10;

    void OnEnable()
    {
        if(loadingSprite == null)
        {
            loadingSprite = Resources.Load<Sprite>("loading");
        }
        r = null;
        Image image = GetComponent<Image>();
        ScrollRect sr = GetComponentInParent<ScrollRect>();
        if(sr != null)
        {
            r = sr.viewport;
        }
        if(lastSprite != image.sprite)
        {
            reload();
            lastSprite = image.sprite;
        }
    }

    public void reload()
    {
        Image image = GetComponent<Image>();
        loading = null;
        if(image.sprite != null)
        {
            // A 1x1 sprite gives 2 and counts as a placeholder; anything bigger is kept as it is.
            if (Vector2.SqrMagnitude(image.sprite.rect.size) > 2)
            {
                loading = new ImageRequest() { isDone = true, sprite = image.sprite };
            }
            else
            {
                src = "Dynamic/" + image.sprite.name;
            }
        }
    }

    public bool loaded()
    {
        return loading != null && loading.isDone;
    }
	
    void Update()
    {
        Image image = GetComponent<Image>();
        if(lastSprite != image.sprite)
        {
            reload();
            lastSprite = image.sprite;
        }
        RectTransform rt = GetComponent<RectTransform>();
        Rect max = new Rect();
        if(r != null)
        {
            max = r.rect;
            // These steps widen the viewport by half the image size on each side around the same
            // center; a viewport spanning 0 to 300 and a 100-wide image give -50 to 350.
            max.width += rt.rect.width;
            max.height += rt.rect.height;
            max.center -= rt.rect.size * 0.5f;
        }
        if(r == null || max.Contains(r.InverseTransformPoint(rt.position)))
        {
            if(loading == null)
            {
                loading = ImageRequestManager.instance.Load(src);
                image.sprite = loadingSprite;
                // Recording the swap stops the next frame from treating it as a new sprite and
                // reloading.
                lastSprite = image.sprite;
            }
        }
        if(loading != null && loading.isDone && loading.sprite != null)
        {
            image.sprite = loading.sprite;
            lastSprite = image.sprite;
        }
    }
}

public class ImageRequest
{
    public string src;
    public bool isDone;
    public Sprite sprite;
}
