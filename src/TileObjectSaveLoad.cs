/*
 * Base hooks for per-object save and load; the defaults read nothing and return null.
 */
using UnityEngine;

public class TileObjectSaveLoad : MonoBehaviour
{
    public virtual void load(string preName, DataHash d)
    {
    }

    public virtual DataHash save(string preName)
    {
        return null;
    }
}
