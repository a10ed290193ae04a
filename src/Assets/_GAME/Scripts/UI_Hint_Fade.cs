/*
 * Shows and hides a hint box. Start hides it and only then sets isReady to true.
 */
using UnityEngine;

public class UI_Hint_Fade : MonoBehaviour {

	private static UI_Hint_Fade s_singleton;
	public static UI_Hint_Fade singleton {
		get {
			if (s_singleton == null) {
				s_singleton = GameObject.FindObjectOfType<UI_Hint_Fade>();
			}
			return s_singleton;
		}
	}

	// the box that pops up with the hint text
	public GameObject hintBox;

	public bool isReady;

	void Start ()
	{
		hintBox.SetActive (false);
		isReady = true;
	}

	public void PopUp ()
	{
		hintBox.SetActive (true);
	}

	public void PopDown ()
	{
		hintBox.SetActive (false);
	}
}
