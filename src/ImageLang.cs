/*
 * Each time the object is enabled, picks the pt sprite when the system language is Portuguese and
 * the en sprite otherwise.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ImageLang : MonoBehaviour
{

    public Sprite pt;
    public Sprite en;

    // Use this for initialization
    void Start()
    {

    }

    private void OnEnable()
    {
        if (Application.systemLanguage == SystemLanguage.Portuguese)
        {
            GetComponent<SpriteRenderer>().sprite = pt;
        }
        else
        {
            GetComponent<SpriteRenderer>().sprite = en;
        }
    }

}
