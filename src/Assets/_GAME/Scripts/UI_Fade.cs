using UnityEngine;
using UnityEngine.EventSystems;

public class UI_Fade : MonoBehaviour
{
	EventSystem eventSystem;

	// Use this for initialization
	void Start ()
	{
		
	}

	// Update is called once per frame
	void Update ()
	{
	}
}
