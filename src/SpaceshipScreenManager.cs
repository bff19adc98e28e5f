/*
 * Turns pointer input on this surface into camera drags, scroll input passed to the camera, and
 * clicks on 2D world objects in clickLayer. When editMenu is set, enabling it switches the scene
 * into edit mode.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class SpaceshipScreenManager : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler {
    public bool editMenu;
    public LayerMask clickLayer;
    static public bool isEdit;
    private bool isDrag;
    public void Start() {}
    public void Update() {       
  
    }
    public void OnBeginDrag(PointerEventData data) {
        MainCamera.drag(data.delta);
        isDrag = true;
    }
    public void OnDrag(PointerEventData data) {

        MainCamera.drag(data.delta);
    }
    
    public void OnScroll(PointerEventData eventData) {
        MainCamera.scroll(eventData.scrollDelta);
    }
    public void OnEndDrag(PointerEventData data) {
        isDrag = false;

    }
    public void OnPointerDown(PointerEventData data) { }
    public void OnPointerUp(PointerEventData data) { }
    public void OnPointerClick(PointerEventData data) {
        // Two-finger touches are ignored. isDrag stays true from OnBeginDrag until OnEndDrag, so a
        // click during a drag is dropped.
        if (Input.touchCount == 2) { return; }
        if (isDrag || MultiplayerSocial.instance.isView()) { return; }
        Vector2 p = Camera.main.ScreenToWorldPoint(data.position);       
        Collider2D c = Physics2D.OverlapPoint(p, clickLayer.value);

        if (c != null) {
            // The message goes to the hit collider's object and its parents, and
            // DontRequireReceiver avoids an error when none of them defines OnClick.
            c.SendMessageUpwards("OnClick", SendMessageOptions.DontRequireReceiver);
            return;
        }
    }
    public void OnEnable() {
        isEdit = editMenu;
        if (editMenu) {
            MainCamera.resetSize();
            Sun.setMode(1);
            Spaceships.instance.toEditMenu();
        }
     }
}
