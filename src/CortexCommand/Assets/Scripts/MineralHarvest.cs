/*
 * Drives a miner. StartPoint records the clicked mine's loading point, looks up the nearest owned
 * warehouse drop-off, and starts DoingJob. Every 0.5 seconds, that coroutine sends the agent to
 * the loading point when empty and to the drop-off when loaded. Loading itself happens when
 * MineScript's trigger calls PlayMiningAnimation; PlayLoadingAnimation empties the load.
 * NPC_Mecanim.hasLoad is read on each tick as the load state, and a new WareHouse triggers a fresh
 * warehouse search.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class MineralHarvest : MonoBehaviour {

    public GameObject nearestWH;
    WareHouse warehouseScript;
    Vector3 loadingPoint;
    Vector3 dropOffPoint;

    public GameObject nearestMine;
    public MineScript mineScript;

    public NavMeshAgent navAgent;
    public int maxMineralCarry = 2;
    public NPC_Follow followScript;
    NPC_Carry carryScript;
    Animator _animator;
	
    NPC_Mecanim npcMecanim;

    public bool hasLoad;

    public int mineralAmount;

    bool waiting;

    bool lookForWH;

    WaitForSeconds wait = new WaitForSeconds(0.5f);

    public bool cutScene;

    public GameObject mineGO;

    JobAssign jobAssignScript;

    void Awake() {
        followScript = this.GetComponent<NPC_Follow>();
        navAgent = this.GetComponent<NPC_Follow>().navAgent;
        carryScript = this.GetComponent<NPC_Carry>();
        npcMecanim = this.GetComponent<NPC_Mecanim>();
        jobAssignScript = this.GetComponent<JobAssign>();
        _animator = this.GetComponent<Animator>();

        // In a cutscene, the job starts from Awake with the preset mine.
        if (gameObject.GetComponent<NPC_Follow>() && cutScene) {
            StartPoint(mineGO);
        }

        UpdateStats();
    }


    void OnEnable() {
        // These resets are local; the next tick overwrites hasLoad from NPC_Mecanim.
        hasLoad = false;
        waiting = false;
        WareHouse.addedWarehouse += NewWarehouse;
        UpdateStats();
        Stats_Manager.mineStatUpdate += UpdateStats;
    }

    void OnDisable() {
        StopAllCoroutines();
        WareHouse.addedWarehouse -= NewWarehouse;
        Stats_Manager.mineStatUpdate -= UpdateStats;
    }

    void UpdateStats() {
        maxMineralCarry = Stats_Manager.singleton.maxMineralCarry;
    }

    IEnumerator DoingJob() {
        // If the agent is not ready, the coroutine waits one frame and fetches it from NPC_Follow.
        if (navAgent == null) { yield return null; navAgent = followScript.navAgent; }

        if (lookForWH) {
            FindNearestWarehouse();
            lookForWH = false;
        }
        
        if (nearestMine == null) {
            // A missing mine unemploys the NPC, but the rest of this tick still runs.
            jobAssignScript.Unemploy();
        }

        hasLoad = npcMecanim.hasLoad;

        if (nearestWH != null) {

            // waiting is set and cleared within each animation method, so on a tick it reads
            // false.
            if (hasLoad && !waiting) {
                // The destination is reissued on every tick while loaded.
                navAgent.SetDestination(dropOffPoint);
            }

            if (!hasLoad && !waiting) {
                // SetDestination returns false when no path request can be made.
                if (!navAgent.SetDestination(loadingPoint)) {
                    Debug.Log("Can't get to mine!");
                }
            }

        } else {
            FindNearestWarehouse();
        }


        if (hasLoad) {
            _animator.SetBool("HasLoad", true);
        } else {
            _animator.SetBool("HasLoad", false);
            if (!carryScript.pick.GetActive()) {
                carryScript.DropLoad();
                carryScript.PickUpLoad("pick");
            }
        }

        yield return wait;
            StartCoroutine("DoingJob");
        yield return null;
    }

    public void PlayLoadingAnimation() {
        waiting = true;
        hasLoad = false;
        mineralAmount = 0;
        npcMecanim.hasLoad = false;
        waiting = false;
    }

    public void PlayMiningAnimation() {
        waiting = true;
        FindNearestWarehouse();
        hasLoad = true;
        // Every load is a full carry of maxMineralCarry.
        mineralAmount = maxMineralCarry;
        if (!carryScript.minerals.GetActive()) {
            carryScript.DropLoad();
            carryScript.PickUpLoad("minerals");
        }
        npcMecanim.hasLoad = true;
        waiting = false;
    }

    public void StartPoint(GameObject clickedGO) {
        nearestMine = clickedGO;
        FindNearestWarehouse();

        mineScript = nearestMine.GetComponent<MineScript>();
        loadingPoint = mineScript.loadingPoint.transform.position;

        if(navAgent == null) {
            navAgent = this.GetComponent<NPC_Follow>().navAgent;
        }
        StartCoroutine("DoingJob");
    }

    void FindNearestWarehouse() {
        // OwnedWH and whDist are filled together, so each index refers to the same warehouse.
        List<GameObject> OwnedWH = new List<GameObject>();
        List<float> whDist = new List<float>();
        GameObject[] warehouses = GameObject.FindGameObjectsWithTag("WareHouse");
        // With no warehouses, the job is abandoned: a hint is shown, the worker is removed, and
        // the mine's BuildingStats is told the add failed. nearestWH keeps its old value.
        if (warehouses.Length == 0) {
            if (jobAssignScript == null)
                jobAssignScript = GetComponent<JobAssign>();

            UI_HintPopUp.singleton.AddHint("No Warehouse built.", true);
            jobAssignScript.RemoveUnemployedWorker();
            nearestMine.GetComponent<BuildingStats>().JobAddFailed(gameObject);
        return;
        }
        foreach (GameObject g in warehouses) {
            if (g.GetComponent<PhotonView>().isMine) {
                OwnedWH.Add(g);
                // Distance is measured from the miner, not from the mine.
                whDist.Add(Vector3.Magnitude(g.transform.position - transform.position));
            }
        }
        int index = 0;
        float lowest = Mathf.Infinity;
        for (int i = 0; i < whDist.Count; i++) {
            // The strict comparison keeps the first of equal distances. For distances [12, 5, 5],
            // index becomes 1.
            if (whDist[i] < lowest) {
                lowest = whDist[i];
                index = i;
            }
        }

        // If this client owns no warehouses, index stays 0 on an empty list, so the result is
        // null.
        nearestWH = OwnedWH.Count > 0 ? OwnedWH[index] : null;

        if (nearestWH == null) {
            jobAssignScript.RemoveUnemployedWorker();
            nearestMine.GetComponent<BuildingStats>().JobAddFailed(gameObject);
        return;
        }
        warehouseScript = nearestWH.GetComponent<WareHouse>();
        // dropOffPoint is where DoingJob sends a loaded miner.
        dropOffPoint = warehouseScript.dropOff.transform.position;

    }

    void NewWarehouse() {
        // Read at the start of the next DoingJob tick.
        lookForWH = true;
    }
	
}
