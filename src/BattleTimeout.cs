/*
 * The turn timer of online battles, in unscaled time (battles stop scaled time). timeout() is
 * false unless started, and true once when the time runs out; the battle then passes the turn.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleTimeout : MonoBehaviour {

	public float seconds = 20f;
	public Text text;
	public BarView bar;

	private bool running;
	private float startTime;

	void Update () {
		if (!running) return;
		float left = Mathf.Max(0f, seconds - (Time.unscaledTime - startTime));
		if (text != null) text.text = Mathf.CeilToInt(left).ToString();
		if (bar != null) bar.Build(left / seconds);
	}

	public void build() {
		running = false;
		gameObject.SetActive(false);
	}

	public void start() {
		running = true;
		startTime = Time.unscaledTime;
		gameObject.SetActive(true);
		Update();
	}

	public void stop() {
		running = false;
		gameObject.SetActive(false);
	}

	public bool timeout() {
		if (!running || Time.unscaledTime - startTime < seconds) return false;
		stop();
		return true;
	}
}
