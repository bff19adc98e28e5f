/*
 * Keeps a UI Text showing localizedKey's translation in the current language.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

namespace SmartLocalization.Editor
{
	[RequireComponent(typeof(Text))]
    public class LocalizedText : MonoBehaviour
    {
        Text textObject;

        //This is the main localized key. Other localized Components should have a version of this but for their specific type
        public string localizedKey = "INSERT_KEY_HERE";

        void Start()
        {
            textObject = GetComponent<Text>();
            LanguageManager languageManager = LanguageManager.Instance;
            // The subscription makes later language switches refresh the text, and the direct call
            // sets the first value.
            languageManager.OnChangeLanguage += new ChangeLanguageEventHandler(OnChangeLanguage);

            OnChangeLanguage(languageManager);
        }

        void OnDestroy()
        {
            // Unsubscribes only while a manager still exists, so a destroyed label gets no later
            // language callbacks.
            if (LanguageManager.HasInstance) 
            {
                LanguageManager.Instance.OnChangeLanguage -= new ChangeLanguageEventHandler(OnChangeLanguage);
            }
        }

        void OnChangeLanguage(LanguageManager languageManager) 
        {
            // The text is read from the singleton rather than the passed manager.
            textObject.text = LanguageManager.Instance.GetTextValue(localizedKey);
        }
    }
}
