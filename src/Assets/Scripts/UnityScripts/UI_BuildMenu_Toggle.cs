/*
 * Watches the Animator's OpenBuild bool and, on each change, toggles the flag area and raises the
 * static BuildMenuOpen event with the new state.
 */
using UnityEngine;

public class UI_BuildMenu_Toggle : MonoBehaviour {
	static UI_BuildMenu_Toggle s_singleton;
	public static UI_BuildMenu_Toggle singleton {
		get {
			if (s_singleton == null) {
				s_singleton = FindObjectOfType<UI_BuildMenu_Toggle> ();
			}
			return s_singleton;
		}
	}

	public static event BuildMenuOn BuildMenuOpen;
	public delegate void BuildMenuOn(bool isOpen);
	public Flag_Area_Toggle flagToggle;
	public Animator _animator;
	bool isOpen = false;

	void Update(){
		// isOpen starts false, so an animator that begins with OpenBuild true fires once on the
		// first frame.
		if (_animator.GetBool ("OpenBuild") != isOpen) {
			ToggleBuildMenu (_animator.GetBool ("OpenBuild"));
			isOpen = _animator.GetBool ("OpenBuild");
		}
	}

	void ToggleBuildMenu(bool isOn){
		flagToggle.ToggleFlagArea (isOn);
		if (BuildMenuOpen != null) {
			BuildMenuOpen (isOn);
		}
	}
}
