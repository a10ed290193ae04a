/*
 * Holds a scene-wide list of building GameObjects, reached through a lazily found and cached
 * singleton.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_BuildingManager : MonoBehaviour {
	static UI_BuildingManager s_singleton;
	public static UI_BuildingManager singleton {
		get {
			if (s_singleton == null) {
				s_singleton = FindObjectOfType<UI_BuildingManager> ();
			}
			return s_singleton;
		}
	}
	public List<GameObject> buildingList = new List<GameObject>();
    
}
