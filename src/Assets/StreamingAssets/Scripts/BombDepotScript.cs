/*
 * Holds a depot's bomb and mineral stock and shows it. Children named like bombPrefab are the
 * display slots, and UpdateAmmo turns on as many as there are bombs. Workers entering the trigger
 * either hand in minerals or take a bomb. If a deliverer finds the stock empty, the depot checks
 * again every second until a bomb is ready. Cost and build time are copied from Stats_Manager at
 * Start and on each bombStatsUpdate event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BombDepotScript : MonoBehaviour {

	/// <summary>
	/// Counted in Start from the display slots; it caps what is shown, not numBombs.
	/// </summary>
	public int maxBombs = 0;
    public int numBombs = 5;

    public float bombCost = 2f; 
	public float minerals = 0;
	public float bombBuildTime = 10.0f;

    public List<GameObject> bombList;
    public List<GameObject> bdNpcs =  new List<GameObject>();
    public GameObject bombPrefab;
	private BombDepotScript bombDepotScript;

    public GameObject pickUpPoint;
    public GameObject bombMakingPoint;
    public BuildingStats bldgstats;

    public List<Inventory> inventoryList = new List<Inventory>();

    WaitForSeconds wait = new WaitForSeconds(1.0f);

	void Start ()
	{
        bldgstats = GetComponent<BuildingStats>();

        foreach (Transform child in transform)
        {
            if (child.name == bombPrefab.name)
            {
                bombList.Add(child.gameObject);
                maxBombs++;
            }
        }

        UpdateAmmo();
        UpdateStats();
	}

    void OnEnable()
    {
        Stats_Manager.bombStatsUpdate += UpdateStats;
    }

    void OnDisable()
    {
        Stats_Manager.bombStatsUpdate -= UpdateStats;
    }

    void UpdateStats()
    {
        bombCost = Stats_Manager.singleton.bombCost;
        bombBuildTime = Stats_Manager.singleton.bombTime; 
    }

	void Update ()
    {
        // Needs at least two inventory entries: bombs first, then minerals rounded down, so 3.7
        // shows as 3.
        inventoryList[0].itemAmount = numBombs;
        inventoryList[1].itemAmount = Mathf.FloorToInt(minerals);
        bldgstats.inventoryList = inventoryList;
	}

	/// <summary>
	/// The count is clamped to 0..maxBombs. With 4 slots, 6 bombs light all four, and 2 bombs light
	/// the first two and hide the rest.
	/// </summary>
	public void UpdateAmmo()
	{
		int shownBombs;

		if (numBombs > maxBombs)
		{
			shownBombs = maxBombs;
		}
		else if (numBombs < 0)
		{
			shownBombs = 0;
		}
		else
		{
			shownBombs = numBombs;
		}

		for (int i = 0; i < shownBombs; i++)
		{
			bombList [i].SetActive (true);
		}

		for (int i = shownBombs; i < maxBombs; i++)
		{
            bombList[i].SetActive(false);
		}
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.GetComponent<BombDeliver_Apex>())
        {
            BombDeliver_Apex bombDeliverScript = other.gameObject.GetComponent<BombDeliver_Apex>();

            // Handing in minerals takes priority; a carrier in that state never picks up a bomb on
            // the same entry.
            if (bombDeliverScript.gettingMinerals)
            {
                minerals += bombDeliverScript.mineralsCarry;
                bombDeliverScript.mineralsCarry = 0;
                bombDeliverScript.gettingMinerals = false;

                bombDeliverScript.TurnOffCarryMinerals();
            }
            else if (bombDeliverScript.enabled && !bombDeliverScript.hasBomb && bombDeliverScript.delivering)
            {
                if (numBombs > 0)
                {
                    bombDeliverScript.hasBomb = true;
                    numBombs--;
                    UpdateAmmo();
                }
                else
                {
                    StartCoroutine(WaitForBombs(other.gameObject));
                }
            }
        }
    }

    /// <summary>
    /// Gives up if the worker is destroyed or its script is disabled, and otherwise starts a fresh
    /// copy of itself to check again after another second.
    /// </summary>
    IEnumerator WaitForBombs(GameObject npc)
    {
        yield return wait;

        if (npc == null || !npc.GetComponent<BombDeliver_Apex>().enabled)
        {
            yield break;
        }

        if (numBombs > 0)
        {
            BombDeliver_Apex bombDeliverScript = npc.gameObject.GetComponent<BombDeliver_Apex>();
            bombDeliverScript.hasBomb = true;
            numBombs--;
            UpdateAmmo();
        }
        else
        {
            StartCoroutine(WaitForBombs(npc));
        }

        yield return null;
    }

}
