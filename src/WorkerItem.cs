/*
 * Shows a worker's hourly output, read from the worker object of the sibling Item's entry.
 */
using UnityEngine;

using UnityEngine.UI;
public class WorkerItem : MonoBehaviour
{
    public Text speedText;

    void Start()
    {
    }

    void OnEnable()
    {
        Item item = GetComponent<Item>();
        WorkerObject worker= ItemsAttrs.instance.get(item.name).o.GetComponent<WorkerObject>();
        // Example: huntSpeed 0.5 and capacity 2 give 0.5*2*60 = 60 per hour, truncated to an int.
        speedText.text = (int)(worker.huntSpeed * worker.capacity * 60) + "/" + TextLang.get("hour");
        
    }
}
