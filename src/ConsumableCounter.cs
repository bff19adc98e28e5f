/*
 * Countdown badge for an active consumable: build takes its group slot and sets the end time, and
 * Update shows minutes and seconds left, then frees the slot and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConsumableCounter : MonoBehaviour
{
    public Text timeText;
    public Image image;
    private ConsumableValues values;
    private System.DateTime endTime;

    void Update()
    {
        System.TimeSpan dif = endTime.Subtract(System.DateTime.Now);
        // For example, 90 seconds left reads "1:30".
        timeText.text = dif.Minutes + ":" + dif.Seconds.ToString("00");
        if(dif.TotalSeconds <= 0)
        {
            ConsumableManager.useGroup[values.group] = null;
            Destroy(gameObject);
        }
    }

    public void build(string name)
    {
        this.values = ItemsAttrs.instance.get(name).o.GetComponent<ConsumableValues>();
        endTime = System.DateTime.Now.Add(System.TimeSpan.FromSeconds(values.duration));
        image.sprite = ItemsAttrs.instance.get(name).getSprite();
        ConsumableManager.useGroup[values.group] = values;
    }
}
