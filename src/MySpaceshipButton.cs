using UnityEngine;

public class MySpaceshipButton : MonoBehaviour {

	public GameObject button;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (Spaceships.instance.get() != null != button.activeSelf)
        {
			button.SetActive(Spaceships.instance.get() != null);
        }
	}

    public void go()
    {
		if (Spaceships.instance.bakeFinished())
        {
			MenuManager.instance.goWorldMenu();
        }
    }

    void OnEnable()
    {
        this.Update();
    }
}
