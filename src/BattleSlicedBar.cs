/*
 * The timing bar of the attack mini-game. Its marker is a BattleCrazyBar (a value wandering
 * between 0 and range at changing speeds, in unscaled time); the bar is cut into slices near its
 * top end, and get() tells which slice the marker is in: 0 miss, 1-3 partial, 4 perfect. A
 * nimbler target (agility, the opponent's dodge chance) narrows the slices and speeds the marker.
 */
using UnityEngine;

public class BattleSlicedBar : MonoBehaviour {

	public BattleCrazyBar bar;

	// Where slices 1 to 4 start, as fractions of the bar.
	public float[] slices = { 0.3f, 0.55f, 0.8f, 0.95f };
	// Optional: one view per slice, drawn from its start to the end of the bar.
	public BarView[] sliceViews;
	public float range = 100f;
	public float maxAgility = 0.5f;

	private float[] actual;

	// speedFactor: the marker's starting speed, as a factor of its normal speed.
	public void play(float agility, float speedFactor) {
		float a = Mathf.Clamp(agility, 0f, maxAgility);
		actual = new float[slices.Length];
		for (int i = 0; i < slices.Length; i++) {
			actual[i] = 1f - (1f - slices[i]) * (1f - a);
			if (sliceViews != null && i < sliceViews.Length && sliceViews[i] != null) {
				sliceViews[i].Build(1f - actual[i]);
			}
		}
		bar.start(0f, range, 1f + a);
		bar.play(0f, speedFactor);
	}

	public void stop() {
		bar.stop(get() == 4 ? 3 : 0);
	}

	public int get() {
		if (actual == null || bar.maxValue <= bar.minValue) return 0;
		float v = (bar.value - bar.minValue) / (bar.maxValue - bar.minValue);
		int slice = 0;
		for (int i = 0; i < actual.Length && i < 4; i++) {
			if (v >= actual[i]) slice = i + 1;
		}
		return slice;
	}
}
