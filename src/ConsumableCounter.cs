using UnityEngine;
using UnityEngine.UI;

public class ConsumableCounter : MonoBehaviour
{
    public Text timeText;
    public Image image;
    private ConsumableValues b;
    private System.DateTime t0;

    void Update()
    {
        System.TimeSpan dif = t0.Subtract(System.DateTime.Now);
        timeText.text = dif.Minutes + ":" + dif.Seconds.ToString("00");
        if(dif.TotalSeconds <= 0)
        {
            ConsumableManager.useGroup[b.group] = null;
            Destroy(gameObject);
        }
    }

    public void build(string name)
    {
        this.b = ItemsAttrs.instance.get(name).o.GetComponent<ConsumableValues>();
        t0 = System.DateTime.Now.Add(System.TimeSpan.FromSeconds(b.duration));
        image.sprite = ItemsAttrs.instance.get(name).getSprite();
        ConsumableManager.useGroup[b.group] = b;
    }
}
