/*
 * Spawns a random cloud prefab on a random column or row of a tile map and sends it from one edge
 * of the map to the other. It then waits a random interval before the next spawn. horizontal makes
 * the cloud travel along the line axis over column j, and invert reverses the direction. start and
 * end narrow the range both indices are drawn from.
 */
using UnityEngine;

public class CloudGenerator : MonoBehaviour
{
    public Cloud[] baseCloud;
    public TileMap map;
    public float minSpeed;
    public float maxSpeed;
    public float minInterval;
    public float maxInterval;
    public bool horizontal;
    public bool invert;
    public int start = -1;
    public int end = -1;

    float t;
    float delay;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // t and delay both start at zero, so the first cloud spawns on the first frame.
        t += Time.deltaTime;

        if (t > delay)
        {
            generate();
        }
    }

    void generate()
    {
        Cloud cloud = (Instantiate<Cloud>(baseCloud[Random.Range(0, baseCloud.Length)])).GetComponent<Cloud>();
        cloud.gameObject.SetActive(true);
        cloud.transform.SetParent(transform);

        // A value of -1 for start or end means the map's own bounds. Integer Random.Range excludes
        // its upper bound, so with 10 lines i runs from 0 to 9. Both indices use the same start
        // and end.
        int i = Random.Range(start == -1 ? 0 : start, end == -1 ? map.lines : end);
        int j = Random.Range(start == -1 ? 0 : start, end == -1 ? map.cols : end);

        if (horizontal)
        {
            if (!invert)
                cloud.set(
                    map.tileToPoint(0, j),
                    map.tileToPoint(map.lines, j),
                    map.tileToOffset(1, 0),
                    Random.Range(minSpeed, maxSpeed)
                    );
            else
                cloud.set(
                    map.tileToPoint(map.lines, j),
                    map.tileToPoint(0, j),
                    map.tileToOffset(-1, 0),
                    Random.Range(minSpeed, maxSpeed)
                    );
        }
        else
        {
            if (!invert)
                cloud.set(
                    map.tileToPoint(i, 0),
                    map.tileToPoint(i, map.cols),
                    map.tileToOffset(0, 1),
                    Random.Range(minSpeed, maxSpeed)
                    );
            else
                cloud.set(
                    map.tileToPoint(i, map.cols),
                    map.tileToPoint(i, 0),
                    map.tileToOffset(0, -1),
                    Random.Range(minSpeed, maxSpeed)
                    );
        }

        // The next spawn waits a random time between minInterval and maxInterval, counted from
        // now.
        delay = Random.Range(minInterval, maxInterval);
        t = 0;
    }
}
