/*
 * Holds inspector-set object placement feedback: place and rotate sounds, tints for dragged items
 * in normal, valid or invalid spots, tints for normal and selected objects, and the alpha for
 * other objects.
 */
using UnityEngine;

public class ManagerValues : MonoBehaviour
{
    public AudioSource placeSound;
    public AudioSource rotateSound;
    public Color itemDragNormalColor = Color.white;
    public Color itemDragValidColor = Color.green;
    public Color itemDragInvalidColor = Color.red;
    public Color objectNormalColor = Color.white;
    public Color objectSelectColor = Color.blue;
    public float othersObjectsAlpha = 0.5f;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
