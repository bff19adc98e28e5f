/*
 * Holds slot i in EditableLayers while enabled and clears that slot when disabled.
 */
using UnityEngine;

public class EditableLayer : MonoBehaviour
{
    public int i;

    void Start()
    {
        
    }

    void Update()
    {
    }

    void OnEnable()
    {
        EditableLayers.add(this);
    }
    void OnDisable()
    {
        EditableLayers.remove(this);
    }
}
