/*
 * Job for an NPC at a fletcher building. The first worker to arrive claims the building's
 * fletcherNPC slot and wanders between the building's child points tagged WanderPt. If the slot is
 * taken, or on StartRecruit, the worker switches to Archer_Job and this script disables itself.
 * DoingJob repeats every half second, and OnDisable releases the slot and stops it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Fletcher_Job : MonoBehaviour
{
    public GameObject fletcherBuilding;
    private Fletcher_Building fBuildingScript;
    public List<Vector3> wanderPts = new List<Vector3>();
    public int numWPts = 0;
    public NavMeshAgent navAgent;
    public float brakingDist;
    
    private Vector3 destination;
    private WaitForSeconds wait = new WaitForSeconds(.5f);

    void OnDisable()
    {
        if (fBuildingScript != null)
        {
            fBuildingScript.fletcherNPC = null;
        }

        StopAllCoroutines();
    }

    /// <summary>
    /// Once the agent is nearly there, it picks a random point; the integer Random.Range excludes
    /// the upper bound, so 3 points give index 0, 1 or 2.
    /// </summary>
    IEnumerator DoingJob()
    {
        if (navAgent.remainingDistance < brakingDist)
        {
            int randPt = Random.Range(0, numWPts);
            if (destination != wanderPts[randPt])
            {
                destination = wanderPts[randPt];
                navAgent.SetDestination(destination);
            }
        }

        yield return wait;

        // Each pass starts the next one, and StopAllCoroutines in OnDisable is what ends the
        // chain.
        StartCoroutine("DoingJob");

        yield return null;
    }

    public void StartJob(GameObject fletcher)
    {
        navAgent = GetComponent<NPC_Follow>().navAgent;
        fletcherBuilding = fletcher;

        if (fletcherBuilding.GetComponent<Fletcher_Building>().fletcherNPC == null)
        {
            fBuildingScript = fletcherBuilding.GetComponent<Fletcher_Building>();
            fBuildingScript.fletcherNPC = gameObject;
        }
        else
        {
            Archer_Job archerScript = gameObject.GetComponent<Archer_Job>();
            archerScript.enabled = true;
            archerScript.StartJob(fletcher);
            this.enabled = false;
            return;
        }

        wanderPts.Clear();

        foreach (Transform child in fletcher.transform)
        {
            if (child.tag == "WanderPt")
            {
                wanderPts.Add(child.position);
            }
        }

        numWPts = wanderPts.Count;

        int randPt = Random.Range(0, numWPts - 1);
        // The first walk goes to the first wander point, so the building needs at least one
        // WanderPt child.
        navAgent.SetDestination(wanderPts[0]);

        StartCoroutine("DoingJob");
	}



    public void StartRecruit(GameObject fletcher)
    {
        Archer_Job archerScript = gameObject.GetComponent<Archer_Job>();
        archerScript.enabled = true;
        archerScript.StartJob(fletcher);
        this.enabled = false;
    }

    /// <summary>
    /// fBuildingScript is only set when this worker claimed the slot in StartJob.
    /// </summary>
    public void QuitJob(GameObject fletcher)
    {
        fBuildingScript.fletcherNPC = null;
        gameObject.GetComponent<JobAssign>().Unemploy();
    }

}
