/*
 * Manages the subships kept at a port. place spawns an item's prefab near the port, add and remove
 * also adjust that item through add(±1, false), and the list is saved to and restored from
 * SecurePrefs by name. Awake builds the port's visual prefab and reserves a band of sorting orders
 * for subships. Update re-sorts the subships every frame by height, and getMin and getMax give the
 * isometric box spanned by the limit objects.
 */
using System.Collections.Generic;
using UnityEngine;

public class SubShipport : SaveLoad
{
    public string preName;
    public string layerName;
    public int layerOffset;

    /// <summary>
    /// This is the most recently placed subship and the only one get returns.
    /// </summary>
    private SubShip dragon;
    private bool loaded;

    [Space]
    public GameObject[] limits;

    private List<SubShip> dragons = new List<SubShip>();
    private List<SubShip> ds = new List<SubShip>();

    public SubShip get()
    {
        return dragon;
    }

    // Use this for initialization
    private void Awake()
    {
        GameObject o = GameObject.Instantiate(Resources.Load<GameObject>("Generic/SubShipport"), transform.parent);
        o.transform.position = transform.position;
        o.transform.rotation = transform.rotation;

        // Child sprites get consecutive orders starting at layerOffset. The SubShipportOrigin
        // child points layerOffset at the next order and skips 50 slots for subships. For example,
        // layerOffset 10 with children sprite, sprite, origin, sprite gives orders 10, 11 and 62,
        // and layerOffset becomes 12.
        int offsetL = layerOffset;
        int count = o.transform.childCount;

        for(int i = 0 ; i < count ; ++i)
        {
            Transform ch = o.transform.GetChild(i);
            SpriteRenderer s = ch.GetComponent<SpriteRenderer>();
            if (s != null)
            {
                s.sortingLayerName = layerName;
                s.sortingOrder = offsetL++;
            }

            SubShipportOrigin o2 = ch.GetComponent<SubShipportOrigin>();
            if (o2 != null)
            {
                layerOffset = offsetL;
                offsetL += 50;
            }
        }
    }

    public void add(string name)
    {
        if (string.IsNullOrEmpty(name))
            return;

        ItemValues v = ItemsAttrs.instance.get(name);
        v.add(-1, false);

        place(name);
    }

    public void place(string name)
    {
        if (string.IsNullOrEmpty(name))
            return;

        ItemValues v = ItemsAttrs.instance.get(name);
        dragon = GameObject.Instantiate(v.o).GetComponent<SubShip>();
        // Random.Range with int bounds excludes the maximum, so each axis gets -1, 0 or 1 unit of
        // scatter.
        dragon.transform.position = this.transform.position + UnityEngine.Random.Range(-1,2) * Vector3.right + UnityEngine.Random.Range(-1, 2) * Vector3.up; ;
        dragon.transform.rotation = this.transform.rotation;
        dragon.transform.SetParent(this.transform.parent , true);
        dragon.set(this , layerName , layerOffset + 1);
        dragons.Add(dragon);
    }

    public void remove(string name)
    {
        for(int i = 0 ; i < dragons.Count; ++i)
        {
            SubShip d = dragons[i];
            // Only the first subship with this name is removed; its item gets add(1, false), which
            // mirrors the add(-1, false) made in add.
            if (d.name.Equals(name))
            {
                ItemsAttrs.instance.get(d.name).add(1, false);
                dragons.Remove(d);
                GameObject.DestroyImmediate(d.gameObject);
                break;
            }
        }
    }

    public bool hasSubShip(string name)
    {
        for (int i = 0; i < dragons.Count; ++i)
        {
            SubShip d = dragons[i];
            if (d.name.Equals(name))
            {
                return true;
            }
        }

        return false;
    }

    public bool anySubShip()
    {
        return dragons.Count > 0;
    }

    public bool canAdd()
    {
        return dragons.Count <= 5;
    }

    public Vector2 getMin()
    {
        // With an empty limits array the result stays at positive infinity, and getMax likewise at
        // negative infinity.
        float minX = float.PositiveInfinity;
        float minY = float.PositiveInfinity;

        foreach(GameObject g in limits)
        {
            Vector2 p = TileSize.getIsoPos(g.transform.position);
            minX = Mathf.Min(minX, p.x);
            minY = Mathf.Min(minY, p.y);
        }

        return new Vector2(minX, minY);
    }

    public Vector2 getMax()
    {
        float maxX = float.NegativeInfinity;
        float maxY = float.NegativeInfinity;

        foreach (GameObject g in limits)
        {
            Vector2 p = TileSize.getIsoPos(g.transform.position);
            maxX = Mathf.Max(maxX, p.x);
            maxY = Mathf.Max(maxY, p.y);
        }

        return new Vector2(maxX, maxY);
    }

    public override void save()
    {
        // Skipped until load has run, so an early save cannot overwrite the stored names with an
        // empty list.
        if (!loaded)
            return;

        SecurePrefs.instance.set("ssp" + preName + ".n=", dragons.Count);

        for (int i = 0; i < dragons.Count; ++i)
        { 
            SecurePrefs.instance.set("ssp" + preName + i + ".i=", dragons[i].name);
        }
    }

    /// <summary>
    /// Restoring uses place rather than add, so item counts are not touched; place skips empty
    /// stored names.
    /// </summary>
    public override void load()
    {
        loaded = true;

        int l = SecurePrefs.instance.getInt("ssp" + preName + ".n=", 0);
        for (int i = 0; i < l; ++i)
        { 
            place(SecurePrefs.instance.getString("ssp" + preName + i + ".i=", string.Empty));
        }
    }

    public override void saveRaw(DataHash data)
    {
    }

    public override void Update()
    {
        base.Update();
        ds.Clear();
        ds.AddRange(dragons);
        int i = 0;
        // Selection sort by world y: the highest y gets order 0, so lower ships draw on top. y
        // values 2, 5 and 3 get orders 2, 0 and 1.
        while (ds.Count > 0)
        {
            float maxY = float.NegativeInfinity;
            int iMaxY = 0;

            for(int j = 0 ; j < ds.Count ; ++j)
            {
                var d = ds[j];
                if(d.transform.position.y > maxY)
                {
                    maxY = d.transform.position.y;
                    iMaxY = j;
                }
            }

            ds[iMaxY].setOrder(i++);

            ds.RemoveAt(iMaxY);
        }
    }
}
