using UnityEngine;
using UnityEngine.UI;

public class UI_Key_Bindings : MonoBehaviour
{
	public KeyCode testKey = KeyCode.W;

	// Use this for initialization
	void Start ()
	{
		
	}

	// Update is called once per frame
	void Update ()
	{
	}

	public void ChangeKeyCode (KeyCode keyToChange, KeyCode newCode)
	{
		keyToChange = newCode;
	}

}
