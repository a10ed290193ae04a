/*
 * On the owning client, files a newly spawned networked object into manager lists by its tag, then
 * announces its name through a static event. NPCs, weapons and flags each go to their own stat
 * lists, and NPCs and weapons also get a UI list button. Any other tag is treated as a building.
 * Subscribers to addedBuilding run after the lists are filled.
 */
using UnityEngine;
using UnityEngine.UI;

public class RegisterBuild : Photon.MonoBehaviour 
{
    public string buildingName;


    public delegate void BuildingAdded(string bldgName);
    /// <summary>
    /// Static, so one subscription hears every registration; it is raised once per registered
    /// object.
    /// </summary>
    public static event BuildingAdded addedBuilding;
    
    
	// Use this for initialization
	void Start () 
    {
        // Objects owned by other clients register nothing and raise no event.
        if (photonView.isMine == false)
        {
            return;
        }
        if (gameObject.tag == "NPC")
        {
            // NPCs check the parent's PhotonView. Disabling this component doesn't stop the
            // registration lines that follow, which run either way.
            if (transform.parent.GetComponent<PhotonView>().isMine == false)
            {
                this.enabled = false;
            }
                Stats_Manager.singleton.NPCList.Add(gameObject.GetComponent<NPCStats>());
                Stats_Manager.singleton.npcNavList.Add(gameObject.GetComponent<NavMeshAgent>());
                NPCManager.singleton.npcList.Add(gameObject);
                AssetPlacement.singleton.NPCList.GetComponent<UI_List>().MakeButtonList(gameObject.tag, gameObject);
            }
            else if (gameObject.tag == "Weapon")
            {
                if (GetComponent<PhotonView>().isMine == false)
                {
                    this.enabled = false;
                }
                Stats_Manager.singleton.weaponStatsList.Add(gameObject.GetComponent<NPCStats>());
                Stats_Manager.singleton.catScriptList.Add(gameObject.GetComponent<CatapultScript>());
                Stats_Manager.singleton.weaponNavList.Add(gameObject.GetComponent<NavMeshAgent>());
                UI_WeaponManager.singleton.weaponList.Add(gameObject);
                AssetPlacement.singleton.WeaponsList.GetComponent<UI_List>().MakeButtonList(gameObject.tag, gameObject);
        }
        else if (gameObject.tag == "Flag")
        {
            if (GetComponent<PhotonView>().isMine == false)
            {
                this.enabled = false;
            }
                Stats_Manager.singleton.flagStatsList.Add(gameObject.GetComponent<FlagRange>());
        }
        else
        {
            if (GetComponent<PhotonView>().isMine == false)
            {
                this.enabled = false;
            }

            Stats_Manager.singleton.buildingStatsList.Add(gameObject.GetComponent<BuildingStats>());
            UI_BuildingManager.singleton.buildingList.Add(gameObject);
        }
        
        //called on placement of an asset so the asset management targets can be updated
        if (buildingName == string.Empty)
        {
            // Falls back to the GameObject's name, which for instantiated prefabs may carry
            // Unity's "(Clone)" suffix.
            buildingName = gameObject.name;
        }
        // Checked for null because the event is null while it has no subscribers.
        if (addedBuilding != null)
        {
            addedBuilding(buildingName);
        }
    }
}
