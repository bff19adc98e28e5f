/*
 * A marker for a player who fell in PVP. It counts toward the arena's skull limit while it exists
 * and disappears when its animation ends. A click replays the stored battle, if there is one.
 */
using UnityEngine;

public class PVPSkull : MonoBehaviour {

    /// <summary>
    /// Set at runtime by PVPArena.playerDeath and never serialized.
    /// </summary>
    [System.NonSerialized]
    public string playerName;
    [System.NonSerialized]
    public BattleReplay replay;
    public GameObject sprite;


	/// <summary>
	/// Registration depends on PVPArena.instance being set when the skull starts.
	/// </summary>
	private void Start() {
        if (PVPArena.instance != null) {
            PVPArena.instance.addSkull(this);
        }
	}

	private void OnDestroy() {
        if (PVPArena.instance != null) {
            PVPArena.instance.removeSkull(this);
        }
	}

	public void Update() {
        Animator anim = sprite.GetComponent<Animator>();
        if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1) {
            TileMapLayer tml = (TileMapLayer)GetComponent<TileObject>().map;
            tml.removeObject(GetComponent<TileObject>());
            Destroy(gameObject);
        }
    }

    public void OnClick() {
        if(replay != null) {
            MonsterCatchManager.replayHunt(replay);
        }
    }

}
