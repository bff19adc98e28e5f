using UnityEngine;

//To use in case like DEMO version, when a button will be released in the next update
public class CommingSoon : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void press()
    {
        MsgManager.show(TextLang.get("comming_soon"), MsgMode.Msg);
    }
}
