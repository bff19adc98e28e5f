/*
 * Controls a spaceship built from floors and an optional subship port. It switches between the
 * main-menu view, which swings the ship and frames the camera on its sprite bounds, and the edit
 * view, which stops the swing and hides HideInEdit objects. A bake request stored by bake waits in
 * Update until every floor and the port's latest subship report loaded. It is then handed to
 * BakeSpaceship.bake, and the swing is re-enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class Spaceship : MonoBehaviour
{
    public SpaceshipFloor[] floors;
    public float cameraSize;
    public int[] floorsLayout;

    public SubShipport dragonport;

    public bool hasUnderground;

    [System.NonSerialized]
    public BakeSpaceshipData bakeData;
    [System.NonSerialized]
    public bool isDirt;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if(bakeData != null && resLoaded())
        {
            BakeSpaceship.bake(this, bakeData);
            bakeData = null;
            enableSwing();
        }
    }

    private void enableSwing()
    {
        Floating f = GetComponent<Floating>();
        f.enabled = true;
    }

    private void disableSwing()
    {
        Floating f = GetComponent<Floating>();
        f.enabled = false;
        f.reset();
    }

    /// <summary>
    /// A null port or an empty port does not hold up loading; only the subship returned by get is
    /// checked.
    /// </summary>
    public bool resLoaded()
    {
        for (int i = 0; i < floors.Length; ++i)
        {
            if (!floors[i].loaded())
            {
                return false;
            }
        }

        if(dragonport != null && dragonport.get() != null && !dragonport.get().loaded())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Throws if f is outside the floors array; every other floor ends up inactive.
    /// </summary>
    public void setFloor(int f)
    {
        for(int i = 0 ; i < floors.Length ; i++)
        {
            floors[i].gameObject.SetActive(false);
        }

        floors[f].gameObject.SetActive(true);
    }

    public void toMainMenu()
    {
        disableSwing();
        for (int i = 0; i < floors.Length; ++i)
        {
            floors[i].gameObject.SetActive(!floors[i].underground);
            floors[i].showAll();
        }

        HideInEdit[] hs = GetComponentsInChildren<HideInEdit>(true);

        foreach (HideInEdit h in hs)
            h.gameObject.SetActive(true);

        MainCamera.setSize(cameraSize);

        updateBounds();
    }

    public void updateBounds()
    {
        Bounds b = getBounds();
        // Bounds.Expand adds 5 to each axis of the size, so the camera limits reach 2.5 units past
        // the sprites on each side.
        b.Expand(Vector3.one * 5);
        MainCamera.set(b);

        MainCamera.teleport(getBounds().center);
    }

    public void bake(BakeSpaceshipData bakeData)
    {
        disableSwing();
        this.bakeData = bakeData;
    }

    public void toEditMenu()
    {
        disableSwing();
        for (int i = 0; i < floors.Length; ++i)
            floors[i].showInEdit();

        HideInEdit[] hs = GetComponentsInChildren<HideInEdit>(true);

        foreach (HideInEdit h in hs)
            h.gameObject.SetActive(false);
    }

    public bool hasSubShipport()
    {
        return dragonport != null;
    }

    public bool anySubShip()
    {
        return dragonport != null && dragonport.anySubShip();
    }

    public Bounds getBounds()
    {
        // A negative infinite size makes the first Encapsulate take that renderer's bounds
        // exactly, so the origin is not pulled into the result. Only active sprite renderers are
        // found, and with none the inverted box is returned.
        Bounds b = new Bounds(Vector3.zero, Vector3.one * float.NegativeInfinity);

        SpriteRenderer[] rs = GetComponentsInChildren<SpriteRenderer>();

        foreach (SpriteRenderer r in rs)
            b.Encapsulate(r.bounds);

        return b;
    }

    public List<CraftTable> getCraftTables()
    {
        List<CraftTable> ts = new List<CraftTable>();

        for (int i = 0; i < floors.Length; ++i)
            floors[i].getCraftTables(ts);

        return ts;
    }
}
