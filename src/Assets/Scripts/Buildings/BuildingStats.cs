/*
 * Holds a building's health, worker roster, recruit and build permissions and inventory, and
 * drives the shared building panel while the building is selected. Start finds the placement
 * manager, collects nearby flags, reads ownership from the PhotonView, makes sure a ClickToSelect
 * exists and starts DoUpdate. DoUpdate runs every 0.05 s: it watches selection and, for owned
 * unplaced buildings, starts self-destruct once every nearby flag is gone. ToggleSelected
 * subscribes this building's handlers to UI_Bldg_Hooks events and fills the panel, and RemoveHooks
 * unsubscribes them. The waiting flag, cleared by Waiting after waitDelay, throttles worker and
 * recruit actions, and network damage arrives through the buffered GotHit RPC.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// One named item count shown in a building's inventory text; ConstructionYard rebuilds two of
/// these every frame.
/// </summary>
[System.Serializable]
public class Inventory
{
    public string itemName;
    public int itemAmount;
}

public class BuildingStats : Photon.MonoBehaviour
{
    /// <summary>
    /// Compared with the type sent by UpgradeManager's unitUpgrade event, so RecruitUpgrade only
    /// applies upgrades meant for this building type.
    /// </summary>
    public buildingType thisType = buildingType.other;
    /// <summary>
    /// Slots in use: UpdateUIJobAssignments increments it, while RemoveWorker,
    /// RemoveUnemployedWorker and JobAddFailed decrement it. It is checked against maxWorkers
    /// before a worker is added.
    /// </summary>
    public int curWorkers = 0;
    /// <summary>
    /// Starts at 100, and the panel shows 100 minus this as damage; GotHit and HitByExplosion clamp
    /// it at 0, but Destruct does not.
    /// </summary>
    public float hitPoints = 100;
    public int maxWorkers = 1;
    /// <summary>
    /// RemoveWorker always takes the last entry, so the most recently assigned worker leaves first.
    /// </summary>
    public List<GameObject> workerList = new List<GameObject>();
    /// <summary>
    /// Filled once by GetFlagList in Start; entries turn null when their flags are destroyed, which
    /// DoUpdate detects.
    /// </summary>
    public List<GameObject> nearFlags = new List<GameObject>();
    WaitForSeconds updateWait = new WaitForSeconds(0.05f);
    public bool nearFlag;
    /// <summary>
    /// Set once DoUpdate starts the flag-loss Destruct loop, so that loop is not started again on
    /// later ticks.
    /// </summary>
    public bool selfDestrct = false;
    [HideInInspector]
    public List<Inventory> inventoryList = new List<Inventory>();
    public bool hasWorkers = true;
    public bool canRecruit1 = true;
    public bool canRecruit2 = true;
    /// <summary>
    /// Only owned buildings run the flag and hit point checks and react to selection changes in
    /// DoUpdate.
    /// </summary>
    public bool isMine = false;
    public bool isSelected = false;
    /// <summary>
    /// When true, Start keeps the serialized isMine instead of reading the PhotonView, and DoUpdate
    /// skips the flag and destroy checks.
    /// </summary>
    public bool placed = false;
    public bool isDestructing = false;
    public bool canRecruit = false;
    public bool canRecruit3 = false;
    public bool canRecruit4 = false;
    public bool canBuild1 = false;
    public bool canBuild2 = false;
    public bool canBuild3 = false;
    public bool canBuild4 = false;
    public Sprite buildingImage;
    public Sprite button1Image;
    public Sprite button2Image;
    public Sprite button3Image;
    public Sprite button4Image;
    public string toolTip1;
    public string toolTip2;
    public string toolTip3;
    public string toolTip4;
    public AssetPlacement assetPlacementScript;
    public ClickToSelect selectionScript;
    public UI_Bldg_Hooks bldgSelectScript;
    [HideInInspector]
    public string buildingInfo;
    public string recruitType;
    private string inventoryString;
    WaitForSeconds wait = new WaitForSeconds(0.05f);
    /// <summary>
    /// Short cooldown set by removals and recruit handlers and cleared by Waiting after waitDelay
    /// (0.1 s); while set, AddWorker, CheckForOpening and RemoveWorker refuse.
    /// </summary>
    private bool waiting = false;
    private float waitDelay = 0.1f;

    void Start()
    {
        // Must come before GetFlagList, which reads this manager's flag list.
        assetPlacementScript = GameObject.Find("Placement Manager").GetComponent<AssetPlacement>();
		GetFlagList();
		if (!placed)
		{
			isMine = gameObject.GetComponent<PhotonView> ().isMine;
		}
        // A missing ClickToSelect is added and linked back to this building; an existing one is
        // fetched by the null check below.
        if (!GetComponent<ClickToSelect>())
        {
            selectionScript = gameObject.AddComponent<ClickToSelect>();
            selectionScript.thisBldgScript = this;
        }
        if (selectionScript == null)
        {
            selectionScript = GetComponent<ClickToSelect>();
        }
		if (bldgSelectScript == null)
		{
			bldgSelectScript = UI_Bldg_Hooks.singleton;
		}
		// Unowned buildings cannot be selected locally.
		if (!isMine)
		{
			selectionScript.enabled = false;
		}
        StartCoroutine("DoUpdate");
        // Applies the current upgrade state at start; later changes arrive through the unitUpgrade
        // event subscribed in OnEnable.
        RecruitUpgrade(thisType);
	}

    void OnEnable()
    {
        // Paired with the unsubscribe in OnDisable, so a disabled building stops receiving upgrade
        // events.
        UpgradeManager.unitUpgrade += RecruitUpgrade;
    }

    private void OnDestroy()
    {
        if (assetPlacementScript != null)
        {
            // Keeps the placement manager's building list free of destroyed entries.
            assetPlacementScript.buildingsList.Remove(gameObject);
        }
        RemoveHooks();
		StopAllCoroutines ();
    }

	void OnDisable()
	{
        UpgradeManager.unitUpgrade -= RecruitUpgrade;
        RemoveHooks();
        StopCoroutine("DoUpdate");
    }

    /// <summary>
    /// Repeats by starting a fresh copy of itself after each 0.05 s wait rather than looping, so
    /// StopCoroutine("DoUpdate") and StopAllCoroutines end the chain.
    /// </summary>
    IEnumerator DoUpdate()
	{
        if (isMine && !placed)
        {
            nearFlag = false;
            // nearFlag ends true if at least one collected flag still exists, since destroyed
            // Unity objects compare equal to null.
            for (int j = 0; j < nearFlags.Count; j++)
            {
                if (nearFlags[j] != null)
                {
                    nearFlag = true;
                }
            }
            // The Count check spares buildings that never had a flag in range; with two collected
            // flags both destroyed, nearFlag is false and Destruct starts once.
            if (!nearFlag && !selfDestrct && nearFlags.Count > 0)
            {
                isDestructing = true;
                StartCoroutine("Destruct");
                selfDestrct = true;
            }
            // At zero hit points the object is network-destroyed after Destroy's 3 s delay.
            if (hitPoints <= 0)
            {
                StartCoroutine("Destroy");
            }
        }
        // Mirrors ClickToSelect's selected flag and refreshes the panel only when it changes.
        if (isSelected != selectionScript.selected && isMine)
        {
            isSelected = selectionScript.selected;
            ToggleSelected(isSelected);
        }
        yield return wait;
        StartCoroutine("DoUpdate");
        yield return null;
    }

    /// <summary>
    /// Refreshes the panel 0.05 s later if the building is still selected; ToggleSelected starts
    /// this again at its end, so a selected building keeps re-rendering while the destruct button
    /// is inactive.
    /// </summary>
    IEnumerator UpdateStats()
    {
        if (isSelected && bldgSelectScript != null)
        {
            yield return updateWait;
            ToggleSelected(true);
        }       
    }
    // Gets local list of flags
	void GetFlagList()
	{
		for (int i = 0; i < assetPlacementScript.myFlagList.Count; i++)
		{
            if (assetPlacementScript.myFlagList[i] != null)
            {
                float distance;
                float flagRng = assetPlacementScript.myFlagList[i].GetComponent<FlagRange>().flagRange;
                distance = (assetPlacementScript.myFlagList[i].transform.position - transform.position).magnitude;
                // A flag counts only when the building is strictly inside its range: with range
                // 10, distance 9.5 qualifies and distance 10 does not. Flags placed after Start
                // are never added.
                if (distance < flagRng)
                {
                    nearFlags.Add(assetPlacementScript.myFlagList[i]);
                }
            }
		}
	}

	public void HitByExplosion(float damage)
	{
		// Scales explosion damage down tenfold and applies it only on this client, unlike
		// DoDamage; for example, 250 damage removes 25 hit points.
		hitPoints -= (damage / 10);
		if (hitPoints <= 0)
		{
			hitPoints = 0;
		}
    }

    // Passes damage along to sync with PhotonNetwork
	public void DoDamage(float damage)
	{
		// Sent through the server to every client, including this one, and buffered so players who
		// join later also apply it.
		photonView.RPC ("GotHit", PhotonTargets.AllBufferedViaServer, damage);
    }

    public void SelfDestruct()
	{
        // Acts only while selected, matching its role as the panel's self-destruct handler.
        if (!isSelected)
        {
            return;
        }
		isDestructing = true;
		StartCoroutine ("Destruct");
	}

	/// <summary>
	/// Removes 10 hit points per second by restarting itself after each 1 s wait, and stops once
	/// hitPoints is at or below 0. From 95 the steps are 95, 85 … 5 and then −5; for owned
	/// buildings DoUpdate then starts Destroy.
	/// </summary>
	IEnumerator Destruct()
	{
		if (hitPoints <= 0)
		{
			yield break;
		}
		hitPoints -= 10;
		yield return new WaitForSeconds (1.0f);
		StartCoroutine ("Destruct");
		yield return null;
	}

	IEnumerator Destroy()
	{
		yield return new WaitForSeconds (3.0f);
		// PhotonNetwork.Destroy removes the object on all clients.
		PhotonNetwork.Destroy (gameObject);
		yield return null;
	}

	public void ToggleSelected(bool selected)
    {
		if (bldgSelectScript == null)
		{
			bldgSelectScript = UI_Bldg_Hooks.singleton;
		}
		isSelected = selected;
        if (isSelected && bldgSelectScript != null)
        {
            // Unsubscribing first keeps repeated refreshes, which UpdateStats triggers every 0.05
            // s, from stacking duplicate handlers on the panel events.
            RemoveHooks();
			// Two object names get display names; every other building shows its GameObject name
			// unchanged.
			if (gameObject.name == "WorkShop")
			{
				bldgSelectScript.UpdateName("Lumber Mill");
			}
			else if (gameObject.name == "AmmoDepot")
			{
				bldgSelectScript.UpdateName("Ammo Depot");
			}
			else
			{
				bldgSelectScript.UpdateName(gameObject.name);
			}
            if (buildingImage != null)
            {
                bldgSelectScript.buildingImage.sprite = buildingImage;
            }
            UpdateUI();
			if (inventoryList.Count != 0)
			{
				UpdateUI();
			}
			else
			{
                bldgSelectScript.bldgInventory.gameObject.SetActive(false);
			}
            // Worker controls claim buttons 1 and 2 first; enabled recruit options below reuse
            // those buttons and overwrite their icons and tooltips.
            if (hasWorkers)
            {
                bldgSelectScript.button2.SetActive(true);
                bldgSelectScript.button1.SetActive(true);
                bldgSelectScript.addWorker += AddWorker;
                bldgSelectScript.button2Event += RemoveWorker;
                bldgSelectScript.but1Icon.sprite = button1Image;
                bldgSelectScript.but2Icon.sprite = button2Image;
                bldgSelectScript.but1ToolTip.text = "Add Worker";
                bldgSelectScript.but2ToolTip.text = "Remove Worker";
            }
            else
            {
                bldgSelectScript.button2.SetActive(false);
                bldgSelectScript.button1.SetActive(false);
            }
            if (canRecruit1)
            {
                bldgSelectScript.addRecruit1 += AddRecruit1;
                bldgSelectScript.button1.SetActive(true);
                bldgSelectScript.but1Icon.sprite = button1Image;
                bldgSelectScript.but1ToolTip.text = toolTip1;
            }
            if (canRecruit2)
            {
                bldgSelectScript.addRecruit2 += AddRecruit2;
                bldgSelectScript.button2.SetActive(true);
                bldgSelectScript.but2Icon.sprite = button2Image;
                bldgSelectScript.but2ToolTip.text = toolTip2;
            }
            if (canRecruit3)
            {
                bldgSelectScript.addRecruit3 += AddRecruit3;
                bldgSelectScript.button3.SetActive(true);
                bldgSelectScript.but3Icon.sprite = button3Image;
                bldgSelectScript.but3ToolTip.text = toolTip3;
            }
            else
            {
                bldgSelectScript.ShowRecruit3(false);
            }

            if (canRecruit4)
            {
                bldgSelectScript.addRecruit4 += AddRecruit4;
                bldgSelectScript.button4.SetActive(true);
                bldgSelectScript.but4Icon.sprite = button4Image;
                bldgSelectScript.but4ToolTip.text = toolTip4;
            }
            else
            {
                bldgSelectScript.ShowRecruit4(false);
            }

            // Attaches AddRecruit, which uses recruit index −1, to button 3's event and reuses
            // toolTip3; if neither this nor canRecruit3 is set, button 3 is hidden.
            if (canRecruit)
            {
                bldgSelectScript.addRecruit3 += AddRecruit;
                bldgSelectScript.ShowRecruit3(true);
                bldgSelectScript.but3Icon.sprite = button3Image;
                bldgSelectScript.but3ToolTip.text = toolTip3;
            }
            else if (!canRecruit3)
            {
                bldgSelectScript.ShowRecruit3(false);
            }
            bldgSelectScript.selfDestruct += SelfDestruct;
		}
		else if (bldgSelectScript != null)
		{
	        RemoveHooks();
        }
        // When no self-destruct is running and the destruct button is hidden, the destruct state
        // is reset and UpdateStats schedules the next refresh.
        if (!isDestructing && !bldgSelectScript.destructButton.GetActive())
        {
            bldgSelectScript.ResetDestruct();
            StartCoroutine(UpdateStats());
        }
    }

    /// <summary>
    /// Unsubscribes using the same flags that governed subscribing; removing a handler that was
    /// never added leaves an event unchanged. It also reactivates the button of each enabled
    /// recruit option.
    /// </summary>
    void RemoveHooks()
    {
        if (hasWorkers)
        {
            bldgSelectScript.addWorker -= AddWorker;
            bldgSelectScript.button2Event -= RemoveWorker;
        }

        if (canRecruit1)
        {
            bldgSelectScript.addRecruit1 -= AddRecruit1;
            if (bldgSelectScript.button1 != null)
            {
                bldgSelectScript.button1.SetActive(true);
            }
        }
        if (canRecruit2)
        {
            bldgSelectScript.addRecruit2 -= AddRecruit2;
            if (bldgSelectScript.button2 != null)
            {
                bldgSelectScript.button2.SetActive(true);
            }
        }
        if (canRecruit3)
        {
            bldgSelectScript.addRecruit3 -= AddRecruit3;
            if (bldgSelectScript.button3 != null)
            {
                bldgSelectScript.button3.SetActive(true);
            }
        }
        if (canRecruit4)
        {
            bldgSelectScript.addRecruit4 -= AddRecruit4;
            if (bldgSelectScript.button4 != null)
            {
                bldgSelectScript.button4.SetActive(true);
            }
        }
        if (canRecruit)
        {
            bldgSelectScript.addRecruit3 -= AddRecruit;
        }
        bldgSelectScript.selfDestruct -= SelfDestruct;
    }

    /// <summary>
    /// True only if NPCManager assigns an NPC; this method leaves curWorkers alone, because
    /// UpdateUIJobAssignments raises it.
    /// </summary>
    public bool AddWorker()
    {
        if (curWorkers < maxWorkers && !waiting)
        {
            if (NPCManager.singleton.EmployeeNPC(gameObject))
            {
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Reports a free slot for npc unless the building is full, is cooling down, or already employs
    /// that npc.
    /// </summary>
    public bool CheckForOpening(GameObject npc)
    {
        if (curWorkers < maxWorkers && !waiting)
        {
            if (workerList.Contains(npc))
            {
                Debug.Log("Already works here");
                return false;
            }
            return true;
        }
        return false;
    }

    public void UpdateUIJobAssignments(GameObject npc)
    {
        curWorkers++;
        UpdateUI();
        workerList.Add(npc);
    }

    /// <summary>
    /// Releases the most recently added worker; if that entry was destroyed, the call returns
    /// without changing the count.
    /// </summary>
    public void RemoveWorker()
    {
        if (curWorkers > 0 && !waiting)
        {
            if (workerList[workerList.Count - 1] == null) // Failsafe for cheeky NPCs
            {
                return;
            }
            waiting = true;
            curWorkers--;
            UpdateUI();
            GameObject worker = workerList[workerList.Count - 1];
            // At a bomb depot, a worker who is delivering has that delivery ended before being
            // unemployed.
            if (gameObject.tag == "BombDepot")
            {
                BombDepotScript bd = gameObject.GetComponent<BombDepotScript>();
                if (bd.bdNpcs.Contains(worker))
                {
                    worker.GetComponent<BombDeliver_Apex>().EndJob();
                }                
            }
            worker.GetComponent<JobAssign>().Unemploy();
            workerList.Remove(worker);
            StartCoroutine("Waiting");
        }
    }

    // Directly removes a worker instead of defaulting to the last entry in workerList
    public void RemoveUnemployedWorker(GameObject npc)
    {
        // Unlike RemoveWorker, this does not call Unemploy; an npc not on the roster is ignored
        // and no cooldown starts.
        if (workerList.Contains(npc))
        {
            waiting = true;
            curWorkers--;
            UpdateUI();
            if (gameObject.tag == "BombDepot")
            {
                BombDepotScript bd = gameObject.GetComponent<BombDepotScript>();
                if (bd.bdNpcs.Contains(npc))
                {
                    npc.GetComponent<BombDeliver_Apex>().EndJob();
                }
            }
            workerList.Remove(npc);
            StartCoroutine("Waiting");
        }
    }

    /// <summary>
    /// Clears the info text, then pushes damage, worker counts and inventory; hitPoints 70 shows 30
    /// damage.
    /// </summary>
    void UpdateUI()
    {
        bldgSelectScript.bldgInfo.text = string.Empty;
        bldgSelectScript.UpdateDamage(100 - hitPoints);
        if (hasWorkers)
        {
            bldgSelectScript.UpdateWorkers(curWorkers, maxWorkers);
        }

        if (inventoryList.Count != 0)
        {
            bldgSelectScript.UpdateInventory(CreateInventoryString());
        }
	}

	/// <summary>
	/// Each recruit handler starts the cooldown before asking NPCManager to recruit with an index:
	/// −1 here, and 0 to 3 for AddRecruit1 to AddRecruit4.
	/// </summary>
	bool AddRecruit()
	{
        waiting = true;
        StartCoroutine("Waiting");
        if (NPCManager.singleton.RecruitNPC(gameObject, -1))
        {
            return true;
        }
        return false;
    }

    bool AddRecruit1()
    {
        waiting = true;
        StartCoroutine("Waiting");
        if (NPCManager.singleton.RecruitNPC(gameObject, 0))
        {
            return true;
        }
        return false;
    }

    bool AddRecruit2()
    {
        waiting = true;
        StartCoroutine("Waiting");
        if (NPCManager.singleton.RecruitNPC(gameObject, 1))
        {
            return true;
        }
        return false;
    }

    bool AddRecruit3()
    {
        waiting = true;
        StartCoroutine("Waiting");
		Debug.Log ("recruiting 3");
        if (NPCManager.singleton.RecruitNPC(gameObject, 2))
        {
            return true;
        }
        return false;
    }

    bool AddRecruit4()
    {
        waiting = true;
        StartCoroutine("Waiting");
		Debug.Log ("recruiting 4");
        if (NPCManager.singleton.RecruitNPC(gameObject, 3))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Rolls back a slot reserved for npc whose assignment failed and hands npc back to NPCManager;
    /// the guard keeps curWorkers from going below 0.
    /// </summary>
    public void JobAddFailed(GameObject npc)
    {
        if (curWorkers > 0)
        {
            curWorkers--;
            if (isSelected)
            {
                bldgSelectScript.UpdateWorkers(curWorkers, maxWorkers);
            }
            NPCManager.singleton.addNPC(npc);
            workerList.Remove(npc);
        }
    }

    private void RecruitUpgrade(buildingType bType)
    {
        // Checks the UpgradeManager records in a fixed order, with other as the fallback, and
        // copies the first one whose _type matches.
        if(bType==thisType)
        {
            buildingRecruits bldg;
            if (UpgradeManager.singleton.barracks._type == bType)
            {
                bldg = UpgradeManager.singleton.barracks;
            }
            else if (UpgradeManager.singleton.fletcher._type == bType)
            {
                bldg = UpgradeManager.singleton.fletcher;
            }
            else if (UpgradeManager.singleton.constructionYard._type == bType)
            {
                bldg = UpgradeManager.singleton.constructionYard;
            }
            else if (UpgradeManager.singleton.airfield._type == bType)
            {
                bldg = UpgradeManager.singleton.airfield;
            }
            else if (UpgradeManager.singleton.navalYard._type == bType)
            {
                bldg = UpgradeManager.singleton.navalYard;
            }
            else
            {
                bldg = UpgradeManager.singleton.other;
            }

            if(bldg!=null) //Checks for missed building types
            {
                canRecruit1 = bldg.recruit1;
                canRecruit2 = bldg.recruit2;
                canRecruit3 = bldg.recruit3;
                canRecruit4 = bldg.recruit4;
                canBuild1 = bldg.build1;
                canBuild2 = bldg.build2;
                canBuild3 = bldg.build3;
                canBuild4 = bldg.build4;
            }
        }
    }

    IEnumerator Waiting()
    {
        // Clears the cooldown set by worker and recruit actions after waitDelay seconds.
        yield return new WaitForSeconds(waitDelay);
        waiting = false;
        yield return null;
    }

	string CreateInventoryString()
	{
		// Starts with a newline, then adds one "name : amount" line per item; Catapults 2 and
		// Ballista 0 give "\nCatapults : 2\nBallista : 0\n".
		inventoryString = "\n";
		foreach (Inventory item in inventoryList)
		{
			inventoryString += (item.itemName.ToString() + " : " + item.itemAmount.ToString() + "\n");
		}
		return inventoryString;
	}

	/// <summary>
	/// Runs on every client through DoDamage's RPC, applies the damage unscaled and clamps at 0.
	/// </summary>
	[PunRPC]
	void GotHit(float damage)
	{
		hitPoints -= damage;
		if (hitPoints <= 0)
		{
			hitPoints = 0;
		}
	}
}
