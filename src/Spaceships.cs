/*
 * Owns the one live spaceship, instantiated from Resources by name, and keeps its name in slot 0
 * of actualSpaceship and under the key "ass=". set replaces the ship and, depending on
 * SpaceshipScreenManager.isEdit, opens the edit view or the main view; the main view also starts a
 * bake into bakeData[actualBake]. toBinary and fromBinary exchange a ship through a stream by
 * switching SecurePrefs and MapsPersistenceManager to their aux data, and setSecSpaceship uses
 * this to load a second ship whose bake goes to slot 1. Update waits for that bake, then reloads
 * the original ship; a finished slot-0 bake sets bakeFinished.
 */
using System.IO;
using UnityEngine;

public class Spaceships : SaveLoad
{
    public static Spaceships instance;

    public TileObject emptyTile;
    public TileObject spaceshipObject;

    Spaceship spaceship;

    /// <summary>
    /// Slot 0 names the ship shown now; slot 1 names a second ship whose bake is kept in
    /// bakeData[1].
    /// </summary>
    [System.NonSerialized]
    public string[] actualSpaceship = { "", "" };

    /// <summary>
    /// Index of bakeData that bakeSpaceship fills and Update watches; it is 1 only while a second
    /// ship is being loaded.
    /// </summary>
    int actualBake = 0;
    BakeSpaceshipData[] bakeData = new BakeSpaceshipData[2];

    bool loaded;

    void Awake() { instance = this; }

    public override void save()
    {
        // Until load has run, save writes nothing, so the stored name is not replaced before it
        // has been read.
        if (!loaded) return;

        print("---Save actual spaceship");
        SecurePrefs.instance.set("ass=", actualSpaceship[0]);
    }

    public override void load()
    {
        print("---Load actual spaceship");
        set(SecurePrefs.instance.getString("ass="));

        // With no stored name, or an empty one, the first available spaceship item is used, if
        // there is one.
        if (string.IsNullOrEmpty(actualSpaceship[0]))
        {
            SpaceshipValues attr = (SpaceshipValues)ItemsAttrs.instance.firstAvail(ItemType.Spaceship);
            if (attr != null) set(attr.name);
        }

        loaded = true;
    }

    public void toMainMenu()
    {
        print("---To main menu");

        // Without a ship there is nothing to show or bake, so only the camera size is reset.
        if (spaceship != null)
        {
            spaceship.gameObject.SetActive(true);
            spaceship.toMainMenu();
            bakeSpaceship();
        }
        else MainCamera.resetSize();
    }

    public void toEditMenu()
    {
        print("---To edit menu");

        if (spaceship != null)
        {
            spaceship.gameObject.SetActive(true);
            spaceship.toEditMenu();
        }
    }

    public void bakeSpaceship()
    {
        bakeData[actualBake] = new BakeSpaceshipData();
        // Each call starts from a fresh data object, so Update waits for this new bake rather than
        // any earlier one in the slot.
        spaceship.bake(bakeData[actualBake]);
    }

    public void hideSpaceship()
    {
        if (spaceship != null) spaceship.gameObject.SetActive(false);
    }

    public void clearSpaceship()
    {
        if (spaceship != null)
        {
            // Destroyed immediately so the old ship is gone before _set creates the next one;
            // unreferenced assets are then released.
            DestroyImmediate(spaceship.gameObject);
            Resources.UnloadUnusedAssets();
        }
    }

    void _set(string name)
    {
        clearSpaceship();

        if (!string.IsNullOrEmpty(name))
        {
            print("---Set actual spaceship to spaceship " + name);

            // Clearing bake keeps bakeFinished false until Update sees a finished bake for the new
            // ship.
            bake = false;
            // The prefab path is "Objects/Spaceships/" plus the name; Instantiate throws when no
            // prefab exists at that path.
            spaceship = Instantiate(Resources.Load<GameObject>("Objects/Spaceships/" + name)).GetComponent<Spaceship>();
            spaceship.gameObject.name = name;
            spaceship.transform.SetParent(transform, true);
        }
    }

    public void set(string name)
    {
        // The name is stored before loading, so save later writes it, even when it is empty.
        actualSpaceship[0] = name;

        _set(name);
        if (SpaceshipScreenManager.isEdit)
            toEditMenu();
        else
            toMainMenu();
    }

    public void toBinary(BinaryWriter f)
    {
        // Runs only while both stores are in normal mode; if either is already on aux data, the
        // call does nothing.
        if (!MapsPersistenceManager.instance.isNormalMode() || !SecurePrefs.instance.isNormalMode())
            return;

        print("------------------------------");
        print("1 -- Converting spaceship to binary");

        // Both stores are switched to aux data for every write below and back to normal data at
        // the end, so these calls must stay around the writes in this order.
        SecurePrefs.instance.editAuxData(null);           
        MapsPersistenceManager.instance.editAuxData();

        f.Write(actualSpaceship[0]);

        // Map layers first write their records through save, then the maps data goes to the
        // stream; after that every SaveLoad under the ship adds its raw data to one DataHash.
        MapPersistence[] mps = spaceship.GetComponentsInChildren<MapPersistence>();
        foreach (var mp in mps) mp.save();
        MapsPersistenceManager.instance.saveMapsData(f);

        DataHash dataHash = new DataHash();

        SaveLoad[] sls = spaceship.GetComponentsInChildren<SaveLoad>();
        foreach (var sl in sls) sl.saveRaw(dataHash);
        dataHash.save(f);

        SecurePrefs.instance.editNormalData();
        MapsPersistenceManager.instance.editNormalData();
    }

    public void fromBinary(BinaryReader f)
    {
        if (!MapsPersistenceManager.instance.isNormalMode() || !SecurePrefs.instance.isNormalMode())
            return;

        print("2 -- Building spaceship from binary");

        // save here writes the current ship name to normal data before the switch to aux, and
        // returnOriginalSpaceship later reads it back through load.
        clearSpaceship();
        save();

        SecurePrefs.instance.editAuxData(null);
        MapsPersistenceManager.instance.editAuxData();

        // Written into aux data, so the load below picks up the streamed ship's name.
        SecurePrefs.instance.set("ass=", f.ReadString());

        MapsPersistenceManager.instance.fromBinary(MapsPersistenceManager.instance.loadMapsData(f));

        // Read order matches toBinary: name, maps data, then the DataHash.
        SecurePrefs.instance.concatAuxData(DataHash.load(f));

        // load instantiates the streamed ship through set, which shows it and, in the main view,
        // starts its bake.
        load();
    }

    void returnOriginalSpaceship()
    {
        // Runs only while both stores are on aux data; if either is already in normal mode the
        // call ends.
        if (MapsPersistenceManager.instance.isNormalMode() || SecurePrefs.instance.isNormalMode())
            return;

        print("3 -- Return to original spaceship");

        clearSpaceship();

        // Back on normal data, load reads the original ship name saved by fromBinary and rebuilds
        // that ship.
        SecurePrefs.instance.editNormalData();
        MapsPersistenceManager.instance.editNormalData();

        load();

        print("----------------------------");
    }

    public Spaceship get()
    {
        return spaceship;
    }

    public SpaceshipValues getAttrs()
    {
        return (SpaceshipValues) ItemsAttrs.instance.get(actualSpaceship[0]);
    }

    /// <summary>
    /// Set by Update when the slot-0 bake finishes; cleared whenever a new ship is set.
    /// </summary>
    bool bake = false;

    public bool bakeFinished()
    {
        return bake;
    }

    /// <summary>
    /// i is the actualSpaceship slot to fill. With a stream, the ship is loaded with actualBake at
    /// 1, so its bake lands in bakeData[1], and its name is copied from slot 0; a null stream
    /// empties the slot.
    /// </summary>
    public void setSecSpaceship(int i, BinaryReader f)
    {
        if (f != null)
        {
            actualBake = 1;
            fromBinary(f);

            actualSpaceship[i] = actualSpaceship[0];
        }
        else actualSpaceship[i] = "";
    }

    public void placeOnMap(MapLayer objects, int shipI, int shipJ, int i)
    {
        if (objects.validObject(spaceshipObject, shipI, shipJ, 0))
        {
            TileObject ship = Instantiate(spaceshipObject.gameObject).GetComponent<TileObject>();
            // Slot i must name a SpaceshipValues item; its originOffset shifts the ship away from
            // its anchor point.
            ship.originPos = ((SpaceshipValues)ItemsAttrs.instance.get(actualSpaceship[i])).originOffset;
            ship.GetComponentInChildren<SpaceshipRender>().bakeData = bakeData[i];
            objects.placeObject(ship, shipI, shipJ, 0);

            // Overrides the position set by placeObject: the cell point plus half the footprint
            // along both tile axes, minus originPos. For a 2 by 2 ship that is the cell point +
            // width + height - originPos.
            ship.transform.position = (Vector3)(objects.tileMap.tileToPoint(shipI, shipJ) + TileSize.width * ship.cols * 0.5f + TileSize.height * ship.lines * 0.5f) - ship.originPos;
        }
    }

    void Update()
    {
        // Checks the bake that actualBake points to once per frame; nothing happens while bake is
        // already true or that slot holds no bake.
        if (!bake && bakeData[actualBake] != null && bakeData[actualBake].finished)
        {
            // A finished slot-1 bake switches back to slot 0 and restores the original ship, whose
            // own bake must then finish before bakeFinished turns true.
            if (actualBake == 1)
            {                
                actualBake = 0;
                returnOriginalSpaceship();
            }
            else bake = true;
        }
    }
}
