/*
 * Component with empty Awake and Start callbacks that does nothing.
 */
using UnityEngine;

public class Corrections : MonoBehaviour {

    // Use this for initialization
    void Awake () {
		
	}

    void Start()
    {
        
    }
}
