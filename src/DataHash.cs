/*
 * Stores a string-keyed set of int, float, string, long and byte[] values, and converts it to and
 * from a binary stream. Values go in through set or concat and come out through the typed getters,
 * which return a default when the key is absent. save writes an Int32 entry count, then for each
 * entry the key, a one-byte type tag and the payload. load reads that layout back into a new
 * dictionary. Strings use BinaryWriter's length-prefixed encoding, so {"hp": 5} takes 12 bytes: 4
 * for the count, 3 for the key, 1 for the tag and 4 for the value.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;

public class DataHash
{

    /// <summary>
    /// Values are stored boxed, so a getter's cast only works when the stored type matches exactly.
    /// For example, reading a boxed int with getLong or getFloat throws InvalidCastException.
    /// </summary>
    public Dictionary<string, object> data;

    public DataHash()
    {
        data = new Dictionary<string, object>();
    }

    public DataHash(BinaryReader f)
    {
        data = load(f);
    }

    public void set(string key, object value)
    {
        data[key] = value;
    }

    /// <summary>
    /// Returns d only when the key is missing. A key that is present but holds null throws on the
    /// unboxing cast instead.
    /// </summary>
    public int getInt(string key, int d = default(int))
    {
        if (data.ContainsKey(key))
        {
            return (int)data[key];
        }
        else
        {
            return d;
        }
    }

    public float getFloat(string key, float d = default(float))
    {
        if (data.ContainsKey(key))
        {
            return (float)data[key];
        }
        else
        {
            return d;
        }
    }

    public string getString(string key, string d = "")
    {
        if (data.ContainsKey(key))
        {
            return (string)data[key];
        }
        else
        {
            return d;
        }
    }

    public long getLong(string key, long d = default(long))
    {
        if (data.ContainsKey(key))
        {
            return (long)data[key];
        }
        else
        {
            return d;
        }
    }

    public byte[] getBytes(string key, byte[] d = default(byte[]))
    {
        if (data.ContainsKey(key))
        {
            return (byte[])data[key];
        }
        else
        {
            return d;
        }
    }

    /// <summary>
    /// Copies only keys this hash does not already have, so on a duplicate the existing value wins.
    /// </summary>
    public void concat(Dictionary<string, object> data)
    {
        foreach (KeyValuePair<string, object> pair in data)
        {
            if (!this.data.ContainsKey(pair.Key))
            {
                this.data[pair.Key] = pair.Value;
            }
        }
    }

    public MemoryStream save()
    {
        MemoryStream ms = new MemoryStream();
        BinaryWriter f = new BinaryWriter(ms);
        save(f);
        // Rewinds to position 0 so the caller can read the encoded bytes from the start.
        ms.Seek(0, SeekOrigin.Begin);
        return ms;
    }

    public void save(BinaryWriter f)
    {
        f.Write(data.Count);
        foreach (KeyValuePair<string, object> pair in data)
        {
            f.Write(pair.Key);
            if (pair.Value is int)
            {
                byte type = 0;
                f.Write(type);
                f.Write((int)pair.Value);
            }
            else if (pair.Value is float)
            {
                byte type = 1;
                f.Write(type);
                f.Write((float)pair.Value);
            }
            else if (pair.Value is string)
            {
                byte type = 2;
                f.Write(type);
                f.Write((string)pair.Value);
            }
            else if (pair.Value is long)
            {
                byte type = 3;
                f.Write(type);
                f.Write((long)pair.Value);
            }
            else if (pair.Value is byte[])
            {
                byte type = 4;
                f.Write(type);
                byte[] bytes = (byte[])pair.Value;
                // The Int32 length in front of the raw bytes is what load's ReadBytes(ReadInt32())
                // expects.
                f.Write(bytes.Length);
                f.Write(bytes);
            }
            else
            {
                // Any other value, including null, gets tag 255 with no payload, and load turns it
                // back into a null entry.
                byte type = 255;
                f.Write(type);
            }
        }
    }

    public static Dictionary<string, object> load(BinaryReader f)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        // If the stream ends early, EndOfStreamException stops the loop and the entries finished
        // so far are returned, so a truncated or empty stream gives a partial or empty dictionary.
        try
        {
            int size = f.ReadInt32();
            for (int i = 0; i < size; i++)
            {
                string key = f.ReadString();
                byte t = f.ReadByte();
                // Tags outside 0–4 read no payload and leave the value null, which matches the
                // tag-255 entries that save writes.
                System.Object value = null;
                if (t == 0)
                {
                    value = f.ReadInt32();
                }
                else if (t == 1)
                {
                    value = f.ReadSingle();
                }
                else if (t == 2)
                {
                    value = f.ReadString();
                }
                else if (t == 3)
                {
                    value = f.ReadInt64();
                }
                else if (t == 4)
                {
                    value = f.ReadBytes(f.ReadInt32());
                }
                data[key] = value;
            }
        }
        catch (EndOfStreamException)
        {
        }
        return data;
    }

    public static void print(Dictionary<string, object> data)
    {
        MonoBehaviour.print("Data: ");
        foreach (KeyValuePair<string, object> pair in data)
        {
            MonoBehaviour.print(pair.Key + ": " + pair.Value);
        }
    }

    public void print()
    {
        MonoBehaviour.print("Data: ");
        foreach (KeyValuePair<string, object> pair in data)
        {
            MonoBehaviour.print(pair.Key + ": " + pair.Value);
        }
    }

}
