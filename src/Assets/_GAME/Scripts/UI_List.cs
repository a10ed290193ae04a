using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UI_List : MonoBehaviour
{
	public List<GameObject> GOList = new List<GameObject>();

	public ListType listType;

	public List<GameObject> NPCButtonList = new List<GameObject> ();
	public List<GameObject> WeaponButtonList = new List<GameObject> ();

	public GameObject NPCButton;
	public GameObject BuildingButton;
	public GameObject WeaponsButton;

	// enum type to check the list of what type of menu we're building
	public enum ListType
	{
		NPC,
		Weapons,
		Buildings
	}

	#region Functions
	/// <summary>
	/// Buttons are rebuilt each time the list is enabled.
	/// </summary>
	void OnEnable ()
	{
		GetGOList ();
		MakeButtonList ();
	}

	// use this after we build something new
	public void AddButtons ()
	{
		GetGOList ();
		MakeButtonList ();
	}


	void GetGOList ()
	{
		switch (listType) {
		case (ListType.NPC):
			// Assigns the manager's list itself, not a copy.
			GOList = NPCManager.singleton.npcList;
			break;
		case (ListType.Buildings):
			GOList = UI_BuildingManager.singleton.buildingList;
			break;
		case (ListType.Weapons):
			GOList = UI_WeaponManager.singleton.weaponList;
			break;
		default:
			break;
		}
	}

	// adding a new button to the top "NPC" section - call this function to make a new one.
	public void MakeButtonList (string GOType, GameObject go)
	{
		// Only "NPC" and "Weapon" make a button; any other type does nothing.
		switch (GOType) {
		case "NPC":
			GameObject button = Instantiate (NPCButton) as GameObject;
			button.transform.SetParent (this.transform, false);
			button.GetComponent<UI_Menu_Select> ().GO = go;
			NPCButtonList.Add (button);
			break; 
		case "Weapon":
			GameObject button2 = Instantiate (WeaponsButton) as GameObject;
			button2.transform.SetParent (this.transform, false);
			button2.GetComponent<UI_Menu_Select> ().GO = go;
			WeaponButtonList.Add (button2);
			break; 
		default:
			break;
		}


	}

	//this is an override - going to try to make the menu calls without having to rebuild every new item
	void MakeButtonList ()
	{
		switch (listType) {
		case ListType.NPC:

			foreach (GameObject go in NPCButtonList) {
				// Existing buttons are destroyed before one new button is made per item.
				Destroy (go);
			}
			foreach (GameObject go in GOList) {
				GameObject button = Instantiate (NPCButton) as GameObject;
				button.transform.SetParent (this.transform, false);
				button.GetComponent<UI_Menu_Select> ().GO = go;
				NPCButtonList.Add (button);
			}
			break;
		// No buttons are built for buildings.
		case  ListType.Buildings:
			break; 
		case ListType.Weapons:
			foreach (GameObject go in WeaponButtonList) {
				Destroy (go);
			}
			foreach (GameObject go in GOList) {
				GameObject button = Instantiate (WeaponsButton) as GameObject;
				button.transform.SetParent (this.transform, false);
				button.GetComponent<UI_Menu_Select> ().GO = go;
				WeaponButtonList.Add (button);
			}
			break;
		default:
			break;
		}

	}
}
#endregion
