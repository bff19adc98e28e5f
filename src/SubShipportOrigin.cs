/*
 * Empty marker; SubShipport's Awake looks for it to reserve subship sorting orders.
 */
using UnityEngine;

public class SubShipportOrigin : MonoBehaviour {

    private void Start () {
    }
	
    private void Update () {

	}
}
