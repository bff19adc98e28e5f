using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ShowAtNight : MonoBehaviour
{

    public bool invert;

    public GameObject o;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        bool b = (invert) ? !TimeSystem.isNight() : TimeSystem.isNight();

        if (o == null)
        {
            GetComponent<Renderer>().enabled = b;
        }
        else
        {
            o.SetActive(b);
        }
    }


}
