/*
 * Queues catapult and ballista builds for a construction yard and spawns them over the network.
 * Presses on buttons 3 and 4 of the shared building panel raise the queue counts, but only when
 * workers are assigned. Update fires the matching Animator trigger while a count is positive and
 * its building flag is clear, and hands the counts to BuildingStats as inventory. AddCatapult and
 * AddBallista instantiate the unit at buildPoint and give it movePoint as a waypoint. Button
 * handlers are rebound every frame while selected and removed otherwise.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ConstructionYard : MonoBehaviour {

	public BuildingStats building;
	public float buildingSpeed = 0.3f;
	public Animator animator;
	int numWorkers;
	List<GameObject> workers = new List<GameObject>();
	public GameObject buildPoint;
	public Transform movePoint;
	public List<GameObject> jobPointGO = new List<GameObject>();
	public List<jobPoint> jp = new List<jobPoint>();
	public GameObject catPrefab;
	public int catToBuild;
	public bool buildingCat;
	public GameObject balPrefab;
	public int balToBuild;
	public bool buildingBal;
	WaitForSeconds wait = new WaitForSeconds(0.1f);
	private bool waiting;
	public List<Inventory> inventoryList = new List<Inventory>();

	void Start ()
	{
		building = GetComponent<BuildingStats> ();
		animator = GetComponent<Animator> ();
		// Snapshot taken once at start; later worker changes live in BuildingStats.curWorkers,
		// which the queue methods read.
		numWorkers = building.curWorkers;
		Inventory catItem = new Inventory();
		Inventory balItem = new Inventory();
		catItem.itemName = "Catapults";
		catItem.itemAmount = 0;
		balItem.itemName = "Ballista";
		balItem.itemAmount = 0;
		// Index 0 must be catapults and index 1 ballistae, because Update writes the counts by
		// position.
		inventoryList.Add(catItem);
		inventoryList.Add(balItem);
		// Converts each job point object into a jobPoint record holding only its position.
		for (int i = 0; i < jobPointGO.Count; i++)
		{
			jobPoint jpTemp = new jobPoint();
			jpTemp.location = jobPointGO[i].transform.position;
			jp.Add(jpTemp);
		}
	}

	// Update is called once per frame
	void Update ()
	{
		// Fires the trigger on every frame while the count is positive and buildingCat is false.
		if (catToBuild > 0 && !buildingCat)
		{
			BuildCatapult ();
		}
		if (balToBuild > 0 && !buildingBal)
		{
			BuildBallista ();
        }
        inventoryList[0].itemAmount = catToBuild;
        inventoryList[1].itemAmount = balToBuild;
        // Hands over this same list object, so the building panel's inventory shows the live queue
        // counts.
        building.inventoryList = inventoryList;
        if (building.isSelected)
        {
            ButtonControl();
        }
        else
        {
            RemoveHooks();
        }
	}

    void ButtonControl()
    {
        // Removing before adding keeps each handler subscribed at most once, even though this runs
        // every frame.
        RemoveHooks();
        if (building.canBuild3)
        {
            UI_Bldg_Hooks.singleton.button3Event += AddCatapultQueue;
            UI_Bldg_Hooks.singleton.button3.SetActive(true);
            UI_Bldg_Hooks.singleton.but3Icon.sprite = building.button3Image;
            UI_Bldg_Hooks.singleton.but3ToolTip.text = building.toolTip3;
        }

        if (building.canBuild4)
        {
            UI_Bldg_Hooks.singleton.button4Event += AddBallistaQueue;
            UI_Bldg_Hooks.singleton.button4.SetActive(true);
            UI_Bldg_Hooks.singleton.but4Icon.sprite = building.button4Image;
            UI_Bldg_Hooks.singleton.but4ToolTip.text = building.toolTip4;
        }
    }

    void RemoveHooks()
    {

        UI_Bldg_Hooks.singleton.button3Event -= AddCatapultQueue;
        UI_Bldg_Hooks.singleton.button4Event -= AddBallistaQueue;
    }

	void AddCatapultQueue()
	{
        // Queuing needs at least one assigned worker; otherwise it plays an error sound and shows
        // a hint.
        if (building.curWorkers != 0)
        {
            // The 0.1 s cooldown allows at most one queue addition per 0.1 s.
            if (!waiting)
            {
                catToBuild++;
                StartCoroutine(Waiting());
            }
        }
        else
        {
            UI_Audio.singleton.PLayError();
            UI_HintPopUp.singleton.AddHint("No Workers Assigned to Construction Yard", true);
        }
	}

	void AddBallistaQueue()
	{
        if (building.curWorkers != 0)
        {
            if (!waiting)
            {
                balToBuild++;
                StartCoroutine(Waiting());
            }
        }
        else
        {
            UI_Audio.singleton.PLayError();
            UI_HintPopUp.singleton.AddHint("No Workers Assigned to Construction Yard", true);
        }
    }

	void BuildCatapult()
	{
		animator.SetTrigger ("BuildCatapult");
	}

	void BuildBallista()
	{
		animator.SetTrigger ("BuildBallista");
	}

	public bool AddCatapult()
	{
		if (catPrefab != null)
		{
			// Spawned across the network by prefab name in group 0, then sent toward movePoint.
			GameObject cat = PhotonNetwork.Instantiate (catPrefab.name, buildPoint.transform.position, buildPoint.transform.rotation, 0);
			cat.GetComponent<Weapon_Move> ().AddWaypoint (movePoint.position);
			cat.name = "Catapult";
			return true;
		}
		return false;
	}

	public bool AddBallista()
	{
		if (balPrefab != null)
		{
			GameObject bal = PhotonNetwork.Instantiate (balPrefab.name, buildPoint.transform.position, buildPoint.transform.rotation, 0);
			bal.GetComponent<Weapon_Move> ().AddWaypoint (movePoint.position);
			bal.name = "Ballista";
			return true;
		}
		return false;
	}

	IEnumerator Waiting()
	{
		waiting = true;
		yield return wait;
		waiting = false;
	}

	/// <summary>
	/// Checks capacity against BuildingStats but records the worker only in this local list,
	/// returning false when full.
	/// </summary>
	public bool AddWorker (GameObject worker)
	{
		if (building.curWorkers < building.maxWorkers)
		{
			workers.Add(worker);
			return true;
		}
		Debug.Log ("Too many Workers");
		return false;
	}

}

/// <summary>
/// A work location with its assigned worker and occupancy; Start fills only the location of each
/// record.
/// </summary>
[System.Serializable]
public class jobPoint
{
	public GameObject worker;
	public Vector3 location;
	public bool occupied;
}
