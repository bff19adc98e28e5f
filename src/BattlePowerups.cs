/*
 * The potion buttons of a battle: the PowerupUseItems under it (each names its item and calls
 * MonsterCatchManager.usePowerup). build() readies them for a new battle.
 */
using UnityEngine;

public class BattlePowerups : MonoBehaviour {

	public void build() {
		foreach (var item in GetComponentsInChildren<PowerupUseItem>(true)) {
			item.build();
		}
	}
}
