/*
 * Drives a quarry worker. StartJob finds the nearest warehouse owned by this client; if there is
 * none, it shows a hint and gives up. Otherwise it picks one random mining point from the quarry's
 * QuarryScript and starts DoingJob. That coroutine runs every 0.5 seconds, sending the agent to
 * the mining point when empty and to the warehouse when loaded, and swaps the carried prop.
 * CollectStone and DropStone flip NPC_Mecanim.hasLoad, which DoingJob reads on each tick. A new
 * WareHouse makes the next tick search for warehouses again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class Harvest_Stone : MonoBehaviour {

    public NavMeshAgent navAgent;

    public NPC_Carry carryScript;
    public NPC_Mecanim npcMecanim;
    enum StoneHarvestState { idle, collecting, returning };
    StoneHarvestState _state;
    /// <summary>
    /// Until the first stoneStatsUpdate event arrives, maxLoad keeps this default of 2.
    /// </summary>
    public int maxLoad = 2;
    List<GameObject> miningPoints = new List<GameObject>();

    public bool hasLoad;
    public int load;

    public GameObject nearestWH;

    Vector3 miningPoint;

    QuarryScript quarryScript;

    GameObject quarryToWork;

    WaitForSeconds wait = new WaitForSeconds(0.5f);
    JobAssign jobAssignScript;

    Animator _animator;

    public bool cutScene;

    public GameObject quarryGO;

    // Use this for initialization
    void Start() {
        navAgent = this.GetComponent<NPC_Follow>().navAgent;
        carryScript = this.GetComponent<NPC_Carry>();
        npcMecanim = this.GetComponent<NPC_Mecanim>();
        _animator = this.GetComponent<Animator>();

        if (cutScene) {
            StartJob(quarryGO);
        }
        Stats_Manager.stoneStatsUpdate += UpdateStats;
    }

    void OnEnable() {
        WareHouse.addedWarehouse += NewWarehouse;
    }

    void OnDisable() {
        StopAllCoroutines();
        WareHouse.addedWarehouse -= NewWarehouse;
        Stats_Manager.stoneStatsUpdate -= UpdateStats;
    }

    void UpdateStats() {
        maxLoad = Stats_Manager.singleton.maxStoneCarry;
    }

    IEnumerator DoingJob() {
        if (lookForWH) {
            nearestWH = FindNearestWarehouse(transform.position);
            lookForWH = false;
        }
        // With no warehouse, the search repeats on every tick. Each failed search calls Unemploy.
        if (nearestWH == null) {
            nearestWH = FindNearestWarehouse(transform.position);
        }

        hasLoad = npcMecanim.hasLoad;

        // Nothing moves until StartJob has set the quarry and a warehouse is known.
        if (quarryToWork != null && nearestWH != null) {

            if (!hasLoad) {
                // destination caches the last target, so SetDestination runs only when the target
                // changes.
                if (destination != miningPoint) {
                    destination = miningPoint;
                    navAgent.SetDestination(miningPoint);
                }
                if (!carryScript.pick.GetActive()) {
                    carryScript.DropLoad();
                    carryScript.PickUpLoad("pick");
                }
            } else if (destination != nearestWH.transform.position) {
                destination = nearestWH.transform.position;
                navAgent.SetDestination(nearestWH.transform.position);

                if (!carryScript.stone.GetActive()) {
                    carryScript.DropLoad();
                    carryScript.PickUpLoad("stone");
                }
            }
        }

        if (hasLoad) {
            // The HasLoad parameter is set only while the Animator is enabled.
            if(_animator.enabled) _animator.SetBool("HasLoad", true);
        } else {
            if (_animator.enabled)_animator.SetBool("HasLoad", false);
        }

        yield return wait;
        StartCoroutine("DoingJob");
        yield return null;
    }

    public void StartJob(GameObject quarry) {
        if (navAgent == null) {
            navAgent = this.GetComponent<NPC_Follow>().navAgent;
        }
        if (npcMecanim == null) {
            npcMecanim = this.GetComponent<NPC_Mecanim>();
        }
        if (_animator == null) {
            _animator = GetComponent<Animator>();
        }
        if (carryScript == null) {
            carryScript = this.GetComponent<NPC_Carry>();
        }
        nearestWH = FindNearestWarehouse(quarry.transform.position);
        // Failure path: the NPC is removed through RemoveUnemployedWorker, a hint is shown, and no
        // loop starts.
        if (nearestWH == null) {
            jobAssignScript = this.GetComponent<JobAssign>();
            jobAssignScript.RemoveUnemployedWorker();
            UI_HintPopUp.singleton.AddHint("No Warehouse Built", true);
            return;
        }

        if (navAgent == null) {
            navAgent = gameObject.GetComponent<NavMeshAgent>();
        }
        quarryScript = quarry.GetComponent<QuarryScript>();
        miningPoints = quarryScript.miningPoints;

        // The mining point is chosen once per StartJob and reused for every trip.
        PickMiningPoint();
        quarryToWork = quarry;
        navAgent.SetDestination(miningPoint);
        StartCoroutine("DoingJob");
    }

    public void CollectStone() {
        npcMecanim.pickUp = true;
        // The int overload excludes the upper bound, so maxLoad 2 gives a load of 1 or 2.
        load = Random.Range(1, maxLoad + 1);
        npcMecanim.hasLoad = true;
    }

    public void DropStone() {
        npcMecanim.hasLoad = false;
        load = 0;
        carryScript.DropLoad();
    }

    void PickMiningPoint() {
        // The int overload gives an index from 0 to Count-1.
        int rand = Random.Range(0, miningPoints.Count);
        miningPoint = miningPoints[rand].transform.position;
    }

    GameObject FindNearestWarehouse(Vector3 pos) {
        GameObject[] warehouses = GameObject.FindGameObjectsWithTag("WareHouse");
        float smallestDist = Mathf.Infinity;
        GameObject nearestWarehouse = null;
        for (int i = 0; i < warehouses.Length; i++) {
            // Warehouses owned by other network clients are ignored.
            if (warehouses[i].GetComponent<PhotonView>().isMine) {
                float tempDist = (pos - warehouses[i].transform.position).magnitude;
                if (tempDist < smallestDist) {
                    nearestWarehouse = warehouses[i];
                    smallestDist = tempDist;
                }
            }
        }
        if (nearestWarehouse == null) {
            if (jobAssignScript == null)
                jobAssignScript = GetComponent<JobAssign>();
            jobAssignScript.Unemploy();
            return null;
        }
        return nearestWarehouse;
    }

    bool lookForWH;
    void NewWarehouse() {
        lookForWH = true;
    }

    Vector3 destination;
}
