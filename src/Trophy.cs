using UnityEngine;

public class Trophy : MonoBehaviour {
    public int i;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    if(GetComponent<Renderer>().enabled != TrophyManager.instance.isActive(i))
        {
            GetComponent<Renderer>().enabled = TrophyManager.instance.isActive(i);
        }
	}
}
