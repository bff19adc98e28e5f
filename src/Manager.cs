/*
 * Turns pointer input over the editable map into edits: a drag either moves a movable tile object
 * snapped to the tile grid or pans the camera, and a click either reaches a collider on
 * clickLayer, selects an object or sends it an action. One object at a time is selected, shown
 * with a border and its UI widgets, and the rotate, remove, recolor and place methods act on or
 * create that selection. The static m points at the enabled instance for get(). Update clears the
 * selection and refits the camera whenever the editable layers report a change. Edit input is
 * ignored while the tutorial trigger DisableObjectEdit is set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Manager : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
{
    public ManagerValues values;
    public GameObject rotateButton;
    public GameObject colorsButton;
    public GameObject colorsMenu;
    public LayerMask clickLayer;
    public float border;
    public Vector2 offset = Vector2.zero;
    public TileObjectUI[] UIObjects;
    public RectTransform UIArea;

    /// <summary>
    /// Object moved by the current drag; null when the drag pans the camera instead.
    /// </summary>
    private TileObject drag = null;
    /// <summary>
    /// World offset from the object's origin to the grab point, so the object keeps its position
    /// relative to the pointer instead of jumping to put its origin there.
    /// </summary>
    private Vector2 dragOffset;
    private TileObject select = null;
    private Vector3 lastMousePos;
    /// <summary>
    /// True for the whole drag, so the click event that ends a drag does not also select.
    /// </summary>
    private bool isDrag = false;

    private static Manager m;

    public void OnBeginDrag(PointerEventData data)
    {
        if (TutorialManager.instance.hasTrigger("DisableObjectEdit")) return;

        Vector2 pos = Camera.main.ScreenToWorldPoint(data.position);
        TileObject newDrag = null;
        // Uses the first active layer, in EditableLayers order, whose object under the pointer can
        // move.
        foreach (EditableLayer e in EditableLayers.get())
        {
            MapLayer l = (e == null) ? null : e.GetComponent<MapLayer>();
            if (l != null && l.gameObject.activeInHierarchy)
                if (l.getObject(pos) != null) if (l.getObject(pos).canMove)
                    {
                        newDrag = l.getObject(pos);
                        break;
                    }
        }

        // Only a left-button drag outside view mode picks up an object; every other drag pans the
        // camera.
        if (newDrag != null && !MultiplayerSocial.instance.isView() && data.button == PointerEventData.InputButton.Left)
        {
            setSelect(newDrag);
            drag = newDrag;
            dragOffset = pos - (Vector2)drag.getOriginPos();

            // Other objects on the same map are faded while dragging and set back to alpha 1 in
            // OnEndDrag.
            foreach (TileObject o in drag.map.getObjects())
                if (o != drag)
                    o.setAlpha(values.othersObjectsAlpha);

            drag.SendMessage("OnStartMove", SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            //drag camera
            MainCamera.drag(data.delta);
        }

        isDrag = true;
    }

    public void OnDrag(PointerEventData data)
    {
        if (TutorialManager.instance.hasTrigger("DisableObjectEdit")) return;

        if (drag != null)
        {
            Vector2 pos = Camera.main.ScreenToWorldPoint(data.position);
            // Grab offset removed, then rounded to the nearest tile; moveObject runs on every drag
            // event.
            int px, py; drag.map.tileMap.pointToTileRound(pos - dragOffset, out px, out py);
            drag.map.moveObject(drag, px, py);
        }
        else
        {
            //drag camera
            MainCamera.drag(data.delta);
        }
    }

    public void OnEndDrag(PointerEventData data)
    {
        if (TutorialManager.instance.hasTrigger("DisableObjectEdit")) return;

        if (drag != null)
        {
            foreach (TileObject o in drag.map.getObjects())
                if (o != drag)
                    o.setAlpha(1);

            drag.SendMessage("OnEndMove", SendMessageOptions.DontRequireReceiver);
            drag = null;
        }
        isDrag = false;
    }

    public void OnPointerDown(PointerEventData data)
    {

    }

    public void OnPointerUp(PointerEventData data)
    {

    }

    public void OnPointerClick(PointerEventData data)
    {
        // Clicks are ignored while two touches are down.
        if (Input.touchCount == 2 || TutorialManager.instance.hasTrigger("DisableObjectEdit"))
        {
            return;
        }

        if (isDrag || MultiplayerSocial.instance.isView())
            return;

        Vector2 pos = Camera.main.ScreenToWorldPoint(data.position);

        if (data.button == PointerEventData.InputButton.Left)
        {
            // A left click on a collider in clickLayer is sent to that collider as OnClick and
            // leaves the selection unchanged.
            Collider2D c = Physics2D.OverlapPoint(pos, clickLayer.value);
            if (c != null)
            {
                c.SendMessageUpwards("OnClick", SendMessageOptions.DontRequireReceiver);
                return;
            }
        }

        TileObject sel = null;
        foreach (EditableLayer e in EditableLayers.get())
        {
            MapLayer l = (e == null) ? null : e.GetComponent<MapLayer>();
            if (l != null && l.gameObject.activeInHierarchy)
                if (l.getObject(pos) != null) if (l.getObject(pos).canSelect)
                    {
                        sel = l.getObject(pos);
                        break;
                    }
        }

        // A left click selects what is under the pointer, or clears the selection when nothing
        // selectable is there; other buttons send OnActionClick without changing the selection.
        if (data.button == PointerEventData.InputButton.Left)
        {
            setSelect(sel);
        }
        else if (sel != null)
        {
            sel.SendMessage("OnActionClick", SendMessageOptions.DontRequireReceiver);
        }
    }

    public void OnScroll(PointerEventData eventData)
    {
        MainCamera.scroll(eventData.scrollDelta);
    }

    void Update()
    {
        if (EditableLayers.isDirt())
        {
            setSelect(null);
            updateCamera();
        }
    }

    public void updateCamera()
    {
        TileMap m = EditableLayers.getMap();
        if (m != null)
        {
            // Bounds.Expand adds border to the full size, so each side grows by half; for example,
            // a 10 by 6 map with border 2 becomes 12 by 8, then shifts by offset.
            Bounds b = m.getBounds();
            b.Expand(border);
            b.center += (Vector3)offset;

            MainCamera.set(b);
        }
    }

    /// <summary>
    /// The old object loses its border, gets OnDeselect and hides its UI before the new one gets
    /// border 1.5, OnSelect and its UI; null only clears. The colors menu is closed in every case.
    /// </summary>
    public void setSelect(TileObject o)
    {
        if (select != null)
        {
            select.setBorder(0);
            select.SendMessage("OnDeselect", SendMessageOptions.DontRequireReceiver);
            select.hideUI(this);
        }

        select = o;

        if (select != null)
        {
            select.setBorder(1.5f);
            select.SendMessage("OnSelect", SendMessageOptions.DontRequireReceiver);
            select.showUI(this);
        }

        if (colorsMenu != null)
            colorsMenu.SetActive(false);
    }

    /// <summary>
    /// Makes one widget per entry of UIObjects whose UIactive flag is set on the object and that
    /// does not exist yet; onlySelected widgets are made only for the selected object. The object's
    /// array is sized to UIObjects on first use, and each widget is updated once right after o is
    /// set.
    /// </summary>
    public void createUIObject(TileObject o)
    {
        if (o.UIObjects == null)
            o.UIObjects = new TileObjectUI[UIObjects.Length];

        for (int i = 0; i < UIObjects.Length; i++)
        {
            TileObjectUI ui = UIObjects[i];

            if (i < o.UIactive.Length)
                if (o.UIactive[i])
                    if (o.UIObjects[i] == null)
                        if (!ui.onlySelected || (ui.onlySelected && select == o))
                        {
                            print("creating: " + ui.name + ", " + ui.onlySelected);
                            GameObject g = Instantiate(ui.gameObject);
                            g.transform.SetParent(UIArea.transform, false);
                            g.transform.localScale = Vector3.one;
                            g.transform.localRotation = Quaternion.identity;
                            g.SetActive(true);
                            g.GetComponent<TileObjectUI>().o = o;
                            g.GetComponent<TileObjectUI>().Update();
                            o.UIObjects[i] = g.GetComponent<TileObjectUI>();
                        }
        }
    }

    public TileObject getSelect()
    {
        return select;
    }

    public void rotateSelect()
    {
        if (select != null)
        {
            select.map.rotateObject(select);
            values.rotateSound.Play();
        }
    }

    public void removeSelect()
    {
        if (select != null)
        {
            // Returns one item of the object's id to ItemsAttrs before removing it from its map,
            // destroying it and clearing the selection.
            ItemsAttrs.instance.get(select.id).add(1, false, true);
            select.map.removeObject(select);
            Destroy(select.gameObject);
            setSelect(null);
        }
    }

    public void showColors()
    {
        colorsMenu.SetActive(!colorsMenu.activeSelf);
    }

    public void colorSelect(Color c)
    {
        if (select != null)
        {
            select.setBaseColor(c);
            colorsMenu.SetActive(false);
        }
    }

    public void colorSelect(int rgb)
    {
        // Unpacks 0xRRGGBB; for example, 0xFF8000 gives red 1, green 128/255, blue 0.
        colorSelect(new Color((((rgb >> 16) & 0xFF) / 255f), (((rgb >> 8) & 0xFF) / 255f), ((rgb & 0xFF) / 255f)));
    }

    public void colorSelect(string rgb)
    {
        // Reads three 3-character fields at offsets 0, 4 and 8, so "1.0,0.5,0.0" gives (1, 0.5,
        // 0); values go to Color as is, not divided by 255.
        colorSelect(new Color(float.Parse(rgb.Substring(0, 3)), float.Parse(rgb.Substring(4, 3)), float.Parse(rgb.Substring(8, 3))));
    }

    /// <summary>
    /// pos is a screen position and l an index into EditableLayers.get(). A copy of o is created
    /// only when the tile is valid; then it is selected, the sound plays and the PlaceItem tutorial
    /// step is set. False means nothing was created.
    /// </summary>
    public bool place(TileObject o, Vector3 pos, int l)
    {
        int px, py;
        MapLayer ml = EditableLayers.get()[l].GetComponent<MapLayer>();
        ml.tileMap.pointToTileRound(Camera.main.ScreenToWorldPoint(pos), out px, out py);

        if (ml.validObject(o, px, py))
        {
            TileObject p = Instantiate(o.gameObject).GetComponent<TileObject>();
            ml.placeObject(p, px, py);
            p.setBorder(0);
            setSelect(p);

            if (values.placeSound != null)
                values.placeSound.Play();

            TutorialManager.instance.set("PlaceItem");

            return true;
        }

        return false;
    }

    /// <summary>
    /// Same tile lookup as place, only testing it.
    /// </summary>
    public bool validObject(TileObject o, Vector3 pos, int l)
    {
        int px, py;
        MapLayer ml = EditableLayers.get()[l].GetComponent<MapLayer>();
        ml.tileMap.pointToTileRound(Camera.main.ScreenToWorldPoint(pos), out px, out py);

        return ml.validObject(o, px, py);
    }

    public bool objectInside(TileObject o, Vector3 pos, int l)
    {
        int px, py;
        MapLayer ml = EditableLayers.get()[l].GetComponent<MapLayer>();
        ml.tileMap.pointToTileRound(Camera.main.ScreenToWorldPoint(pos), out px, out py);

        return ml.objectInside(o, px, py);
    }

    void OnEnable()
    {
        // get() returns this instance while enabled and null after OnDisable.
        m = this;
    }

    void OnDisable()
    {
        // Clearing the selection first removes its border and UI before the instance goes away.
        setSelect(null);
        m = null;
    }

    public static Manager get()
    {
        return m;
    }
}
