/*
 * Holds inspector flags, an ItemType and a MonsterSection describing what kind of list this is.
 * Its Start and Update are empty, so it acts purely as data.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemList : MonoBehaviour
{
    public bool isItem;
    public bool isObject;
    public ItemType type;

    [Space]
    public bool isMonster;

    public MonsterSection section;

    [Space]
    public bool isWeapon;

    [Space]
    public bool isSpaceship;

    [Space]
    public bool isSpell;

    [Space]
    public bool isSkin;

    [Space]
    public bool isBag;

    [Space]
    public bool isCraft;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
