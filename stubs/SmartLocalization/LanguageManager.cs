// Stand-in for the SmartLocalization plug-in's LanguageManager, a small working replacement:
// ChangeLanguage loads the language's texts from Localization/<language>.json in the data folder
// when that file exists (none is shipped); a key with no text reads as the key itself.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace SmartLocalization
{
    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

    public class LanguageManager : MonoBehaviour
    {
        static LanguageManager instance;
        Dictionary<string, string> texts = new Dictionary<string, string>();

        public event ChangeLanguageEventHandler OnChangeLanguage;

        public static bool HasInstance { get { return instance != null; } }

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null) instance = new GameObject("LanguageManager").AddComponent<LanguageManager>();
                return instance;
            }
        }

        public string GetTextValue(string key)
        {
            return key != null && texts.TryGetValue(key, out string text) ? text : key;
        }

        public void ChangeLanguage(string language)
        {
            string file = Path.Combine(Application.persistentDataPath, "Localization", language + ".json");
            texts = File.Exists(file)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
                : new Dictionary<string, string>();
            OnChangeLanguage?.Invoke(this);
        }
    }
}
