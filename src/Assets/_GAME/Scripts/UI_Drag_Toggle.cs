/*
 * Flips both icons' active states together, so one call swaps which icon shows when exactly one
 * starts active.
 */
using UnityEngine;

public class UI_Drag_Toggle : MonoBehaviour {

	public GameObject lockedIcon;
	public GameObject unLockedIcon;


	// Use this for initialization
	void Start () 
	{
	
	}


	public void ToggleDrag()
	{
		unLockedIcon.SetActive (!unLockedIcon.GetActive ());
		lockedIcon.SetActive (!lockedIcon.GetActive ());
	}
}
