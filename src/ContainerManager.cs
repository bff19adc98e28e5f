/*
 * Acts as a static gate that allows one container spawn per spawnDelay seconds, and only after the
 * tutorial is finished. getSpawn uses up the permission and restarts the timer.
 */
using UnityEngine;

public class ContainerManager : MonoBehaviour
{
    static ContainerManager c;

    public TileObject containerBase;
    public float spawnDelay;

    int lastMap;
    bool canSpawn;
    float t;

    void Awake()
    {
        c = this;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Unscaled time keeps the timer running even when the time scale is zero.
        t += Time.unscaledDeltaTime;
        canSpawn = t > spawnDelay;
    }

    public static bool getSpawn()
    {
        if (c.canSpawn && TutorialManager.isFinish())
        {
            print("Generated Container!");
            c.canSpawn = false;
            c.t = 0;
            return true;
        }
        return false;
    }

    public static TileObject getContainerBase()
    {
        return c.containerBase;
    }
}
