/*
 * Renders one mission requirement from a MissionRequireAttr. It first hides every part, then,
 * based on RequireType, shows an icon with either a remaining count or a check mark, or an icon or
 * description with a second check.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionRequire : MonoBehaviour
{
    public GameObject view;
    public GameObject quantity;
    public Text quantityText;
    public GameObject check;

    public GameObject descView;
    public Text text;
    public GameObject check2;
    public Image image;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void set(MissionRequireAttr attr)
    {
        int diff = attr.diff();
        bool valid = attr.valid();

        // Resetting first stops parts from a previous set call from staying visible.
        view.SetActive(false);
        quantity.SetActive(false);
        descView.SetActive(false);
        check.SetActive(false);
        check2.SetActive(false);


        Sprite s = attr.getSprite();
        string desc = attr.getDesc();
        switch (attr.type)
        {
            case RequireType.Monster:
            case RequireType.Item:
            case RequireType.Available:
                image.sprite = s;
                view.SetActive(true);

                // For Monster and Item, diff above zero shows the remaining amount (e.g. 3 shows
                // "3"), and zero or below shows the check. Available shows neither.
                quantity.SetActive(diff > 0 && attr.type != RequireType.Available);
                check.SetActive(diff <= 0 && attr.type != RequireType.Available);
                quantityText.text = diff.ToString();

                break;
            case RequireType.MonsterSize:
            case RequireType.Boss:
                image.sprite = s;
                view.SetActive(true);
                descView.SetActive(true);
                text.text = desc;
                check2.SetActive(valid);

                break;
            // These types show no icon, only the description and its check.
            case RequireType.AllRarity:
            case RequireType.OneOfEach:
                descView.SetActive(true);
                text.text = desc;
                check2.SetActive(valid);
                break;
        }

        // After the switch, the description is shown for every type, including types that have no
        // case.
        descView.SetActive(true);
        text.text = desc;
    }
}
