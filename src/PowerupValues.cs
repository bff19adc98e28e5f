/*
 * Holds inspector settings for a power-up: its type and whether one use consumes it.
 */
using UnityEngine;

public class PowerupValues : MonoBehaviour
{
    public PowerupType type;
    public bool oneUse = true;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
