/*
 * When enabled, gives the main camera this renderer's bounds as its pan limits, without moving the
 * camera.
 */
using UnityEngine;

public class Landscape : MonoBehaviour {
    public Renderer limits;

	private void Start () {
	
	}

    private void Update() {

    }

    private void OnEnable() {
        MainCamera.set(limits.bounds, false);
    }
}
