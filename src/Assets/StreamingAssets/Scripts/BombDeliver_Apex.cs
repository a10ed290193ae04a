/*
 * Drives one worker who either makes bombs at a depot or carries them out to player-chosen spots.
 * StartJob picks the role: while the depot's maker roster (bdNpcs) is below maxWorkers the worker
 * joins it, and otherwise StartRecruit makes it a deliverer. Each frame Update sends control to
 * BombMaking, which alternates fetching minerals from the nearest owned warehouse with timed
 * building in MakingBomb, or to BombDeliver, which walks queued waypoints, handles aiming input
 * and spawns a marker where the bomb goes. BombDepotScript sets hasBomb and clears gettingMinerals
 * when the worker enters the depot. BombTrigger spawns the bomb and clears hasBomb when the worker
 * reaches its marker.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BombDeliver_Apex : MonoBehaviour {

	public GameObject supplyLocation = null;
    GameObject nearestWareHouse = null;
    BombDepotScript bombDepotScript;
    NPC_Carry carryScript;
    NPC_Mecanim npcMecanim;

    public delegate void bombDeliver();
    /// <summary>
    /// Raised by StartRecruit each time a worker becomes a deliverer.
    /// </summary>
    public static event bombDeliver bombDeliveryAdd;

    public delegate void bombDrop();
    /// <summary>
    /// Raised only on a drop-key toggle made while the static bombHasDropped is false, and that
    /// flag is shared by every worker.
    /// </summary>
    public static event bombDrop bombDropped;
    public static bool bombHasDropped = false;

    public delegate void bombMake();
    /// <summary>
    /// Raised at the end of StartJob, whichever role the worker was given.
    /// </summary>
    public static event bombMake bombMakeAdded;

    public GameObject bombPrefab;
	public GameObject bombMarker;
	public GameObject bombCurser;
	/// <summary>
	/// Points walked in order, the first being removed on arrival; when lastWasBomb is true, the
	/// last entry is the bomb target.
	/// </summary>
	public List<Vector3> wayPts = new List<Vector3>();
    /// <summary>
    /// Markers spawned by DropBomb, destroyed by ClearMarkerPts.
    /// </summary>
    private List<GameObject> markerPoints = new List<GameObject>(); 
	GameObject pickUpPoint;
    GameObject bombMakingPoint;
    public NavMeshAgent navAgent;
	/// <summary>
	/// True while the last waypoint is a bomb target, so the next right-click overwrites that entry
	/// instead of appending one.
	/// </summary>
	public bool lastWasBomb = false;
	Vector3 bombPos;
    Animator _animator;

    /// <summary>
    /// Last target sent to the agent; comparing against it means SetDestination is called only when
    /// the target changes.
    /// </summary>
    Vector3 Destination;
	bool lookForWH = false;

	shaderGlow shaderGlowScript;
	ClickToSelect clickSelect;
	BombDropping bombDropping;
	bool selected;

	public bool hasBomb = false;
    public bool delivering = false;
    bool buildingBomb = false;
    public bool gettingMinerals = false;
    public int mineralsCarry = 0;
    public int carryCapacity;

    WaitForSeconds wait = new WaitForSeconds (.5f);


	#region Selection
	/// <summary>
	/// Reads through to ClickToSelect and caches the result in selected; Update checks that cached
	/// field, so it holds whatever the last read of this property returned.
	/// </summary>
	bool Selected
	{
		get
		{
			if (clickSelect == null)
			{ clickSelect = GetComponent<ClickToSelect>(); }
			selected = clickSelect.selected;
			return selected;
		}
		set
		{
			if (clickSelect == null)
			{ clickSelect = GetComponent<ClickToSelect>(); }
			clickSelect.selected = value;
			selected = value;
		}
	}
	#endregion

    /// <summary>
    /// Resets the carrying and aiming flags and listens for new warehouses so the nearest one is
    /// searched for again.
    /// </summary>
    void OnEnable()
    {
        delivering = false;
        hasBomb = false;
        dropBomb = false;

        WareHouse.addedWarehouse += NewWarehouse;
    }

    /// <summary>
    /// Clears the shared aiming flag and stops any running build, drop or warehouse-wait coroutine.
    /// </summary>
    void OnDisable()
    {
		NotificationsManager.singleton.droppingBomb = false;
		StopAllCoroutines ();

        WareHouse.addedWarehouse -= NewWarehouse;
	}

	void Awake ()
	{
        navAgent = GetComponent <NPC_Follow> ().navAgent;
        carryScript = GetComponent<NPC_Carry>();
        npcMecanim = GetComponent<NPC_Mecanim>();

		shaderGlowScript = GetComponent<shaderGlow>();
        _animator = GetComponent<Animator>();
        carryCapacity = GetComponent<NPCStats>().carryCapacity;
	}

	/// <summary>
	/// A null warehouse sets lookForWH, so the search runs again on the next frame; when none is
	/// found, FindNearestWH also unemploys the worker.
	/// </summary>
	void Update ()
	{
        if (lookForWH)
        {
            nearestWareHouse = FindNearestWH();

            lookForWH = false;
        }

        if (nearestWareHouse == null)
        {
            lookForWH = true;
        }

        if (delivering)
        {
            BombDeliver();
        }
        else if (!delivering)
        {
            BombMaking();
        }

		if (!selected)
		{
			bombCurser.SetActive(false);
		}
	}

    /// <summary>
    /// Does one pass of Update's dispatch, first releasing the worker when no depot is assigned.
    /// </summary>
    IEnumerator DoingJob()
    {
        if (navAgent == null)
            yield return null;
        
		if (lookForWH)
		{
			nearestWareHouse = FindNearestWH();

			lookForWH = false;
		}

        if (supplyLocation == null)
        {
			jobAssignScript.RemoveUnemployedWorker ();
            yield break;
        }

        if (delivering)
        {
            BombDeliver();
        }
        else if (!delivering) 
        {
            BombMaking();
        }

        yield return null;
    }

	/// <summary>
	/// The warehouse check comes first: without one the worker is released before any depot is
	/// assigned. With maxWorkers 2 and two makers already listed, a third worker becomes a
	/// deliverer.
	/// </summary>
	public void StartJob(GameObject bombDepotLocation)
	{
		if (navAgent == null)
		{
			navAgent = GetComponent<NPC_Follow>().navAgent;
		}

        nearestWareHouse = FindNearestWH();

        if (nearestWareHouse == null)
        {
            UI_HintPopUp.singleton.AddHint("No Warehouse Built", true);
            jobAssignScript.RemoveUnemployedWorker();
			return;
        }

        supplyLocation = bombDepotLocation;
        bombDepotScript = supplyLocation.GetComponent<BombDepotScript>();

        if (bombDepotScript.bdNpcs.Count < bombDepotScript.bldgstats.maxWorkers)
        {
            bombMakingPoint = bombDepotScript.bombMakingPoint;
            StartBombMaking(bombDepotLocation);
            navAgent.SetDestination(bombMakingPoint.transform.position);
        }
        else
        {
            StartRecruit(bombDepotLocation);
        }
     
        if (bombMakeAdded != null)
        {
            bombMakeAdded();
        }     
	}

    /// <summary>
    /// Frees this worker's seat on the depot's maker roster.
    /// </summary>
    public void EndJob()
    {
        if (bombDepotScript.bdNpcs.Contains(this.gameObject))
        {
            bombDepotScript.bdNpcs.Remove(this.gameObject);
        }
    }

    void StartBombMaking (GameObject bombDepotLocation)
    {
        bombDepotScript.bdNpcs.Add (this.gameObject);
        delivering = false;
    }

    void BombMaking()
    {
        // Builds only when the depot's stock covers one bomb and no trip or build is already under
        // way, e.g. minerals 3 and cost 2.
        if (bombDepotScript.minerals >= bombDepotScript.bombCost && !buildingBomb && !gettingMinerals)
        {
            StartCoroutine("MakingBomb");
        }
        else if (!gettingMinerals && !buildingBomb)
        {
            PickUpSupplies();
            // Set after the call because PickUpSupplies returns at once while this flag is true.
            gettingMinerals = true;
        }
    }

    /// <summary>
    /// Heads for the nearest warehouse. If none exists, tries again in 2 seconds through
    /// WaitingWareHouse.
    /// </summary>
    void PickUpSupplies()
    {
        if (gettingMinerals) { return; }

        if (nearestWareHouse == null)
        {
            nearestWareHouse = FindNearestWH();

            if (nearestWareHouse == null)
            {
                StartCoroutine("WaitingWareHouse");
                return;
            }
        }

        if (nearestWareHouse != null && Destination != nearestWareHouse.transform.position)
        {
            Destination = nearestWareHouse.transform.position;
            navAgent.SetDestination(Destination);
        }
    }


    /// <summary>
    /// Only warehouses whose PhotonView is owned locally count, and the closest by straight-line
    /// distance wins. If there is none, the worker is unemployed and null is returned.
    /// </summary>
    GameObject FindNearestWH()
    {
        GameObject[] wHouses = GameObject.FindGameObjectsWithTag("WareHouse");

        if (wHouses.Length == 0)
        {
            if (jobAssignScript == null)
            {
				jobAssignScript = GetComponent<JobAssign>();
            }

			jobAssignScript.Unemploy ();
            return null;
        }

        float nearestDist = Mathf.Infinity;
        GameObject nearestObject = null;

        for (int i = 0; i < wHouses.Length; i++)
        {
            if (wHouses[i].GetComponent<PhotonView>().isMine)
            {
                float dist = (transform.position - wHouses[i].transform.position).magnitude;

                if (dist < nearestDist)
                {
                    nearestObject = wHouses[i];
                    nearestDist = dist;
                }
            }
        }

        if (nearestObject == null)
        {
            if (jobAssignScript == null)
            {
                jobAssignScript = GetComponent<JobAssign>();
            }

            jobAssignScript.Unemploy();
            return null;
        }

        return nearestObject;
    }

    /// <summary>
    /// Runs in three stages each frame: advance along the waypoints, handle input while selected,
    /// then steer toward the pick-up point or show the carried bomb.
    /// </summary>
    void BombDeliver()
    {
		if (wayPts.Count > 0)
		{
			float dist = (transform.position - wayPts[0]).magnitude;

			// With stoppingDistance 1, a point 0.8 away counts as reached and is dropped, so the
			// next frame targets the following one.
			if (dist > navAgent.stoppingDistance)
			{
				if (Destination != wayPts[0])
				{
					Destination = wayPts [0];
					navAgent.SetDestination (Destination);
				}
			}
			else
			{
				wayPts.RemoveAt (0);
			}
		}

		if (Selected)
		{
            // The drop key toggles aiming mode, and only while a bomb is carried; a left click
            // cancels aiming.
            if (KeyBindingManager.GetKeyDown(keyType.dropBomb) && hasBomb)
            {
                dropBomb = !dropBomb;
                bombCurser.SetActive(dropBomb);

                NotificationsManager.singleton.droppingBomb = dropBomb;

                if (bombDropped != null && bombHasDropped == false)
                {
                    bombHasDropped = true;
                    bombDropped();
                }
            }
            else if (Input.GetKeyDown(KeyCode.Mouse0))
            {
                dropBomb = false;
                bombCurser.SetActive(dropBomb);

                NotificationsManager.singleton.droppingBomb = false;
            }
            else if (Input.GetKeyUp(KeyCode.Mouse1))
			{
				Vector3 mousePoint = GetMousePoint();

                // Shift plus right-click adds a plain travel waypoint. If the last entry was a
                // bomb target, that entry is turned into a plain waypoint instead.
                if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                {
                    if (lastWasBomb == false || wayPts.Count == 0)
                    {
                        wayPts.Add(mousePoint);
                    }
                    else
                    {
                        wayPts [wayPts.Count - 1] = mousePoint;
                    }
                    lastWasBomb = false;

                    bombCurser.SetActive(false);
                    if (markerPoints.Count > 0)
                    {
                        markerPoints[0].SetActive(false);
                    }
                }
                else if (dropBomb)
                {
                    bombPos = mousePoint;

                    if (lastWasBomb == false || wayPts.Count == 0)
                    {
                        wayPts.Add(mousePoint);
                    }
                    else
                    {
                        wayPts[wayPts.Count - 1] = mousePoint;
                    }

                    lastWasBomb = true;

                    // The marker is spawned after DropBomb's short wait, and aiming ends at once.
                    if (hasBomb & dropBomb)
                    {
                        StartCoroutine("DropBomb");
                        dropBomb = false;
                        bombCurser.SetActive(false);

                        NotificationsManager.singleton.droppingBomb = false;
                    }

                    // This runs before DropBomb's 0.1 s wait ends, so it destroys only older
                    // markers and the new one survives.
                    ClearMarkerPts();
                }
			}
		}
        else
        {
            dropBomb = false;
            bombCurser.SetActive(dropBomb);

            NotificationsManager.singleton.droppingBomb = false;
        }

        if (!hasBomb)
        {
            // A missing pick-up point means there is no depot to return to, so the worker is
            // unemployed.
            if (pickUpPoint == null)
            {
                GetComponent<JobAssign>().Unemploy();
				return;
            }
            else if (Destination != pickUpPoint.transform.position)
            {
                Destination = pickUpPoint.transform.position;
                navAgent.SetDestination(Destination);

                wayPts.Clear();

                carryScript.DropLoad();
                NotificationsManager.singleton.droppingBomb = false;
            }
        }
        else
        {
            npcMecanim.hasLoad = true;

            // The bomb prop is attached only once the animator reports that the worker is
            // carrying.
            if (npcMecanim.isCarrying)
            {
                carryScript.PickUpLoad("bomb");
            }
        }

        if (hasBomb)
        {
            _animator.SetBool("HasLoad", true);
        }
        else
        {
            _animator.SetBool("HasLoad", false);
        }
    }

    /// <summary>
    /// Needs a depot with BombDepotScript, because the pick-up point comes from it. A worker
    /// without a bomb is sent there at once.
    /// </summary>
    public void StartRecruit(GameObject bombDepotLocation)
    {
        if (navAgent == null)
        {
            navAgent = GetComponent<NPC_Follow>().navAgent;
        }		

        supplyLocation = bombDepotLocation;

        clickSelect = GetComponent<ClickToSelect>();
        bombDropping = GetComponent<BombDropping>();

        if (supplyLocation != null)
        {
            bombDepotScript = supplyLocation.GetComponent<BombDepotScript>();
            pickUpPoint = bombDepotScript.pickUpPoint;
            bombMakingPoint = bombDepotScript.bombMakingPoint;
        }

        if (!hasBomb)
        {
            navAgent.SetDestination(pickUpPoint.transform.position);
        }

        delivering = true;

        if (bombDeliveryAdd != null)
        {
            bombDeliveryAdd();
        }
    }

    /// <summary>
    /// Relies on bombDepotScript having been set by StartJob or StartRecruit.
    /// </summary>
    public void ReturnToBD()
    {
        if (navAgent == null)
        {
            navAgent = GetComponent<NavMeshAgent>();
        }

        if (Destination != bombDepotScript.bombMakingPoint.transform.position)
        {
            Destination = bombDepotScript.bombMakingPoint.transform.position;
            navAgent.SetDestination(bombDepotScript.bombMakingPoint.transform.position);
        }
    }

    /// <summary>
    /// Called by BombDepotScript when minerals are handed in; clears the carry prop and the HasLoad
    /// animation.
    /// </summary>
    public void TurnOffCarryMinerals()
    {
        npcMecanim.hasLoad = false;
        carryScript.DropLoad();

        _animator.SetBool("HasLoad", false);
    }

    public void TurnOnCarryMinerals()
    {
        carryScript.PickUpLoad("minerals");
        npcMecanim.hasLoad = true;

        _animator.SetBool("HasLoad", true);
    }

	Ray ray;
	RaycastHit hit;

	/// <summary>
	/// Casts from the main camera through the cursor; a miss gives the world origin.
	/// </summary>
	Vector3 GetMousePoint()
	{
		ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		if (Physics.Raycast(ray, out hit))
		{
			return hit.point;
		}
		else
		{
			return new Vector3(0f,0f,0f);
		}
	}

    void ClearMarkerPts()
    {
        foreach (GameObject pt in markerPoints)
        {
            Destroy(pt);
        }

        markerPoints.Clear();
    }

    public bool dropBomb = false;

    BombDepotScript bDepotScript;
    JobAssign jobAssignScript;

    IEnumerator WaitingWareHouse()
    {
        yield return new WaitForSeconds(2.0f);

        PickUpSupplies();
    }

    /// <summary>
    /// Tags the marker with this worker so BombTrigger reacts to no one else.
    /// </summary>
    IEnumerator DropBomb()
	{
		yield return new WaitForSeconds (0.1f);
        
        GameObject marker = Instantiate(bombMarker, bombPos, bombMarker.transform.rotation) as GameObject;
		marker.GetComponent<BombTrigger> ().myNPC = this.gameObject;
        markerPoints.Add(marker);
		yield return null;
	}

    /// <summary>
    /// buildingBomb stays true for the whole build, which keeps BombMaking from starting another
    /// one. With minerals 5 and cost 2, one build leaves 3 minerals and adds one bomb.
    /// </summary>
    IEnumerator MakingBomb()
    {
        buildingBomb = true;

        navAgent.SetDestination(bombDepotScript.bombMakingPoint.transform.position);

        yield return new WaitForSeconds(bombDepotScript.bombBuildTime);

        Debug.Log("Making Bombs!");
		bombDepotScript.numBombs ++;
        bombDepotScript.minerals -= bombDepotScript.bombCost;
        bombDepotScript.UpdateAmmo();

        buildingBomb = false;

        yield return null;
    }


    /// <summary>
    /// Update runs the search on its next frame.
    /// </summary>
    void NewWarehouse()
    {
        lookForWH = true;
    }
}
