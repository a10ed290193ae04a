/*
 * Runs an NPC's construction-yard work. StartJob resolves the agent and SpeedMonitor, registers
 * the worker through ConstructionYard.AddWorker, and starts DoingJob. Every 8 seconds, DoingJob
 * tries to claim a random job point, walks there, and releases the point if this worker still
 * holds it. OnDisable clears onTheJob, frees any point this worker holds, and stops the loop.
 */
using UnityEngine;
using System.Collections;

public class ConstructionYard_Job : MonoBehaviour {

    public GameObject constructionYard;
    ConstructionYard cyScript;
    BuildingStats building;

    NavMeshAgent navAgent;
    private SpeedMonitor speedScript;
    int jobPoint;

    /// <summary>
    /// A single cached wait object is reused on every cycle.
    /// </summary>
    WaitForSeconds jobWait = new WaitForSeconds(8.0f);

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    void OnDisable() {
        if (speedScript != null) {
            speedScript.onTheJob = false;
        }
        // A point is freed only while this worker still owns it, so another worker's claim is left
        // intact.
        if (cyScript != null && cyScript.jp[jobPoint].worker == gameObject) {
            ClearJP(jobPoint);
        }
        StopAllCoroutines();
    }

    IEnumerator DoingJob() {
        Debug.Log("Doing CY Job");
        // The int overload excludes the upper bound, so the index is 0 to Count-1.
        int randInt = Random.Range(0, cyScript.jp.Count);
        // When the chosen point is taken, this cycle claims nothing and the agent keeps its
        // previous destination.
        if (!cyScript.jp[randInt].occupied) {
            cyScript.jp[randInt].occupied = true;
            cyScript.jp[randInt].worker = this.gameObject;
            jobPoint = randInt;
            // onTheJob is set only within 20 units of the yard; it is not cleared here when the
            // worker is farther away.
            if (CheckDistance()) {
                speedScript.onTheJob = true;
            }
            if (navAgent.destination != cyScript.jp[randInt].location) {
                navAgent.destination = cyScript.jp[randInt].location;
            }
        }

        yield return jobWait;
        if (cyScript.jp[randInt].worker == gameObject) {
            ClearJP(randInt);
        }
        StartCoroutine(DoingJob());
    }

    public void StartJob(GameObject workPlace) {
        if (navAgent == null) {
            navAgent = GetComponent<NPC_Follow>().navAgent;
        }
        if (speedScript == null) {
            speedScript = GetComponent<SpeedMonitor>();
        }
        
        constructionYard = workPlace;
        cyScript = workPlace.GetComponent<ConstructionYard>();
        building = workPlace.GetComponent<BuildingStats>();

        // When AddWorker refuses, QuitJob hands the NPC to JobAssign.Unemploy. The coroutine start
        // below is still reached.
        if (!cyScript.AddWorker(this.gameObject)) {
            QuitJob();
        }
        StartCoroutine(DoingJob());
    }

    public void QuitJob() {
        GetComponent<JobAssign>().Unemploy();
    }

    void ClearJP(int num) {
        cyScript.jp[num].occupied = false;
        cyScript.jp[num].worker = null;
    }

    bool CheckDistance() {
        float travelDist = (transform.position - constructionYard.transform.position).magnitude;
        if (travelDist < 20) {
            return true;
        } else {
            return false;
        }
    }

}
