/*
 * Base for components that persist their own state. A subclass supplies save and load. load runs
 * on Start. save runs every 60 unscaled seconds from Update, and again on disable and on destroy.
 * reloadAll and saveAll apply to every active SaveLoad that FindObjectsOfType finds.
 */
using UnityEngine;

public abstract class SaveLoad : MonoBehaviour
{
    public abstract void save();
    public abstract void load();

    float lastSave;


    // Use this for initialization
    public virtual void Start()
    {

        load();
    }

    // Update is called once per frame
    public virtual void Update()
    {
        // lastSave starts at 0, so the first periodic save happens 60 s after startup.
        if (Time.unscaledTime - lastSave > 60)
        {
            save();
            lastSave = Time.unscaledTime;
        }
    }

    public virtual void saveRaw(DataHash data)
    {

    }

    void OnDestroy()
    {
        save();
    }

    void OnDisable()
    {
        save();
    }

    public static void reloadAll()
    {
        SaveLoad[] sl = FindObjectsOfType<SaveLoad>();

        foreach (SaveLoad s in sl)
        {
            s.load();
        }
    }

    public static void saveAll()
    {
        SaveLoad[] sl = FindObjectsOfType<SaveLoad>();

        foreach (SaveLoad s in sl)
        {
            s.save();
        }
    }
}
