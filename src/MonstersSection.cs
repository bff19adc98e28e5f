using UnityEngine;
using UnityEngine.UI;

public class MonstersSection : MonoBehaviour
{
    public string mapName;
    public Text nameText;

    // Use this for initialization
    void Start()
    {
        nameText.text = Maps.instance.get(mapName).showName;
    }

    // Update is called once per frame
    void Update()
    {
    }
}
