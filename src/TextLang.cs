/*
 * Text lookup through SmartLocalization's LanguageManager. A key with no text reads as the key
 * itself, so untranslated names still show (and are never empty).
 */
using SmartLocalization;

public static class TextLang
{
    public static string get(string key)
    {
        if (string.IsNullOrEmpty(key))
            return key;

        string text = LanguageManager.Instance.GetTextValue(key);
        return string.IsNullOrEmpty(text) ? key : text;
    }

    // Looks the key up inside a category ("Monsters,<name>", "Quests:<text>"); when the category
    // has no text for it, the plain key is looked up, which falls back to the key itself.
    public static string get(string category, char separator, string key)
    {
        if (string.IsNullOrEmpty(key))
            return key;

        string full = category + separator + key;
        string text = LanguageManager.Instance.GetTextValue(full);
        if (string.IsNullOrEmpty(text) || text == full)
            return get(key);
        return text;
    }
}
