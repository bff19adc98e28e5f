/*
 * Holds one effect's state on an entity, with no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class EntityEffect {
	public int effectTurn;
	public bool isTurn;

	public int animating;
	public BattleEffect effectAnim;

	public Image icon;

	public float t;

	public EffectSnapshot snapshot;
}
