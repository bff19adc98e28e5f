/*
 * Drives one subship wandering over the ship. Update alternates between standing still, walking in
 * one of four isometric directions that raycasts show as free, and a pending special animation.
 * FixedUpdate eases the speed and feeds the Animator. SubShipport calls set once after spawning
 * and setOrder every frame for depth sorting, and loaded reports when the asynchronously loaded
 * sprite is in place.
 */
using UnityEngine;
using System;

public class SubShip : MonoBehaviour
{
    [NonSerialized]
    public SubShipport port;
    public float speed = 1;
    public float moveDuration = 1;
    public float moveDurationVar = 0.5f;
    public float stopedDuration = 1;
    public float stopedDurationVar = 0.5f;
    public AudioSource specialSound;
    public AudioSource randomSound;

    public string name;

    private Vector3 offset;
    public GameObject origin;

    private ResourceRequest loading;
    private SpriteRenderer sprite;

    public void Awake()
    {
        layers = LayerMask.GetMask("Default" , "Spaceship");
        offset = origin.transform.position - this.transform.position;
        sprite = GetComponentInChildren<SpriteRenderer>();
        if (sprite != null)
            loading = Resources.LoadAsync<Sprite>("Dynamic/" + sprite.sprite.name);
        isLoaded = false;
        a = GetComponent<Animator>();
        s = GetComponent<SpriteRenderer>();
        c = GetComponent<CircleCollider2D>();
    }

    /// <summary>
    /// mode 0 stands still, 1 walks along dir, and 2 waits out duration before playing Special; t
    /// counts seconds spent in the current mode.
    /// </summary>
    private int mode = 0;
    private float duration = 2;
    private float t = 0;

    /// <summary>
    /// Direction index: 0 is +width, 1 is -width, 2 is +height and 3 is -height, as set by
    /// updateDir.
    /// </summary>
    private int d = 0;
    private Vector2 dir;

    private float actualSpeed;

    public void setOrder(int i)
    {
        s.sortingOrder = startOrder + i;
    }

    public void set(SubShipport port , string layerName , int layerOffset)
    {
        // Shifts the ship back by the origin child's offset measured in Awake, which puts that
        // child about where the ship's pivot was placed.
        this.transform.localPosition -= offset;
        sprite.sortingLayerName = layerName;
        sprite.sortingOrder = layerOffset;
        startOrder = s.sortingOrder;
        this.port = port;
    }

    private int[] valids = new int[4];

    private Animator a;
    private SpriteRenderer s;
    private int startOrder;

    private CircleCollider2D c;

    private int layers;

    public void Update()
    {
        Vector2 p = TileSize.getIsoPos(transform.position);

        // The ray length is the scaled collider radius plus a margin; radius 0.5 with unit scale
        // gives 0.5 × 1.732 + 0.25 ≈ 1.12.
        float d = c.radius * transform.localScale.magnitude + 0.25f;

        // The ship's own collider is switched off during the casts so the rays cannot report it.
        c.enabled = false;
        bool l = Physics2D.Raycast(transform.position ,  -TileSize.width, d, layers).collider != null;
        bool r = Physics2D.Raycast(transform.position, TileSize.width, d, layers).collider != null;
        bool u = Physics2D.Raycast(transform.position, -TileSize.height, d, layers).collider != null;
        bool dw = Physics2D.Raycast(transform.position, TileSize.height, d, layers).collider != null;
        c.enabled = true;

        // This reads the field this.d (the current direction), not the local ray length d, so
        // walking stops only when the way ahead is hit.
        bool block = (this.d == 1 && l) || (this.d == 0 && r) ||(this.d == 2 && dw) ||(this.d == 3 && u);

        transform.position = TileSize.getPos(p);

        t += Time.deltaTime;
        if (mode == 1)
        {
            if (t > duration || block)
            {
                mode = 0;

                // About 35% of the stops after walking +width or -height queue the special
                // animation instead of a plain stop.
                if(UnityEngine.Random.value > 0.65f)
                {
                    if (this.d == 3 || this.d == 0)
                    {
                        mode = 2;
                    }
                }

                t = 0;
                duration = stopedDuration + (stopedDurationVar) * UnityEngine.Random.value;

                if(randomSound != null && UnityEngine.Random.value > 0.5f)
                    randomSound.Play((ulong)UnityEngine.Random.Range(0, 100000));
            }
        }
        else if (mode == 0)
        {
            if (t > duration)
            {
                mode = 1;
                t = 0;
                duration = moveDuration + (moveDurationVar) * UnityEngine.Random.value;

                // Collects the unblocked directions. If all four are blocked, j is 0,
                // Random.Range(0, 0) returns 0, and valids[0] keeps whatever an earlier pick
                // stored.
                int j = 0;
                if (!l) valids[j++] = 1;
                if (!r) valids[j++] = 0;
                if (!dw) valids[j++] = 2;
                if (!u) valids[j++] = 3;

                int v = UnityEngine.Random.Range(0 , j);

                updateDir(valids[v]);
            }
        }
        else if (mode == 2)
        {
            if (t > duration)
            {
                mode = 0;
                t = 0;
                duration = stopedDuration + (stopedDurationVar) * UnityEngine.Random.value;
                a.Play("Special");
                if (specialSound != null)
                    specialSound.Play();  
            }
        }

        transform.position += ((Vector3)dir * actualSpeed ) * Time.deltaTime;
         
        isLoaded = true;

        if (loading != null)
        {
            if (loading.isDone)
                sprite.sprite = (Sprite)loading.asset;
            else
                isLoaded = false;
        }
    }

    public void OnClick()
    {
        // The special is allowed only in directions 0 and 3; zeroing duration and t makes the next
        // Update play it.
        if(d  == 3 || d == 0)
        {
            mode = 2;
            duration = 0;
            t = duration;
        }
    }

    private void updateDir(int d)
    {
        this.d = d;

        if (d == 0)
        {
            dir = TileSize.width;
            s.flipX = true;
        }
        if (d == 1)
        {
            dir = -TileSize.width;
            s.flipX = false;
        }
        if (d == 2)
        {
            dir = TileSize.height;
            s.flipX = true;
        }
        if (d == 3)
        {
            dir = -TileSize.height;
            s.flipX = false;
        }
    }

    private bool isLoaded = true;
    private void FixedUpdate()
    {
        // Each physics step closes a tenth of the gap to the target, so from rest with speed 1 the
        // values are 0.1, 0.19, 0.271.
        if(mode == 1)
            actualSpeed = actualSpeed + (speed - actualSpeed) / 10f;
        else
            actualSpeed = actualSpeed + (0 - actualSpeed) / 10f;

        a.SetFloat("Speed", actualSpeed);
        // The Animator sees only two directions, with 2 mapped to 1 and 3 mapped to 0; flipX from
        // updateDir tells each pair apart.
        int d2 = d;
        if (d2 == 2)
            d2 = 1;
        if (d2 == 3)
            d2 = 0;

        a.SetInteger("Dir", d2);
    }

    public bool loaded()
    {
        // An inactive ship counts as loaded so it cannot hold up the spaceship's bake.
        return isLoaded || !this.gameObject.activeSelf;
    }
}
