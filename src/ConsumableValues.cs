/*
 * Holds a consumable's inspector-set group, type, rarity, duration and boost.
 */
using UnityEngine;

public class ConsumableValues : MonoBehaviour {

	public int group;
	public ConsumableType type;
	public MonsterRarity rarity;
	public float duration;
	public int boost = 100;

	void Start() {}
}
