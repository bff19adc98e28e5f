/*
 * Holds serialized map data by map name in two stores: the normal one and a temporary aux one,
 * selected by mode. Start serializes every name from DataProcess through MapPersistence into the
 * active store. saveMapsData writes the active store as a count followed by name, length and
 * bytes, and loadMapsData reads that format into a new dictionary for concatData to merge or
 * fromBinary to apply. editAuxData switches to a fresh empty aux store and editNormalData switches
 * back without touching either store.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class MapsPersistenceManager : MonoBehaviour {

    public static MapsPersistenceManager instance;

    //0 = real data, 1 = aux data (tmp)
    private int mode = 0;

    private Dictionary<string, MemoryStream> data = new Dictionary<string, MemoryStream>();
    private Dictionary<string, MemoryStream> auxData = new Dictionary<string, MemoryStream>();

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        List<string> preNames = DataProcess.instance.getPreNames();
        foreach (string p in preNames)
        {
            toBinary(p);
        }
    }

    public void concatData(Dictionary<string, MemoryStream> data)
    {
        // Only names not yet present are added; existing entries in the active store win.
        Dictionary<string, MemoryStream> actualData = (mode == 0) ? this.data : auxData;
        foreach (KeyValuePair<string, MemoryStream> map in data)
        {
            if (!actualData.ContainsKey(map.Key))
            {
                actualData[map.Key] = map.Value;
            }
        }
    }

    public void toBinary(string preName)
    {
        MemoryStream mem = new MemoryStream();
        System.IO.BinaryWriter file = new System.IO.BinaryWriter(mem);
        MapPersistence.toBinary(file, preName);

        // Stream stays positioned at its end; saveMapsData uses ToArray, which ignores the
        // position.
        if (mode == 0)  data[preName] = mem;
        else            auxData[preName] = mem;
    }

    public void fromBinary(Dictionary<string, MemoryStream> data)
    {
        foreach (KeyValuePair<string, MemoryStream> map in data)
        {
            // Each stream is read from its current position; streams built by loadMapsData start
            // at 0.
            MapPersistence.fromBinary(new BinaryReader(map.Value), map.Key);
        }
    }

    /// <summary>
    /// Save the maps in the player editing
    /// </summary>
    public MemoryStream saveMapsData()
    {
        MemoryStream mem = new MemoryStream();
        BinaryWriter f = new BinaryWriter(mem);

        saveMapsData(f);

        // Rewound so the caller can read from the start.
        mem.Seek(0, SeekOrigin.Begin);
        return mem;
    }

    public void saveMapsData(BinaryWriter f)
    {
        Dictionary<string, MemoryStream> actualData = (mode == 0) ? data : auxData;

        f.Write(actualData.Count);
        foreach (KeyValuePair<string, MemoryStream> map in actualData)
        {
            byte[] d = map.Value.ToArray();
            f.Write(map.Key);
            f.Write(d.Length);
            f.Write(d);
        }
    }

    /// <summary>
    /// Load the maps of the player
    /// </summary>
    public Dictionary<string, MemoryStream> loadMapsData(BinaryReader f)
    {
        Dictionary<string, MemoryStream> ret = new Dictionary<string, MemoryStream>();
        int qtd = f.ReadInt32();
        for (int i = 0; i < qtd; i++)
        {
            string mapName = f.ReadString();
            int len = f.ReadInt32();
            byte[] b = f.ReadBytes(len);
            ret[mapName] = new MemoryStream(b);
        }
        return ret;
    }

    public void editNormalData()
    {
        if (mode != 0)
        {
            print("Maps: Enter normal mode");
            mode = 0;
        }
    }

    public void editAuxData()
    {
        if (mode != 1)
        {
            print("Maps: Enter aux mode");
            // Each entry into aux mode discards the previous aux data; going back to normal keeps
            // it until the next entry.
            auxData = new Dictionary<string, MemoryStream>();
            mode = 1;
        }
    }

    public bool isNormalMode()
    {
        return mode == 0;
    }
}
