/*
 * Controls the orthographic map camera. Static methods reach the single instance that Awake
 * stores. Drag input sets a per-step move, which FixedUpdate eases into a velocity, and Update
 * applies it. moveToPos instead steers toward a target, locks the menu and runs a callback on
 * arrival. After each change, limitCheck keeps the view inside the map bounds and shrinks the zoom
 * when the view is larger than the map. Pinch and scroll zoom are clamped between 0.75 and 1.75
 * times the base size.
 */
using UnityEngine;

public class MainCamera : MonoBehaviour {
    public float sensitivity;
    public float dragSmooth;
    public float moveSmooth;
    public float PCSize;
    public Renderer visibleArea;

    /// <summary>
    /// World bounds the view must stay within; near-zero bounds turn clamping off.
    /// </summary>
    private Bounds limits;
    private static MainCamera instance;
    private Vector2 speed;
    private float startSize;
    /// <summary>
    /// Base zoom used by the pinch and scroll limits; only setSize and resetSize assign it.
    /// </summary>
    private float size;
    private Vector2 moveTo;
    /// <summary>
    /// Set by moveToPos and cleared only by unlockMove, so bounds clamping and drag input stay off
    /// until a caller calls unlockMove.
    /// </summary>
    private bool lockMove;
    private bool moving;
    private Camera cam;
    private Vector2 move;
    private System.Action action;

    private void Awake() {
        instance = this;
        cam = GetComponent<Camera>();
        startSize = cam.orthographicSize;
    }

    private void Update() {
        // Velocity is scaled by the current zoom, so a drag moves the same screen distance whether
        // zoomed in or out.
        transform.position += (Vector3)speed * (cam.orthographicSize / 3) * Time.deltaTime;
        if (Input.touchCount != 2) {
            dualTouch = false;
        }

        // Keyboard axes are negated and scaled to match touch drag direction and strength.
        Vector2 k = new Vector2(-Input.GetAxisRaw("Horizontal"), -Input.GetAxisRaw("Vertical"));
        if (k.sqrMagnitude > 0) {
            drag(k * 10);
        }

        if (!lockMove) {
            limitCheck();
        }
    }

    private void limitCheck() {
        Camera cam = this.cam;
        Bounds lim = limits;

        if (lim.size.sqrMagnitude < 0.1f) {
            return;
        }

        // Visible world width and height at the depth of the bounds centre, taken from the
        // viewport's left-to-right and bottom-to-top span.
        float width = Mathf.Abs(cam.ViewportToWorldPoint(Vector3.forward * (lim.center.z - transform.position.z)).x -
            cam.ViewportToWorldPoint(Vector3.right + Vector3.forward * (lim.center.z - transform.position.z)).x);

        float height = Mathf.Abs(cam.ViewportToWorldPoint(Vector3.forward * (lim.center.z - transform.position.z)).y -
            cam.ViewportToWorldPoint(Vector3.up + Vector3.forward * (lim.center.z - transform.position.z)).y);

        float sizeMul = 1;

        // A view wider than the map is centred on it, and the zoom is reduced by the ratio.
        // Example: map width 20 and view width 25 give a factor of 0.8.
        if (width > lim.size.x) {
            transform.position = Vector3.right * lim.center.x + transform.position.y * Vector3.up + transform.position.z * Vector3.forward;
            sizeMul = Mathf.Min(sizeMul, lim.size.x / width);
        } else {
            // Otherwise the camera is pushed back so that neither view edge passes the map edge.
            if (transform.position.x - width * 0.5f < lim.min.x) {
                transform.position = Vector3.right * (lim.min.x + width * 0.5f) + transform.position.y * Vector3.up + transform.position.z * Vector3.forward;
            }

            if (transform.position.x + width * 0.5f > lim.max.x) {
                transform.position = Vector3.right * (lim.max.x - width * 0.5f) + transform.position.y * Vector3.up + transform.position.z * Vector3.forward;
            }
        }

        if (height > lim.size.y) {
            transform.position = Vector3.up * lim.center.y + transform.position.x * Vector3.right + transform.position.z * Vector3.forward;
            sizeMul = Mathf.Min(sizeMul, lim.size.y / height);
        } else {
            if (transform.position.y - height * 0.5f < lim.min.y) {
                transform.position = transform.position.x * Vector3.right + Vector3.up * (lim.min.y + height * 0.5f) + transform.position.z * Vector3.forward;
            }

            if (transform.position.y + height * 0.5f > lim.max.y) {
                transform.position = transform.position.x * Vector3.right + Vector3.up * (lim.max.y - height * 0.5f) + transform.position.z * Vector3.forward;
            }
        }

        // When both axes overflow, the smaller ratio is used, so the whole view fits.
        cam.orthographicSize *= sizeMul;
    }

    private void FixedUpdate() {
        if (!lockMove && !moving) {
            // Eases the velocity toward the opposite of the drag by 1/dragSmooth per step. move is
            // cleared afterwards, so drag must be called again each frame to keep panning.
            speed += (-move * sensitivity - speed) / dragSmooth;
            move = Vector2.zero;
        } else {
            // While locked or moving, the velocity points at the target and shrinks as the camera
            // nears it.
            speed = (moveTo - (Vector2)instance.transform.position) / moveSmooth;

            // The arrival threshold is 0.2 world units; the callback runs once and is then
            // cleared, and the menu is unlocked.
            if (moving && Vector2.Distance(moveTo, (Vector2)instance.transform.position) < 0.2) {
                if (action != null) {
                    action();
                    action = null;
                }

                MenuManager.instance.unlockActions();
                moving = false;
            }
        }
    }

    /// <summary>
    /// Does nothing if no camera has woken yet; zeroes the velocity so the camera does not drift
    /// past the new bounds.
    /// </summary>
    public static void set(Bounds l, bool teleport = true) {
        if (instance != null) {
            print(l);
            instance.limits = l;
            if (teleport) {
                instance.transform.position = new Vector3(l.center.x, l.center.y, instance.transform.position.z);
            }
            instance.speed = Vector2.zero;
            instance.limitCheck();
        }
    }

    public static void setSize(float s) {
        instance.size = s;
        instance.cam.orthographicSize = s;
        instance.limitCheck();
    }

    public static float getSize() {
        return instance.cam.orthographicSize;
    }

    public static void resetSize() {
        if (instance != null) {
            instance.size = instance.startSize;
            instance.cam.orthographicSize = instance.startSize;
            instance.limitCheck();
        }
    }

    private static float touchDistance;
    private static float startTouchSize;
    private static bool dualTouch;

    public static void drag(Vector2 v) {
        if (Input.touchCount == 2) {
            Touch t0 = Input.GetTouch(0);
            Touch t1 = Input.GetTouch(1);

            // The first frame of a two-finger touch records the finger distance and the zoom;
            // later frames zoom relative to those values.
            if (!dualTouch) {
                touchDistance = Vector2.Distance(t0.position, t1.position);
                startTouchSize = getSize();
                dualTouch = true;
            } else {
                float nDistance = Vector2.Distance(t0.position, t1.position);
                // Spreading the fingers divides the size. Example: start size 10 and doubled
                // distance ask for 5, which setZoom then clamps to at least 0.75 × size.
                float p = nDistance / touchDistance;
                setZoom(startTouchSize / p);
            }
        } else {
            dualTouch = false;
            instance.move = v;
        }
    }

    public static void scroll(Vector2 scroll) {
        // Each scroll unit changes the size by 0.25, within the same range as the pinch zoom.
        instance.cam.orthographicSize = Mathf.Clamp(instance.cam.orthographicSize - scroll.y * 0.25f, instance.size * 0.75f, instance.size * 1.75f);
        instance.limitCheck();
    }

    public static void setZoom(float s) {
        instance.cam.orthographicSize = Mathf.Clamp(s, instance.size * 0.75f, instance.size * 1.75f);
        instance.limitCheck();
    }

    public static Bounds getVisibleArea() {
        return instance.visibleArea.bounds;
    }

    public static bool insideCamera(Vector2 v) {
        Vector3 p = instance.cam.WorldToViewportPoint(v);
        // True when the world point falls inside the viewport's 0–1 square; depth is not checked.
        return p.x >= 0 && p.y >= 0 && p.x <= 1 && p.y <= 1;
    }

    public static void moveToPos(Vector2 p, System.Action action = null) {
        // The menu is locked only on the first call, so chained moves do not lock it twice.
        if (!instance.lockMove) {
            MenuManager.instance.lockActions();
            instance.lockMove = true;
        }
        instance.moving = true;
        instance.action = action;
        instance.moveTo = p;
    }

    public static void unlockMove() {
        instance.lockMove = false;
    }

    public static void teleport(Vector3 pos) {
        instance.transform.position = new Vector3(pos.x, pos.y, instance.transform.position.z);
    }

    public static MainCamera get() {
        return instance;
    }
}
