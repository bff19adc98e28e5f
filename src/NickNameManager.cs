/*
 * Keeps a static handle to itself and reads or writes the nickname shown in its Text label.
 */
using UnityEngine;
using UnityEngine.UI;

public class NickNameManager : MonoBehaviour
{
	public static NickNameManager instance;
	public Text name;

	bool active;

	void Awake()
	{
		instance = this;
	}

	void Update()
	{
	
	}

	void OnEnable()
	{
		Update();
	}

	public void set(string s)
	{
		name.text = s;
	}

	public string get()
	{
		return name.text;
	}

	public void show()
	{
		active = true;
	}

	public void hide()
	{
		active = false;
	}
}
