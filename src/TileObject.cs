/*
 * A placeable map object with several rotation variants, each holding its sprites and an occupancy
 * grid of lines by cols. Only the current variant is shown, while color, alpha, material, mask and
 * draw order go to every variant, so switching keeps the look. When UIactive is non-empty, it also
 * owns screen-space UI objects created through the Manager. These are realigned each frame and
 * follow the object's enable, disable and destroy.
 */
using System.Collections.Generic;
using UnityEngine;
public class TileObject : MonoBehaviour
{
    public string id;

    public Vector3 originPos;

    [Space]
    public bool[] UIactive;
    public Transform[] UIPoints;

    public int lines;
    public int cols;

    public int height = 1;

    [Space]
    public int priority;

    public bool canSelect = true;
    public bool canMove = true;
    public bool centerOrigin;

    public bool canChangeColor = true;
    public bool canSave = true;

    public int groundType;
    public int layer;

    [Space]
    public ObjectRotation[] rotations = new ObjectRotation[4];

    public Material material;
    /// <summary>
    /// baseColor is the tint applied when canChangeColor is set; color is an over color passed to
    /// the material, clear by default.
    /// </summary>
    private Color baseColor = Color.white;
    private Color color = Color.clear;
    public TileObject original;

    public bool disable;

    [System.NonSerialized]
    public MapLayer map;

    [System.NonSerialized]
    public int rotation;

    [System.NonSerialized]
    public int i, j;

    [System.NonSerialized]
    public TileObjectUI[] UIObjects;

    private float border;

    private Manager manager;
    private bool isUI;

    public void hide()
    {
        for (int i = 0; i < rotations.Length; i++)
        {
            rotations[i].o.hide();
        }
    }

    public void show()
    {
        rotations[rotation].o.show();
    }

    void Start()
    {
        // map must be set before Start, as it reads map.tileMap.mask.
        setMask(map.tileMap.mask);

        isUI = UIactive.Length > 0;

        // Update runs once here so the UI exists and is placed before the object may disable
        // itself.
        Update();

        if (disable)
        {
            gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if (!isUI)
        {
            return;
        }

        // UI is created only when the Manager differs from the last one and no UI exists; after
        // destroyUI a replaced Manager creates it again.
        if (Manager.get() != manager && UIObjects == null)
        {
            manager = Manager.get();
            manager.createUIObject(this);
        }
        updateUI();
    }

    public void updateUI()
    {
        if (UIObjects != null)
        {
            for (int i = 0; i < UIObjects.Length; i++)
            {
                if (UIObjects[i] != null && UIObjects[i].alignObject)
                {
                    // A UI object with its own point follows that point. Otherwise it sits at the
                    // right edge, vertically centered, of the union of the shown variant's
                    // renderer bounds.
                    if (i < UIPoints.Length && UIPoints[i] != null)
                    {
                        UIObjects[i].transform.position = Camera.main.WorldToScreenPoint(UIPoints[i].transform.position);
                    }
                    else
                    {
                        List<Renderer> all = rotations[rotation].o.getSprites();

                        // Negative infinite size gives the empty box min +inf and max -inf, so the
                        // first Encapsulate yields exactly that renderer's bounds and the origin
                        // is not pulled in.
                        Bounds b = new Bounds(Vector3.zero, Vector3.one * float.NegativeInfinity);
                        foreach (Renderer sr in all)
                        {
                            b.Encapsulate(sr.bounds);
                        }

                        UIObjects[i].transform.position = Camera.main.WorldToScreenPoint(b.center + b.extents.x * Vector3.right);
                    }
                }
            }
        }
    }

    public void showUI(Manager manager)
    {
        manager.createUIObject(this);
        updateUI();
    }

    public void hideUI(Manager manager)
    {
        if (UIObjects != null)
        {
            for (int i = 0; i < UIObjects.Length; i++)
            {
                // Only UI objects flagged onlySelected are removed; the rest stay.
                if (UIObjects[i] != null && UIObjects[i].onlySelected)
                {
                    Destroy(UIObjects[i].gameObject);
                }
            }
        }
    }

    public bool getSpace(int i, int j)
    {
        // The grid is row-major with cols per row; e.g. cols 3, i 1 and j 2 give index 5. Indexes
        // outside the array read as false.
        int pos = i * cols + j;

        if (pos < 0 || pos >= rotations[rotation].space.Length)
        {
            return false;
        }

        return rotations[rotation].space[pos];
    }

    public bool getSpace(int i, int j, int r)
    {
        // Same lookup against rotation r, so a placement can be tested before rotating.
        int pos = i * cols + j;

        if (pos < 0 || pos >= rotations[r].space.Length)
        {
            return false;
        }

        return rotations[r].space[pos];
    }

    public void updateSprite()
    {
        for (int i = 0; i < rotations.Length; i++)
        {
            rotations[i].o.hide();
        }

        rotations[rotation].o.show();
    }

    public void rotate()
    {
        // Wraps back to 0 after the last variant.
        rotation = (rotation + 1) % rotations.Length;

        updateSprite();
    }

    public bool canRotate()
    {
        return rotations.Length > 1;
    }

    public void setDrawOrder(int baseLayer, int layerOffset, int layer = 0)
    {
        // Every variant gets the order, not only the shown one, so rotating needs no re-sort.
        for (int i = 0; i < rotations.Length; i++)
        {
            rotations[i].o.setLayer(baseLayer, layerOffset, layer);
        }
    }

    public bool pointInside(Vector2 p)
    {
        return rotations[rotation].o.pointInside(p);
    }

    public void setAlpha(float a)
    {
        for (int i = 0; i < rotations.Length; i++)
        {
            rotations[i].o.setAlpha(a);
        }
    }

    public void setColor(Color c)
    {
        color = c;
        updateColor();
    }

    public void setBorder(float b)
    {
        border = b;
        updateColor();
    }

    public Color getBaseColor()
    {
        return baseColor;
    }

    public void setBaseColor(Color c)
    {
        baseColor = c;
        updateColor();
    }

    public void updateMaterial()
    {
        for (int i = 0; i < rotations.Length; i++)
        {
            rotations[i].o.setMaterial(material);
        }
    }

    public void setMask(bool mask)
    {
        for (int i = 0; i < rotations.Length; i++)
        {
            rotations[i].o.setMask(mask);
        }
    }

    private void updateColor()
    {
        for (int i = 0; i < rotations.Length; i++)
        {
            // With canChangeColor off the base tint is left alone, but over color and border still
            // apply.
            if (canChangeColor)
            {
                rotations[i].o.setColor(baseColor);
            }
            rotations[i].o.setOverColor(color);
            rotations[i].o.setBorder(border);
        }
    }

    public Vector3 tileToWorld(int i, int j)
    {
        // The map point is offset by originPos, the same local origin that getOriginPos moves to
        // world space.
        return (Vector3)(map.tileMap.tileToPoint(i, j)) - originPos;
    }

    public Vector3 getOriginPos()
    {
        return transform.TransformPoint(originPos);
    }

    public bool loaded()
    {
        // Hidden variants pass, as their loaded() accepts an inactive object.
        for (int i = 0; i < rotations.Length; i++)
        {
            if (!rotations[i].o.loaded())
            {
                return false;
            }
        }

        return true;
    }

    void OnDestroy()
    {
        destroyUI();
    }

    public void destroyUI()
    {
        if (UIObjects != null)
        {
            for (int i = 0; i < UIObjects.Length; i++)
            {
                if (UIObjects[i] != null)
                {
                    Destroy(UIObjects[i].gameObject);
                }
            }
        }

        // Clearing the array lets Update create UI again for a new Manager.
        UIObjects = null;
    }

    private void OnDisable()
    {
        // Disable and enable only toggle the UI objects, which are kept.
        if (UIObjects != null)
        {
            for (int i = 0; i < UIObjects.Length; i++)
            {
                if (UIObjects[i] != null)
                {
                    UIObjects[i].gameObject.SetActive(false);
                }
            }
        }
    }

    private void OnEnable()
    {
        if (UIObjects != null)
        {
            for (int i = 0; i < UIObjects.Length; i++)
            {
                if (UIObjects[i] != null)
                {
                    UIObjects[i].gameObject.SetActive(true);
                }
            }
        }
    }
}
