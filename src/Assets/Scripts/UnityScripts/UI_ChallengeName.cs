/*
 * Sets the label to the GameObject's name, also while in the editor.
 */
using UnityEngine;
using UnityEngine.UI;
[ExecuteInEditMode]
public class UI_ChallengeName : MonoBehaviour {
	public Text label;
	void Start () {
		if (label != null) {
			label.text = gameObject.name;
		}
	}


}
