/*
 * Stores a tile layer's objects as flat keys under preName in SecurePrefs and rebuilds the layer
 * from them. save writes a count under preName + ".n=" and, for each object that has canSave or
 * carries a TileObjectSaveLoad, its id and cell, plus rotation and base color when canSave;
 * MapsPersistenceManager then converts the set under preName. load reads the same keys back,
 * places canSave objects through the layer's validity check and passes each record's key prefix to
 * any TileObjectSaveLoad found at that cell. toBinary and fromBinary copy the same keys to and
 * from a compact stream.
 */
using UnityEngine;

using System.IO;
using System.Collections.Generic;

public class MapPersistence : SaveLoad
{
    public TileMapLayer map;
    public string preName;

    bool loaded;

    public override void save()
    {
        // Until load has finished, save does nothing, so stored records are not replaced by a
        // layer that has not been rebuilt yet.
        if (!loaded) return;

        List<TileObject> objs = map.getObjects();
        // This first pass only counts, so the count key can be written before the records; the
        // second pass applies the same filter so the record indices run exactly 0 to n-1.
        int n = 0;
        for (int i = 0; i < objs.Count; i++)
        {
            TileObjectSaveLoad o = objs[i].GetComponent<TileObjectSaveLoad>();
            if (objs[i].canSave || o != null) n++;
        }
            
        SecurePrefs.instance.set(preName + ".n=", n);

        // c numbers only the saved objects, so records stay contiguous: objects A (saved), B
        // (skipped), C (saved) become records 0 and 1.
        int c = 0;
        for (int i = 0; i < objs.Count; i++)
        {
            TileObjectSaveLoad o = objs[i].GetComponent<TileObjectSaveLoad>();
            if (objs[i].canSave || o != null)
            {
                SecurePrefs.instance.set(preName + "," + c + ".n=", objs[i].id);
                // The .y key holds the row i and .x the column j; load and toBinary read them back
                // with that same pairing.
                SecurePrefs.instance.set(preName + "," + c + ".y=", objs[i].i);
                SecurePrefs.instance.set(preName + "," + c + ".x=", objs[i].j);

                if (objs[i].canSave)
                {
                    SecurePrefs.instance.set(preName + "," + c + ".rot=", objs[i].rotation);
                    SecurePrefs.instance.set(preName + "," + c + ".r=", objs[i].getBaseColor().r);
                    SecurePrefs.instance.set(preName + "," + c + ".g=", objs[i].getBaseColor().g);
                    SecurePrefs.instance.set(preName + "," + c + ".b=", objs[i].getBaseColor().b);
                }

                // The object's own saver writes its extra keys under the same record prefix, such
                // as preName + ",3".
                if (o != null) o.save(preName + "," + c);
                c++;
            }            
        }

        MapsPersistenceManager.instance.toBinary(preName);
    }

    public override void load()
    {
        int n = SecurePrefs.instance.getInt(preName + ".n=");
        for (int i = 0; i < n; i++)
        {
            string oName = SecurePrefs.instance.getString(preName + "," + i + ".n=");
            ItemValues oAttr = ItemsAttrs.instance.get(oName);
            // An unknown name gives a null template; such a record still reaches the
            // TileObjectSaveLoad step below through its stored cell.
            TileObject o = oAttr != null ? oAttr.o.GetComponent<TileObject>() : null;

            int x = SecurePrefs.instance.getInt(preName + "," + i + ".x=");
            int y = SecurePrefs.instance.getInt(preName + "," + i + ".y=");

            if (o != null && o.canSave)
            {
                int rot = SecurePrefs.instance.getInt(preName + "," + i + ".rot=");
                Color baseColor = new Color(SecurePrefs.instance.getFloat(preName + "," + i + ".r="), SecurePrefs.instance.getFloat(preName + "," + i + ".g="), SecurePrefs.instance.getFloat(preName + "," + i + ".b="));

                // When the cell is no longer valid for the layer, no object is created for this
                // record; otherwise a new instance of the template is placed, not the template
                // itself.
                if (ItemsAttrs.instance.get(oName) != null && map.validObject(o, y, x, rot))
                {
                    TileObject newO = Instantiate(ItemsAttrs.instance.get(oName).o.gameObject).GetComponent<TileObject>();
                    newO.setBaseColor(baseColor);
                    map.placeObject(newO, y, x, rot);
                }
            }
            
            // Runs for every record, whether its object was placed just now or already occupied
            // the cell, so a TileObjectSaveLoad there can restore its extra keys.
            TileObject tileO = map.getObject(y, x);
            if (tileO != null)
            {
                TileObjectSaveLoad tbase = tileO.GetComponent<TileObjectSaveLoad>();
                if (tbase != null) tbase.load(preName + "," + i, new DataHash());
            }            
        }

        loaded = true;
    }

    /// <summary>
    /// Fixed record layout: name string, x and y as 16-bit integers, rotation as one byte, then
    /// red, green and blue as bytes; fromBinary reads in exactly this order.
    /// </summary>
    public static void toBinary(BinaryWriter f, string preName)
    {
        int n = SecurePrefs.instance.getInt(preName + ".n=");
        f.Write(n);
        for (int i = 0; i < n; i++)
        {
            f.Write(SecurePrefs.instance.getString(preName + "," + i + ".n="));
            f.Write((short) SecurePrefs.instance.getInt(preName + "," + i + ".x="));
            f.Write((short) SecurePrefs.instance.getInt(preName + "," + i + ".y="));
            f.Write((byte) SecurePrefs.instance.getInt(preName + "," + i + ".rot="));            
            
            // Converting to Color32 clamps each 0..1 channel and scales it to a byte, so 1.0 is
            // written as 255 and precision drops to steps of 1/255.
            Color32 a = new Color(SecurePrefs.instance.getFloat(preName + "," + i + ".r="), SecurePrefs.instance.getFloat(preName + "," + i + ".g="), SecurePrefs.instance.getFloat(preName + "," + i + ".b="));
            f.Write(a.r);
            f.Write(a.g);
            f.Write(a.b);
        }
    }

    public static void fromBinary(BinaryReader f, string preName)
    {
        // The count is overwritten first, so load afterwards reads only the stream's n records;
        // keys for higher indices are left in place but are no longer read.
        int n = f.ReadInt32();
        SecurePrefs.instance.set(preName + ".n=", n);
        for (int i = 0; i < n; i ++)
        {
            SecurePrefs.instance.set(preName + "," + i + ".n=", f.ReadString());
            SecurePrefs.instance.set(preName + "," + i + ".x=", f.ReadInt16());
            SecurePrefs.instance.set(preName + "," + i + ".y=", f.ReadInt16());
            SecurePrefs.instance.set(preName + "," + i + ".rot=", f.ReadByte());

            // Alpha is fixed at 255 and never stored; the three byte channels come back as floats
            // in multiples of 1/255.
            Color a = new Color32(f.ReadByte(), f.ReadByte(), f.ReadByte(), 255);
            SecurePrefs.instance.set(preName + "," + i + ".r=", a.r);
            SecurePrefs.instance.set(preName + "," + i + ".g=", a.g);
            SecurePrefs.instance.set(preName + "," + i + ".b=", a.b);
        }
    }
}
