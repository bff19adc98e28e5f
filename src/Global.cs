/*
 * Keeps its GameObject alive across scene loads.
 */
using UnityEngine;

public class Global : MonoBehaviour {

    private void Awake() {
        DontDestroyOnLoad(gameObject);
    }

    private void Update() {

    }
}
