/*
 * Spawns a burst of DropAnimParticle clones, one right away and the rest at random intervals in
 * Update, until n have been made. Each clone starts at a random offset within radius of one end
 * and is sent to the other end. invert swaps origin and target.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DropsAnim : MonoBehaviour
{

    public DropAnimParticle dropBase;

    public float minDelay;
    public float maxDelay;
    public float radius;

    public int min = 3;

    public int max;

    public Transform view;
    public Transform target;

    float nextTime;
    int n;
    int k;

    Transform origin;

    bool invert;

    public void play(int n, Transform origin, bool invert = false)
    {
        if (origin == null)
        {
            // A null origin is ignored, leaving any earlier burst's counters as they were.
            return;
        }

        // For example, a request for 10 drops with min 3 and max 8 spawns 8, and a request for 1
        // spawns 3.
        n = Mathf.Clamp(n, min, max);
        this.n = n;
        this.origin = origin;
        this.invert = invert;
        k = 0;
        generate();
    }

    void generate()
    {
        DropAnimParticle p = Instantiate(dropBase.gameObject, view).GetComponent<DropAnimParticle>();
        // The clone is activated explicitly because it is copied from dropBase, which may be
        // inactive.
        p.gameObject.SetActive(true);
        p.transform.position = (invert ? target.position : origin.position) + new Vector3(Random.Range(-radius, radius), Random.Range(-radius, radius), 0);
        p.target = invert ? origin : target;
        nextTime = Time.unscaledTime + Random.RandomRange(minDelay, maxDelay);
        k++;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // k counts spawned drops; a new one appears only after the random delay set by the last
        // generate call.
        if (k < n && Time.unscaledTime > nextTime)
        {
            generate();
        }
    }
}
