/*
 * Makes an NPC wander around the nearest campfire that this Photon client owns. Start looks up the
 * NavMeshAgent, sends the agent to a random point near that campfire, and raises campFireJobAdded.
 * The Waiting coroutine then pauses 4 to 7 seconds and calls ContinueCFJob, which picks the next
 * point and starts Waiting again, so the loop runs until the component is disabled. OnEnable
 * restarts the loop only after Start has set navAgent.
 */
using UnityEngine;
using System.Collections;

public class CampFire : MonoBehaviour {

    public System.Collections.Generic.List<GameObject> wanderPts = new System.Collections.Generic.List<GameObject>();
}

public class Campfire_Job : Photon.MonoBehaviour {

    public delegate void campFireJob();
    /// <summary>
    /// Raised from Start of each Campfire_Job, after its first wander target has been set.
    /// </summary>
    public static event campFireJob campFireJobAdded;

    public GameObject campFire;
    public CampFire cfScript;

    public Vector3 nextLocation;

    NavMeshAgent navAgent;

    void Start() {
        // OnEnable runs before Start, so on the first enable navAgent is still null and OnEnable
        // does nothing. Start is what begins the job the first time.
        navAgent = GetComponent<NPC_Follow>().navAgent;
        StartCFJob();
        if (campFireJobAdded != null) {
            campFireJobAdded();
        }
    }

    void OnEnable() {
        if (navAgent != null) {
            StartCFJob();
        }	
    }

    void OnDisable() {
        // Stopping by string only works because the coroutine is always started by the name
        // "Waiting".
        StopCoroutine("Waiting");	
    }

    void StartCFJob() {
        campFire = GetNearestCampFire();
        if (campFire != null) {
            nextLocation = PickNextWanderPt();

            navAgent.SetDestination(nextLocation);
        }
        // The wait loop starts even when no campfire was found, so the search is retried on each
        // cycle.
        StartCoroutine("Waiting");
    }

    void ContinueCFJob() {
        if (campFire != null) {
            nextLocation = PickNextWanderPt();

            navAgent.SetDestination(nextLocation);
        } else {
            // In a cycle that only finds a campfire, the agent does not move; the next cycle gives
            // it a point.
            campFire = GetNearestCampFire();
        }
        StartCoroutine("Waiting");
    }

    GameObject GetNearestCampFire() {
        GameObject[] campfires = GameObject.FindGameObjectsWithTag("CampFire");
        float smallestDist = Mathf.Infinity;
        GameObject nearestCampFire = null;
        for (int i = 0; i < campfires.Length; i++) {
            // Campfires owned by other network clients are skipped.
            if (campfires[i].GetComponent<PhotonView>().isMine) {
                float tempDist = (transform.position - campfires[i].transform.position).magnitude;
                if (tempDist < smallestDist) {
                    nearestCampFire = campfires[i];
                    smallestDist = tempDist;
                }
            }
        }
        if (nearestCampFire != null) {
            // Caches the chosen campfire's CampFire component as a side effect of the search.
            cfScript = nearestCampFire.GetComponent<CampFire>();
            return nearestCampFire;
        }
        return null;
    }

    Vector3 PickNextWanderPt() {
        Vector3 dest;
        Vector2 dest2d = Random.insideUnitCircle;
        // Scales the unit-circle sample to a radius of 10. For example, (0.3, -0.5) becomes (3,
        // -5).
        dest2d *= 10;
        if (campFire == null) {
            campFire = GetNearestCampFire();
        }
        // The 2D sample maps to x and z, so the point keeps the campfire's height. Using the
        // example above, the offset is (3, 0, -5).
        dest = campFire.transform.position + new Vector3(dest2d.x, 0, dest2d.y);
        NavMeshHit hit;

        // If no navmesh point lies within 2 units, the raw point is returned unchanged.
        if (NavMesh.SamplePosition(dest, out hit, 2.0f, NavMesh.AllAreas)) {
            dest = hit.position;
        }
        return dest;

    }

    IEnumerator Waiting() {
        // Both bounds are ints, so the int overload applies and the wait is a whole number from 4
        // to 7.
        float waitTime = Random.Range(4, 8);
        yield return new WaitForSeconds(waitTime);
        ContinueCFJob();
        yield return null;
    }

}
