/*
 * Scene singleton holding a list of weapon objects, found in the scene on first access.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_WeaponManager : MonoBehaviour {
	static UI_WeaponManager s_singleton;
	public static UI_WeaponManager singleton {
		get {
			if (s_singleton == null) {
				s_singleton = FindObjectOfType<UI_WeaponManager> ();
			}
			return s_singleton;
		}
	}
	public List<GameObject> weaponList = new List<GameObject>();
    
}
