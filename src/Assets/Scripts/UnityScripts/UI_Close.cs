/*
 * Hides the parent GameObject, closing the panel that holds this control.
 */
using UnityEngine;

public class UI_Close : MonoBehaviour {
	public void CloseUI(){
		transform.parent.gameObject.SetActive (false);
	}
}
