/*
 * Hides its own GameObject when ClickToDismiss is called.
 */
using UnityEngine;

public class UI_ClickToDismiss : MonoBehaviour {
	public void ClickToDismiss(){
		gameObject.SetActive (false);
	}
}
