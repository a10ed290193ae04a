/*
 * Drives an NPC that ferries materials from the nearest owned warehouse to an ammo depot.
 * StartPoint fixes the depot the player clicked, finds the nearest warehouse and starts DoingJob.
 * Every 0.5 seconds DoingJob refreshes its targets, sends the NavMeshAgent to the depot's loading
 * point while carrying or to the warehouse drop-off while empty, and syncs the HasLoad animator
 * flag and the carried prop. PlayMiningAnimation picks up a load, and PlayLoadingAnimation, called
 * from the depot's trigger, hands it over. Static events from new warehouses and depots set flags
 * that make the next pass search again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AmmoDepotJob : MonoBehaviour
{
    private GameObject nearestAmmoDepot;
    private AmmoDepot ammoDepot;
    private Vector3 loadingPoint;
    private GameObject nearestWH;
    public WareHouse warehouseScript;
    public NavMeshAgent navAgent;

    //- Bools
    public bool hasLoad;
    private bool waiting;
    private bool lookForWH;
    private bool lookForAD;
    
    private Vector3 destination;
    private Vector3 dropOffPoint = new Vector3();

    private JobAssign jobAssignScript;
    private NPC_Carry carryScript;
    private Animator _animator;

    WaitForSeconds wait = new WaitForSeconds(0.5f);

    void Awake()
    {
        navAgent = GetComponent<NPC_Follow>().navAgent;
        jobAssignScript = GetComponent<JobAssign>();
        carryScript = GetComponent<NPC_Carry>();
        _animator = GetComponent<Animator>();
    }

    void OnEnable()
    {
        // Resetting on enable makes a reassigned worker start empty and head for the warehouse
        // first.
        hasLoad = false;
        waiting = false;
        WareHouse.addedWarehouse += NewWarehouse;
        AmmoDepot.addedAmmoDepot += NewAmmoDepot;
    }

    void OnDisable()
    {
        WareHouse.addedWarehouse -= NewWarehouse;
        AmmoDepot.addedAmmoDepot -= NewAmmoDepot;
        // Stopping by name works because DoingJob is always started by name.
        StopCoroutine("DoingJob");
    }

    IEnumerator DoingJob()
    {
        // If Awake ran before NPC_Follow set its agent, the reference is read again after one
        // frame.
        if (navAgent == null)
        {
            yield return null;
            navAgent = GetComponent<NPC_Follow>().navAgent;
        }

        //- Check for nearest stockpile (warehouse)
        if (nearestWH == null)
        {
            FindNearestWH();
        }

        //- Check nearest ammo depot
        if (nearestAmmoDepot == null)
        {
            FindNearestAmmoDepot();
        }

        //- Find new Warehouse on Event
        if (lookForWH)
        {
            FindNearestWH();
            lookForWH = false;
        }

        //- Find new ammo depot on Event
        if (lookForAD)
        {
            FindNearestAmmoDepot();
            lookForAD = false;
        }

        // When both counts exceed 20, the loop ends without rescheduling itself; within this class
        // only StartPoint starts it again.
        if (ammoDepot.ammoCat > 20 && ammoDepot.ammoBallista > 20)
        {
            yield break;
        }


        if (nearestAmmoDepot != null && nearestWH != null)
        {
            if (hasLoad && !waiting)
            {
                // SetDestination is called only when the target changes, not on every 0.5 second
                // pass.
                if (destination != loadingPoint)
                {
                    destination = loadingPoint;
                    navAgent.SetDestination(destination);
                }
            }
            else if (!hasLoad && !waiting)
            {
                if (destination != dropOffPoint)
                {
                    destination = dropOffPoint;
                    navAgent.SetDestination(destination);
                }
            }
        }

        //- Check if you have a load
        if (hasLoad)
        {
            _animator.SetBool("HasLoad", true);
        }
        else
        {
            _animator.SetBool("HasLoad", false);
            // An empty worker drops any carried prop on every pass.
            carryScript.DropLoad();
        }

        yield return wait;
        StartCoroutine("DoingJob");
        yield return null;
    }

    public void PlayLoadingAnimation()
    {
        // Refreshes the depot's piles and empties the worker; the depot's trigger then adds the
        // unit and refreshes the piles again.
        waiting = true;
        ammoDepot.UpdateAmmo();
        hasLoad = false;
        waiting = false;
    }

    public void PlayMiningAnimation()
    {
        waiting = true;
        hasLoad = true;
        PickUpMats();
        waiting = false;
    }

    private void PickUpMats()
    {
        // Uses the same test as AmmoDepot.OnTriggerEnter: "stone" is chosen when catapult ammo
        // exceeds ballista ammo, the case where a delivery raises ballista, and "lumber"
        // otherwise.
        if (ammoDepot.ammoCat > ammoDepot.ammoBallista)
        {
            carryScript.PickUpLoad("stone");
        }
        else
        {
            carryScript.PickUpLoad("lumber");
        }
    }

    public void StartPoint(GameObject clickedGO)
    {
        // Only a clicked object named exactly "AmmoDepot" sets the target. nearestAmmoDepot is
        // assigned before FindNearestWH because that method's failure path reports JobAddFailed to
        // this depot.
        if (clickedGO.name == "AmmoDepot")
        {
            nearestAmmoDepot = clickedGO;
            FindNearestWH();
            ammoDepot = nearestAmmoDepot.GetComponent<AmmoDepot>();
            loadingPoint = ammoDepot.loadingPoint.transform.position;
        }

        if (enabled)
        {
            StartCoroutine("DoingJob");
        }
    }

    //- Find the nearest warehouse
    void FindNearestWH()
    {
        List<GameObject> warehouseList = new List<GameObject>();
        List<float> distanceList = new List<float>();

        GameObject[] WHArray = GameObject.FindGameObjectsWithTag("WareHouse");

        // If there is no warehouse at all, or none this client may use, the worker is unemployed,
        // a hint is shown and the depot is told the job could not be added.
        if (WHArray.Length == 0)
        {
            jobAssignScript.Unemploy();
            UI_HintPopUp.singleton.AddHint("No Warehouse Built", true);
            nearestAmmoDepot.GetComponent<BuildingStats>().JobAddFailed(gameObject);
            return;
        }

        foreach (GameObject wh in WHArray)
        {
            // Warehouses this client owns are counted, and when not connected every warehouse is
            // counted.
            if (wh.GetComponent<PhotonView>().isMine)
            {
                warehouseList.Add(wh);
                distanceList.Add(Vector3.Magnitude(wh.transform.position - transform.position));
            }
            else if (!PhotonNetwork.connected)
            {
                warehouseList.Add(wh);
                distanceList.Add(Vector3.Magnitude(wh.transform.position - transform.position));
            }
        }

        if (warehouseList.Count == 0)
        {
            jobAssignScript.Unemploy();
            UI_HintPopUp.singleton.AddHint("No Warehouse Built", true);
            nearestAmmoDepot.GetComponent<BuildingStats>().JobAddFailed(gameObject);
            return;
        }

        int index = 0;
        float lowest = Mathf.Infinity;

        for (int i = 0; i < distanceList.Count; i++)
        {
            // Strict less-than keeps the first of equal distances, so distances 12, 5, 5 pick
            // index 1.
            if (distanceList[i] < lowest)
            {
                lowest = distanceList[i];
                index = i;
            }
        }

        nearestWH = warehouseList[index];
        warehouseScript = nearestWH.GetComponent<WareHouse>();
        dropOffPoint = warehouseScript.dropOff.transform.position;
    }

    //- Find the nearest ammo depot
    void FindNearestAmmoDepot()
    {
        List<GameObject> AmmoDepotList = new List<GameObject>();
        List<float> distanceList = new List<float>();

        GameObject[] ammoArray = GameObject.FindGameObjectsWithTag("Ammo Depot");

        if (ammoArray.Length == 0)
        {
            jobAssignScript.Unemploy();
            return;
        }

        foreach (GameObject st in ammoArray)
        {
            // Only depots whose PhotonView isMine are kept, with no separate branch for offline
            // play.
            if (st.GetComponent<PhotonView>().isMine)
            {
                AmmoDepotList.Add(st);
                distanceList.Add(Vector3.Magnitude(st.transform.position - transform.position));
            }
        }

        if (AmmoDepotList.Count == 0)
        {
            jobAssignScript.Unemploy();
            return;
        }

        int index = 0;
        float lowest = Mathf.Infinity;

        for (int i = 0; i < distanceList.Count; i++)
        {
            if (distanceList[i] < lowest)
            {
                lowest = distanceList[i];
                index = i;
            }
        }

        nearestAmmoDepot = AmmoDepotList[index];
        ammoDepot = nearestAmmoDepot.GetComponent<AmmoDepot>();
        loadingPoint = ammoDepot.loadingPoint.transform.position;
    }

    /// <summary>
    /// The event handlers only raise flags; the search itself runs on the next DoingJob pass.
    /// </summary>
    void NewWarehouse()
    {
        lookForWH = true;
    }

    void NewAmmoDepot()
    {
        lookForAD = true;
    }
}
