/*
 * Holds one trophy's inspector data: its sprite, text key and linked item name.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class TrophyAttrs
{
    public Sprite sprite;
    public string text;
    public string itemName;

    public TrophyAttrs()
    {
        
    }
}
