/*
 * A barrier guarding one map area, shown from the current map's unlocked level. On Start it
 * registers with the map so Map can open all doors of an area together. A door with an Animator
 * plays "Open" and reports progress through isAnim. Without one, it swaps locked and unlocked
 * objects instead, and those objects need no animation wait.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapDoor : MonoBehaviour {

    public int area;
    public Transform center;

    public GameObject door;

    public GameObject locked;
    public GameObject unlocked;

    private Animator anim;

    private void Start() {
        // Needs Maps to have a current map already, since it registers there and reads that map's
        // values.
        Maps.instance.getMap().addDoor(this);
        if(door != null) {
            anim = door.GetComponent<Animator>();
            print(Maps.instance.get().name + ", " + Maps.instance.get().areaUnlocked + ", " + area);
            // The door object stays visible only while its area is above the unlocked level.
            door.SetActive(Maps.instance.get().areaUnlocked < area);
        } else {
            locked.SetActive(Maps.instance.get().areaUnlocked < area);
            unlocked.SetActive(Maps.instance.get().areaUnlocked >= area);
        }
	}

    public void open() {
        if(door != null) {
            anim.Play("Open");
        } else {
            locked.SetActive(Maps.instance.get().areaUnlocked < area);
            unlocked.SetActive(Maps.instance.get().areaUnlocked >= area);
        }
    }

    public bool isAnim() {
        if(door != null) {
            // The animation counts as running until layer 0 reaches a normalized time of 1.
            return anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1;
        }
        return false;
    }

}
