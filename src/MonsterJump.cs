/*
 * A short-lived monster sprite on the map. It removes itself from its tile layer when its
 * animation ends, or when clicked. A click starts a normal hunt, or a PVP battle for the names
 * "PVP-Event" and "PVP", unless the tutorial's DisableHunt trigger is set.
 */
using UnityEngine;

public class MonsterJump : MonoBehaviour {

    public string monsterName;
    public GameObject sprite;

	private void Start() {
		
	}

	private void Update() {
        Animator anim = sprite.GetComponent<Animator>();
        // Reaching normalized time 1 on layer 0 means the appearance has played out, so the object
        // leaves the layer before it is destroyed.
        if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1) {
            TileMapLayer tml = (TileMapLayer)GetComponent<TileObject>().map;
            tml.removeObject(GetComponent<TileObject>());
            Destroy(gameObject);
        }
	}

    public void OnClick() {
        if (TutorialManager.instance.hasTrigger("DisableHunt")) {
            return;
        }
        if (monsterName.Equals("PVP-Event")) {
            MultiplayerBattleManager.instance.StartBattle(true);
        } else if (monsterName.Equals("PVP")) {
            MultiplayerBattleManager.instance.StartBattle(false);
        } else {
            MonsterCatchManager.startHunt(monsterName);
        }
        TileMapLayer tml = (TileMapLayer)GetComponent<TileObject>().map;
        tml.removeObject(GetComponent<TileObject>());
        Destroy(gameObject);
    }

}
