/*
 * Stores player data in two places with a simple character substitution on keys and values:
 * PlayerPrefs and a DataHash serialized to data.dat, which Update re-saves every autoSaveDelay
 * seconds. In mode 1 reads and writes go to an in-memory auxiliary DataHash instead, unless
 * forceMain is passed. preload swaps in a serialized snapshot, and posload reloads the scene with
 * saving paused for one frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Linq;
using System;

public class SecurePrefs : MonoBehaviour 
{
	static int firstChar = 32;
	/// <summary>
	/// Only characters 32 to 125 (94 codes) are substituted. Any other character passes through
	/// unchanged.
	/// </summary>
	static int chars = 94;

	public static SecurePrefs instance;

	public float autoSaveDelay;

	static byte[] pack;
	static byte[] unpack;

	DataHash data;
	DataHash auxData;
	/// <summary>
	/// 0 means main data, 1 means the auxiliary DataHash set up by editAuxData.
	/// </summary>
	int mode;

	float lastSave;
	/// <summary>
	/// Static and kept open after its first use, so every save rewrites the same handle.
	/// </summary>
	static FileStream file;

	bool disableSave;

	void Awake()
	{
		instance = this;
		DontDestroyOnLoad (gameObject);
	}

	void Start()
	{

	}

	void OnEnable()
	{

	}

	void Update()
	{
		// Autosave waits until data has been loaded, because saveData would otherwise only run
		// SaveLoad.saveAll.
		if (Time.unscaledTime - lastSave > autoSaveDelay) 
		{
			if(data!=null)
			{
				lastSave = Time.unscaledTime;
				saveData();
			}
		}
	}

	public void forceSave()
	{
		lastSave = Time.unscaledTime;
		saveData();
	}

	void saveData()
	{
		if(disableSave)
		{
			return;
		}
		// SaveLoad.saveAll runs first, so anything it writes through this class is included in the
		// file write below.
		SaveLoad.saveAll();
		if (data != null) 
		{
			byte [] data2 = data.save ().ToArray ();

			MonoBehaviour.print ("Write: " + Application.persistentDataPath + "/data.dat");
			if (file == null) {
				file = new System.IO.FileStream (Application.persistentDataPath + "/data.dat", FileMode.OpenOrCreate, FileAccess.ReadWrite);
			}
			file.Seek (0, SeekOrigin.Begin);
			file.Write (data2, 0, data2.Length);
			// Truncating to the new length removes leftover bytes when the new data is shorter
			// than the previous file.
			file.SetLength (data2.Length);
			file.Flush ();
		}
	}

	void OnDestroy()
	{
		saveData();
	}

	void loadData()
	{
		if (file == null) 
		{
			MonoBehaviour.print ("Read: " + Application.persistentDataPath + "/data.dat");
			file = new System.IO.FileStream (Application.persistentDataPath + "/data.dat", FileMode.OpenOrCreate, FileAccess.ReadWrite);
			file.Flush ();
			file.Seek (0, SeekOrigin.Begin);
		}
		if (data == null) 
		{
			data = new DataHash ();
			file.Seek(0, SeekOrigin.Begin);
			// Loads once, on the first set or delete. Afterwards data lives in memory and is only
			// written back by saveData.
			data.data = DataHash.load (new BinaryReader (file));			
		}
	}

	static void updatePack()
	{
		int seed = 834718;
		pack = new byte[chars];
		unpack = new byte[chars];
		for(int i=0;i<chars;i++)
		{
			pack[i] = (byte)i;
		}

		// A fixed seed makes the shuffle identical on every run, so stored strings can be unpacked
		// later. Each step swaps two entries, so pack stays a permutation of 0 to 93.
		UnityEngine.Random.InitState (seed);
		for (int i = 0; i < chars; i++) 
		{
			int j = UnityEngine.Random.Range (0, chars);

			byte v = pack [i];
			pack [i] = pack [j];
			pack [j] = v;
		}
		// Reseeds Unity's shared random generator from the current time in seconds so other users
		// of Random do not inherit the fixed sequence.
		UnityEngine.Random.InitState ((int)(DateTime.Now.Ticks/10000000));

		for (int i = 0; i < chars; i++)
		{
			// unpack is the inverse permutation: if pack[5] is 40, then unpack[40] is 5, so
			// unpackString(packString(x)) returns x.
			unpack[pack[i]] = (byte)i;
		}
	}

	public void set(string name, int n, bool forceMain = false)
	{
		if(disableSave)
		{
			return;
		}
		if (mode==1 && !forceMain) 
		{
			auxData.set (name, n);
		} 
		else 
		{
			// Keys get a 'C' suffix before packing. The value goes both to PlayerPrefs as packed
			// text and into the DataHash that is written to data.dat.
			string s = packString (name + 'C');

			PlayerPrefs.SetString (s, packString (n.ToString ()));
			loadData ();
			data.set (name, n);
		}
	}

	public void set(string name, float n, bool forceMain = false)
	{
		if(disableSave)
		{
			return;
		}
		if(mode==1 && !forceMain)
		{
			auxData.set( name, n);
		}
		else
		{
			string s = packString(name + 'C');

			PlayerPrefs.SetString(s, packString(n.ToString()));
			loadData();
			data.set(name, n);
		}
	}

	public void set(string name, string s, bool forceMain = false)
	{
		if(disableSave)
		{
			return;
		}
		if(mode==1 && !forceMain)
		{
			auxData.set(name, s);
		}
		else
		{
			string s2 = packString(name + 'C');

			PlayerPrefs.SetString(s2, packString(s));
			loadData();
			data.set(name, s);
		}
	}

	public void set(string name, byte[] s, bool forceMain = false)
	{
		if(disableSave)
		{
			return;
		}
		if(mode==1 && !forceMain)
		{
			auxData.set(name, s);
		}
		else
		{
			string s2 = packString(name + 'C');

			PlayerPrefs.SetString(s2, packString(Convert.ToBase64String(s)));
			loadData();
			data.set(name, s);
		}
	}

	public int getInt(string name, int n, bool forceMain = false)
	{
		if(mode==1 && !forceMain)
		{
			if(auxData.data.ContainsKey(name))
			{
				// The stored object is cast directly, so a key that holds another type throws here
				// instead of returning the default.
				return (int)auxData.data[name];
			}
			else
			{
				return n;
			}			
		}
		else
		{
			string s = packString(name + 'C');

			// The default is packed before being passed to GetString, so a missing key unpacks
			// back to n. For example, n = 7 gives "7" after the round trip, and int.Parse returns
			// 7.
			return int.Parse(unpackString (PlayerPrefs.GetString(s, packString(n.ToString()))));
		}
	}

	public float getFloat(string name, float n, bool forceMain = false)
	{
		if(mode==1 && !forceMain)
		{
			if(auxData.data.ContainsKey(name))
			{
				return (float)auxData.data[name];
			}
			else
			{
				return n;
			}			
		}
		else
		{
			string s = packString(name + 'C');

			return float.Parse(unpackString (PlayerPrefs.GetString(s, packString(n.ToString()))));
		}

	}

	public string getString(string name, string s, bool forceMain = false)
	{
		if(mode==1 && !forceMain)
		{
			if(auxData.data.ContainsKey(name))
			{
				return (string)auxData.data[name];
			}
			else
			{
				return s;
			}			
		}
		else
		{
			string s2 = packString(name + 'C');

			return unpackString (PlayerPrefs.GetString(s2, packString(s)));
		}		
	}

	public byte[] getBytes(string name, byte[] s, bool forceMain = false)
	{
		if(mode==1 && !forceMain)
		{
			if(auxData.data.ContainsKey(name))
			{
				return (byte[])auxData.data[name];
			}
			else
			{
				return s;
			}			
		}
		else
		{
			string s2 = packString(name + 'C');

			// With a null default and no stored key, null is returned. Otherwise the value is
			// decoded from Base64 after unpacking.
			if(s==null && !PlayerPrefs.HasKey(s2))
			{
				return s;
			}

			return Convert.FromBase64String(unpackString (PlayerPrefs.GetString(s2, packString(s == null ? null : Convert.ToBase64String(s)))));
		}		
	}

	public int getInt(string name, bool forceMain = false)
	{
		return getInt(name, 0, forceMain);
	}
	
	public float getFloat(string name, bool forceMain = false)
	{
		return getFloat(name, 0, forceMain);
	}
	
	public string getString(string name, bool forceMain = false)
	{
		return getString(name, string.Empty, forceMain);
	}

	public byte[] getBytes(string name, bool forceMain = false)
	{
		return getBytes(name, null, forceMain);
	}
	
	public bool hasKey(string name, bool forceMain = false)
	{
		if(mode==1 && !forceMain)
		{
			return auxData.data.ContainsKey(name);
		}
		else
		{
			string s = packString(name + 'C');
			
			return PlayerPrefs.HasKey(s);
		}
	}

	public void deleteKey(string name, bool forceMain = false)
	{
		if(disableSave)
		{
			return;
		}
		if(mode==1 && !forceMain)
		{
			// In auxiliary mode deletion does nothing. Only main data and PlayerPrefs entries are
			// removed.
			return;
		}
		else
		{
			string s = packString(name + 'C');

			PlayerPrefs.DeleteKey(s);
			loadData();
			if(data.data.ContainsKey(name))
			{
				data.data.Remove(name);
			}
		}		
	}

	public void deleteAll()
	{
		if(disableSave)
		{
			return;
		}
		if(mode==1)
		{
			auxData.data.Clear();
		}
		else
		{
			loadData();
			data.data.Clear();
			// The cleared DataHash is saved before PlayerPrefs is wiped, so the file and the prefs
			// both end up empty.
			saveData();
			PlayerPrefs.DeleteAll();
		}
	}

	public static string packString(string str)
	{
		// null packs to an empty string. unpackString also returns empty for empty input, so a
		// stored empty value and a missing one read back the same.
		if(str==null)
		{
			return string.Empty;
		}
		if(pack==null)
		{
			updatePack();
		}

		char[] cs = new char[str.Length];

		for(int i=0;i<str.Length;i++)
		{
			char c = str[i];
			if(c>=firstChar && c < firstChar + chars)
			{
				// Example: a character at offset k from 32 becomes 32 + pack[k], so the output
				// stays within the same 94-character range.
				c = (char)(firstChar + pack[c - firstChar]);
			}
			cs[i] = c;
		}

		return new string(cs);
	}

	public static string unpackString(string str)
	{
		if(string.IsNullOrEmpty(str))
		{
			return string.Empty;
		}
		if(unpack==null)
		{
			updatePack();
		}
		
		char[] cs = new char[str.Length];

		for(int i=0;i<str.Length;i++)
		{
			char c = str[i];
			if(c>=firstChar && c < firstChar + chars)
			{
				c = (char)(firstChar + unpack[c - firstChar]);
			}
			cs[i] = c;
		}
		
		return new string(cs);
	}

	public void editAuxData(Dictionary<string, object> data = null)
	{
		// Only a switch from main mode creates a new auxiliary store. Calling it again while
		// already in mode 1 keeps the current aux data and ignores the argument.
		if(mode==0)
		{
			auxData = new DataHash();
			if(data!=null)
			{
				auxData.data = data;
			}
			mode = 1;
		}
	}

	public void editNormalData()
	{
		if(mode==1)
		{
			mode = 0;
		}
	}

	/// <summary>
	/// Existing aux keys win. Only keys that are missing are copied, and auxData must already
	/// exist.
	/// </summary>
	public void concatAuxData(Dictionary<string, object> data)
	{
		foreach(KeyValuePair<string, object> v in data)
		{
			if(!auxData.data.ContainsKey(v.Key))
			{
				auxData.data[v.Key] = v.Value;
			}
		}
	}

	public bool isNormalMode()
	{
		return mode==0;
	}

	public void preload(byte[] data, bool main = false)
	{
		// The current state is saved before any replacement, so unsaved changes reach the file
		// first.
		forceSave ();
		if(main)
		{
			editNormalData();
			if(data!=null)
			{
				this.data = new DataHash ();
				MemoryStream mem = new MemoryStream (data);
				mem.Seek (0, SeekOrigin.Begin);

				this.data.data = DataHash.load (new BinaryReader(mem));
				// PlayerPrefs is rebuilt from the snapshot. Only int, float, string, long and
				// byte[] values are copied, and other types stay only in the DataHash.
				PlayerPrefs.DeleteAll();
				foreach(KeyValuePair<string, object> p in this.data.data)
				{
					if(p.Value is int)
					{
						string s = packString(p.Key + 'C');

						PlayerPrefs.SetString(s, packString(((int)p.Value).ToString()));
					}
					else if(p.Value is float)
					{
						string s = packString(p.Key + 'C');
						
						PlayerPrefs.SetString(s, packString(((float)p.Value).ToString()));
					}
					else if(p.Value is string)
					{
						string s = packString(p.Key + 'C');
						
						PlayerPrefs.SetString(s, packString((string)p.Value));
					}
					else if(p.Value is long)
					{
						string s = packString(p.Key + 'C');
						
						PlayerPrefs.SetString(s, packString(((long)p.Value).ToString()));
					}
					else if(p.Value is byte[])
					{
						string s = packString(p.Key + 'C');
						
						PlayerPrefs.SetString(s, packString(Convert.ToBase64String((byte[])p.Value)));
					}
				}		
			}
		}
		else
		{
			// editAuxData switches to mode 1 (if in mode 0), and then the aux store is replaced by
			// the deserialized snapshot when data is given.
			editAuxData(null);
			if(data!=null)
			{
				auxData = new DataHash ();
				MemoryStream mem = new MemoryStream (data);
				mem.Seek (0, SeekOrigin.Begin);
				auxData.data = DataHash.load (new BinaryReader(mem));
			}
		}
	}

	public void printData()
	{
		if(mode==0 && data!=null)
		{
			DataHash.print(data.data);
		}
		if(mode==1 && auxData!=null)
		{
			DataHash.print(auxData.data);
		}
	}

	public void posload()
	{
		StartCoroutine (_posload());
	}

	public IEnumerator _posload()
	{		
		// Saves and writes are blocked while scene 1 replaces the current one, and re-enabled one
		// frame later.
		disableSave = true;
		UnityEngine.SceneManagement.SceneManager.LoadScene (1, UnityEngine.SceneManagement.LoadSceneMode.Single);
		yield return null;
		disableSave = false;
	}

	public byte[] save()
	{
		return data.save().ToArray();
	}
}
