/*
 * Drives a lumberjack NPC. StartJob checks out a free tree near the clicked one and finds the
 * nearest usable workshop. Every 0.5 seconds, DoingJob reads the load state from NPC_Mecanim:
 * without a load it seeks and walks to a tree, and with one it walks to the mill. It also swaps
 * the carried prop and sets the animator's HasLoad flag. Trees are checked out through their tree
 * script so searches skip trees already taken. A new WorkShop triggers a mill re-search, and
 * Stats_Manager keeps maxLoad current.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class Harvest_Lumber : MonoBehaviour {

    NavMeshAgent navAgent;
    public bool findNearest = true;
    public bool haveLumberMill;
    public int load;
    /// <summary>
    /// Replaced by Stats_Manager.maxWoodCarry in OnEnable, in Start and on each wood stats event.
    /// </summary>
    public int maxLoad = 2;
    public bool haveLoad;
    public bool haveTarget;
    public bool harvest;
    Tree_List treeManager;
    public GameObject nearestLumberMill;
    /// <summary>
    /// The search centre used when findNearest is false and no lumber mill is known.
    /// </summary>
    Vector3 firstTreePos;

    List<TreeInfo> treeList = new List<TreeInfo>();
    public TreeInfo targetTree;
    public float targetDist;
    public float stopDist = 3;
    NPC_Carry carryScript;
    NPC_Mecanim npcMecanim;
    Animator _animator;

    public bool cutScene;

    public GameObject treeToCut;

    WaitForSeconds wait = new WaitForSeconds(0.5f);

    JobAssign jobAssignScript;

    void OnEnable() {
        // Started by name, so StopAllCoroutines in OnDisable ends it.
        StartCoroutine("WatchForStuck");
        WorkShop.addedLumberMill += NewLumberMill;
        UpdateStats();
        Stats_Manager.woodStatsUpdate += UpdateStats;
    }

    void OnDisable() {
        StopAllCoroutines();
        WorkShop.addedLumberMill -= NewLumberMill;
        Stats_Manager.woodStatsUpdate -= UpdateStats;
    }

    void UpdateStats() {
        maxLoad = Stats_Manager.singleton.maxWoodCarry;
    }

    void Start() {
        treeManager = GameObject.Find("TreeManager").GetComponent<Tree_List>();
        navAgent = this.GetComponent<NPC_Follow>().navAgent;
        carryScript = this.GetComponent<NPC_Carry>();
        npcMecanim = this.GetComponent<NPC_Mecanim>();
        jobAssignScript = this.GetComponent<JobAssign>();
        _animator = this.GetComponent<Animator>();

        // In a cutscene, the job starts at once with the preset tree.
        if (cutScene) {
            StartJob(treeToCut);
        }

        UpdateStats();
    }

    IEnumerator DoingJob() {
        // lookForLM is raised by NewLumberMill. Assigning the found GameObject to a bool uses
        // Unity's object-to-bool conversion, so the result is true only when a workshop was found.
        if (lookForLM && targetTree != null) {
            haveLumberMill = FindnearestWS(targetTree.tree.transform.position);
            lookForLM = false;
        }

        // NPC_Mecanim.hasLoad is the source of truth; the local copy is refreshed on every tick.
        haveLoad = npcMecanim.hasLoad;

        // A new tree is sought only when the NPC carries nothing, has no target and is not picking
        // up.
        if (!haveLoad && !haveTarget & !npcMecanim.pickUp) {
            // Chooses the search centre: the NPC itself, the known mill, or the first clicked
            // tree.
            if (findNearest) {
                targetTree = FindNearestTree(transform.position);
                haveTarget = true;
            } else {
                if (haveLumberMill) {
                    targetTree = FindNearestTree(nearestLumberMill.transform.position);
                    haveTarget = true;
                } else {
                    targetTree = FindNearestTree(firstTreePos);
                    haveTarget = true;
                }
            }
            if (targetTree == null) {
                // No free, registered tree exists, so the NPC waits and retries on the next tick.
                haveTarget = false;
            } else {
                nearestLumberMill = FindnearestWS(targetTree.tree.transform.position);

                // An unreachable tree is removed from Tree_List and the agent halts where it
                // stands. The replacement found here is checked out, but haveTarget stays false,
                // so the next tick's search releases it and searches again.
                if (!navAgent.SetDestination(targetTree.tree.transform.position)) {
                    Tree_List.singleton.RemoveTree(targetTree);
                    navAgent.SetDestination(transform.position);
                    targetTree = FindNearestTree(transform.position);
                    haveTarget = false;
                    Debug.Log("Can't get to tree");
                }
            }
        }

        if (haveLoad) {
            if (nearestLumberMill == null) {
                nearestLumberMill = FindnearestWS(transform.position);
            }
            // destination caches the last target sent, so SetDestination is not reissued on every
            // tick.
            if (destination != nearestLumberMill.transform.position) {
                destination = nearestLumberMill.transform.position;
                navAgent.SetDestination(destination);
            }
            if (!carryScript.lumber.GetActive()) {
                carryScript.DropLoad();
                carryScript.PickUpLoad("lumber");
            }

            // harvest stays true after arrival, so the first tick that has the load calls
            // CollectLumber a second time and then clears the flag.
            if (harvest) {
                CollectLumber();
                harvest = false;
            }

        } else {
            // Without a load, the NPC carries the axe.
            carryScript = GetComponent<NPC_Carry>();
            if (!carryScript.axe.GetActive()) {
                carryScript.DropLoad();
                carryScript.PickUpLoad("axe");
            }
        }

        if (haveTarget && !haveLoad) {
            targetDist = (transform.position - targetTree.tree.transform.position).magnitude;
            // Within stopDist (3 by default), the agent is stopped at its own position and the
            // lumber is collected at once.
            if (targetDist < stopDist) {
                if (destination != transform.position) {
                    destination = transform.position;
                    navAgent.SetDestination(destination);
                }

                npcMecanim.pickUp = true;
                haveTarget = false;
                harvest = true;
                CollectLumber();
            }
        }
        if (haveLoad) {
            _animator.SetBool("HasLoad", true);
        } else {
            _animator.SetBool("HasLoad", false);
        }

        // Each run waits 0.5 seconds, starts a fresh instance by name and ends, so stopping the
        // loop by name or with StopAllCoroutines works.
        yield return wait;
        StartCoroutine("DoingJob");
        yield return null;
    }

    public void CollectLumber() {
        // Only trees wider than 0.5 on x yield lumber. A smaller tree makes the NPC drop its
        // target and harvest state.
        if (targetTree.tree.transform.localScale.x > 0.5f) {
            targetTree.treeScript.HarvestTree();
            load = targetTree.treeScript.lumberAmount;
            // Load is capped at maxLoad. With lumberAmount 5 and maxLoad 2, load is 2; with
            // lumberAmount 1, load is 1. Both branches set the same animation flags.
            if (load > maxLoad) {
                load = maxLoad;
                npcMecanim.hasLoad = true;
                npcMecanim.pickUp = false;
            } else {
                npcMecanim.hasLoad = true;
                npcMecanim.pickUp = false;
            }

        } else {
            npcMecanim.pickUp = false;
            haveTarget = false;
            harvest = false;
        }
    }

    public void DropLumber() {
        npcMecanim.hasLoad = false;
        load = 0;
        carryScript.DropLoad();
        haveTarget = false;
    }

    public void StartJob(GameObject tree) {
        firstTreePos = tree.transform.position;
        targetTree = FindNearestTree(tree.transform.position);
        // With no usable workshop, the NPC loses its job and a hint is shown. FindnearestWS has
        // already called Unemploy on that path.
        if (FindnearestWS(tree.transform.position) == null) {
            jobAssignScript.Unemploy();
            UI_HintPopUp.singleton.AddHint("No Lumber Mill Built", true);
            return;
        }

        if (npcMecanim == null) {
            npcMecanim = this.GetComponent<NPC_Mecanim>();
        }

        if (navAgent == null) {
            navAgent = this.GetComponent<NPC_Follow>().navAgent;
        }

        if (_animator == null) {
            _animator = GetComponent<Animator>();
        }

       
        // FindNearestTree has just refilled treeList from Tree_List, so any non-null target is
        // contained. The else branch runs only when no tree was found, and it searches once more.
        if (treeList.Contains(targetTree)) {
            haveTarget = true;
            nearestLumberMill = FindnearestWS(targetTree.tree.transform.position);
            navAgent.SetDestination(targetTree.tree.transform.position);
        } else {
            targetTree = FindNearestTree(tree.transform.position);
            haveTarget = targetTree != null;
            if (haveTarget) {
                nearestLumberMill = FindnearestWS(targetTree.tree.transform.position);
                navAgent.SetDestination(targetTree.tree.transform.position);
            }
        }
        StartCoroutine("DoingJob");
    }

    public TreeInfo FindNearestTree(Vector3 pos) {
        // Releases the current target first, so it can be found again by this search or by others.
        if (targetTree != null) {
            targetTree.treeScript.checkedOut = false;
        }
        if (treeManager != null) {
            treeList = treeManager.treeInfoList;
        } else {
            treeManager = GameObject.Find("TreeManager").GetComponent<Tree_List>();
            treeList = treeManager.treeInfoList;
        }

        float smallestDist = Mathf.Infinity;
        TreeInfo nearestTree = null;
        for (int i = 0; i < treeList.Count; i++) {
            float tempDist = (pos - treeList[i].tree.transform.position).magnitude;
            // A tree counts only if it is not checked out and is registered. On a tie, the earlier
            // index is kept.
            if (tempDist < smallestDist && !treeList[i].treeScript.checkedOut && treeList[i].treeScript.registered) {
                nearestTree = treeList[i];
                smallestDist = (pos - treeList[i].tree.transform.position).magnitude;
            }
        }
        if (nearestTree != null) {
            // Checking out the winner stops later searches from choosing it.
            nearestTree.treeScript.CheckOutTree();
        }
        return nearestTree;
    }

    GameObject FindnearestWS(Vector3 pos) {
        // No workshop at all unemploys the NPC and returns null.
        GameObject[] workshops = GameObject.FindGameObjectsWithTag("WorkShop");
        if (workshops.Length == 0) {
            if (jobAssignScript == null)
                jobAssignScript = GetComponent<JobAssign>();
            jobAssignScript.Unemploy();
            return null;
        }
        float smallestDist = Mathf.Infinity;
        GameObject nearestWorkShop = null;
        for (int i = 0; i < workshops.Length; i++) {
            // Offline, every workshop counts. Online, only workshops this client owns count, or
            // any workshop during a cutscene.
            if (PhotonNetwork.offlineMode) {
                float tempDist = (pos - workshops[i].transform.position).magnitude;
                if (tempDist < smallestDist) {
                    nearestWorkShop = workshops[i];
                    smallestDist = tempDist;
                }

            } else {
                if (workshops[i].GetComponent<PhotonView>().isMine || cutScene) {
                    float tempDist = (pos - workshops[i].transform.position).magnitude;
                    if (tempDist < smallestDist) {
                        nearestWorkShop = workshops[i];
                        smallestDist = tempDist;
                    }
                }
            }
        }
        // Workshops exist but none qualify, so the NPC is unemployed as well.
        if(nearestWorkShop == null) {
            jobAssignScript.Unemploy();
            return null;
        }
        return nearestWorkShop;
    }

    float threshold = 0.1f;
    /// <summary>
    /// Checks once per second and restarts only while distToTarget exceeds the agent's remaining
    /// distance by more than threshold; otherwise the check ends.
    /// </summary>
    IEnumerator WatchForStuck() {
        yield return new WaitForSeconds(1);
        if (navAgent == null) {
            navAgent = this.GetComponent<NavMeshAgent>();
        }
        float diff = distToTarget - navAgent.remainingDistance;
        if (diff > threshold) {
            StartCoroutine("WatchForStuck");
        }
        yield return null;
    }

    float timer1;

    float distToTarget;

    bool lookForLM;

    void NewLumberMill() {
        // Read on the next DoingJob tick that has a target tree.
        lookForLM = true;
    }

    /// <summary>
    /// The last destination sent to the agent, compared on each tick.
    /// </summary>
    Vector3 destination;
}
