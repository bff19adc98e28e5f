using UnityEngine;

public class HideInEdit : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    if(SpaceshipScreenManager.isEdit && this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(false);
        }
	}

    private void OnEnable()
    {
        Update();
    }
}
