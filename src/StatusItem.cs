/*
 * Shows one player status value and spends a point on it. Update rewrites the localized label only
 * when the value changes; add checks canAddStatusValue first.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatusItem : MonoBehaviour
{
    public PlayerStatus status;
    public Text text;
    int lastPoints = -1;

    void Update()
    {
        int points = Player.instance.getStatusValue(status);
        if (lastPoints != points)
        {
            // The label key is status_ plus the lower-cased enum name.
            text.text = TextLang.get("status_" + status.ToString().ToLower()) + ": " + points.ToString();
            lastPoints = points;
        }
    }

    public void add()
    {
        if (Player.instance.canAddStatusValue(status))
            Player.instance.addStatusValue(status);

    }

    void OnEnable()
    {
        lastPoints = -1;
    }
}
