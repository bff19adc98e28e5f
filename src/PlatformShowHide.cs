using UnityEngine;
using UnityEngine.SceneManagement;

using Random = UnityEngine.Random;

public class PlatformShowHide : MonoBehaviour
{
    public bool android;
    public bool iOS;

    public GameObject[] os;

    // Use this for initialization
    void Start()
    {
        if (os == null || os.Length == 0)
        {
            gameObject.SetActive(android);
        }
        else
        {
            foreach (GameObject o in os)
            {
                o.SetActive(android);
            }
        }
    }

    /// <summary>
    /// Update is called every frame, if the MonoBehaviour is enabled.
    /// </summary>
    void Update()
    {
    }

}
