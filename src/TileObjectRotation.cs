/*
 * One rotation variant of a tile object, whose child renderers are gathered on the first
 * getSprites. With loadSprite on, each sprite's name is requested under Dynamic/ through
 * ImageRequestManager and the sprite is cleared. Update assigns the results as requests finish.
 * The other methods apply layer, alpha, color, material and mask to the sprite renderers,
 * honouring the TileObjectSprite lock flags.
 */
using System.Collections.Generic;
using UnityEngine;

public class TileObjectRotation : MonoBehaviour
{
    public SpriteRenderer[] colorSprites;

    /// <summary>
    /// Each layer step advances sorting order by this many slots; e.g. layerOffset 100 and layer 2
    /// put the first sprite at 106.
    /// </summary>
    private static int maxSprites = 3;

    private List<Renderer> renderers;
    private ImageRequest[] loadings;

    public bool loadSprite = true;

    /// <summary>
    /// Starts true, so a variant with nothing loading reports loaded.
    /// </summary>
    private bool isLoaded = true;

    private void Update()
    {
        // loadings is null before getSprites runs and after all requests finish.
        if (loadings == null)
        {
            return;
        }

        isLoaded = true;
        for (int i = 0; i < loadings.Length; i++)
        {
            // Null entries are renderers without a request and never block loading.
            if (loadings[i] != null)
            {
                // Finished results are reassigned every frame until all requests are done.
                if (loadings[i].isDone)
                {
                    ((SpriteRenderer)renderers[i]).sprite = loadings[i].sprite;
                }
                else
                {
                    isLoaded = false;
                }
            }
        }

        if (isLoaded)
        {
            // Dropping the array stops polling.
            loadings = null;
        }
    }

    public void hide()
    {
        gameObject.SetActive(false);
    }

    public void show()
    {
        gameObject.SetActive(true);
    }

    public List<Renderer> getSprites()
    {
        if (renderers == null)
        {
            renderers = new List<Renderer>();
            // Inactive children are included, so hidden parts are managed too.
            renderers.AddRange(GetComponentsInChildren<Renderer>(true));

            // One slot per renderer, so index i in both lists refers to the same renderer.
            loadings = new ImageRequest[renderers.Count];

            if (loadSprite)
            {
                for (int i = 0; i < renderers.Count; i++)
                {
                    if (renderers[i] is SpriteRenderer && ((SpriteRenderer)renderers[i]).sprite != null)
                    {
                        loadings[i] = ImageRequestManager.instance.Load("Dynamic/" + ((SpriteRenderer)renderers[i]).sprite.name);
                        ((SpriteRenderer)renderers[i]).sprite = null;
                    }
                }

                // Set false even when nothing was requested; the next Update finds no pending
                // entry and sets it true.
                isLoaded = false;
            }
        }

        return renderers;
    }

    public void setLayer(int baseLayer, int layerOffset, int layer)
    {
        List<Renderer> all = getSprites();
        int ord = 0;
        foreach (Renderer sr in all)
        {
            TileObjectSprite tos = sr.GetComponent<TileObjectSprite>();
            // Sprites with lockOrder keep their order and take no slot.
            if (tos == null || !tos.lockOrder)
            {
                sr.sortingLayerID = baseLayer;
                sr.sortingOrder = layerOffset + layer * maxSprites + ord++;
            }
        }
    }

    public bool pointInside(Vector2 p)
    {
        List<Renderer> all = getSprites();
        foreach (Renderer r in all)
        {
            if (r is SpriteRenderer)
            {
                SpriteRenderer sr = (SpriteRenderer)r;

                Sprite s = sr.sprite;

                // The point maps to a 0..1 position in the world bounds, flipped on an axis with
                // negative scale; e.g. bounds min (0,0) size (2,4) and p (1,1) give u 0.5, v 0.25.
                // Alpha above 0.1 there counts as a hit.
                Vector2 o = p - (Vector2)sr.bounds.min;

                float u = (sr.transform.lossyScale.x > 0) ? (o.x / sr.bounds.size.x) : (1 - o.x / sr.bounds.size.x);
                float v = (sr.transform.lossyScale.y > 0) ? (o.y / sr.bounds.size.y) : (1 - o.y / sr.bounds.size.y);

                if (u < 0 || u > 1 || v < 0 || v > 1)
                {
                    continue;
                }

                float w = u * s.texture.width;
                float h = v * s.texture.height;

                // GetPixel throws UnityException on unreadable textures; such sprites count as not
                // hit.
                try
                {
                    if (s.texture.GetPixel((int)w, (int)h).a > 0.1f)
                    {
                        return true;
                    }
                }
                catch (UnityException e) { /* Ignore exception */ };
            }
        }

        return false;
    }

    public void setAlpha(float a)
    {
        List<Renderer> all = getSprites();
        foreach (Renderer r in all)
        {
            if (r is SpriteRenderer)
            {
                Color c = ((SpriteRenderer)r).color;
                c.a = a;

                ((SpriteRenderer)r).color = c;
            }
        }
    }

    public void setColor(Color c)
    {
        // When colorSprites is filled only those are tinted; otherwise every sprite renderer is.
        if (colorSprites.Length > 0)
        {
            foreach (Renderer r in colorSprites)
            {
                if (r is SpriteRenderer)
                {
                    ((SpriteRenderer)r).color = c;
                }
            }
        }
        else
        {
            List<Renderer> all = getSprites();
            foreach (Renderer r in all)
            {
                if (r is SpriteRenderer)
                {
                    ((SpriteRenderer)r).color = c;
                }
            }
        }
    }

    public void setOverColor(Color c)
    {
        List<Renderer> all = getSprites();
        foreach (Renderer r in all)
        {
            if (r is SpriteRenderer)
            {
                TileObjectSprite sr = r.GetComponent<TileObjectSprite>();

                if (sr == null || !sr.lockMaterial)
                {
                    // Reading r.material gives this renderer its own material instance, so the
                    // value does not reach objects sharing the material.
                    r.material.SetColor("_OverColor", c);
                }
            }
        }
    }

    public void setBorder(float size)
    {
        List<Renderer> all = getSprites();
        foreach (Renderer r in all)
        {
            if (r is SpriteRenderer)
            {
                TileObjectSprite sr = r.GetComponent<TileObjectSprite>();

                if (sr == null || !sr.lockMaterial)
                {
                    r.material.SetFloat("_BorderSize", size);
                }
            }
        }
    }

    public void setMaterial(Material m)
    {
        // A null material leaves the current materials in place.
        if (m == null)
        {
            return;
        }

        List<Renderer> all = getSprites();
        foreach (Renderer r in all)
        {
            if (r is SpriteRenderer)
            {
                TileObjectSprite sr = r.GetComponent<TileObjectSprite>();

                if (sr == null || !sr.lockMaterial)
                {
                    r.material = m;
                }
            }
        }
    }

    public void setMask(bool mask)
    {
        List<Renderer> all = getSprites();
        foreach (Renderer r in all)
        {
            if (r is SpriteRenderer)
            {
                TileObjectSprite sr = r.GetComponent<TileObjectSprite>();

                // Unlocked sprites show only inside sprite masks when mask is true.
                if (sr == null || !sr.lockMask)
                {
                    ((SpriteRenderer)r).maskInteraction = mask ? SpriteMaskInteraction.VisibleInsideMask : SpriteMaskInteraction.None;
                }
            }
        }
    }

    public bool loaded()
    {
        // A hidden variant counts as loaded whatever its requests.
        return isLoaded || !gameObject.activeSelf;
    }
}
