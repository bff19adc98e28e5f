/*
 * On click, opens the roulette screen with this button's sprite, rewards and value.
 */
using UnityEngine;
using UnityEngine.UI;

public class RouletteButton : MonoBehaviour {

    public Sprite sprite;
    public RewardAttr[] rewards;
    public int value;

	private void Start() {
		
	}

	private void Update() {
		
	}

    private void OnClick() {
        RouletteScreen.show(sprite, rewards, value);
    }

}
