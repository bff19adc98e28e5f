/*
 * Forwards its OnClick call to the configured onClick event.
 */
using UnityEngine;
using UnityEngine.Events;

public class MapButton : MonoBehaviour {

    public UnityEvent onClick;

    private void Start() {
		
	}

	private void Update() {
		
	}

    private void OnClick() {
        onClick.Invoke();
    }

}
