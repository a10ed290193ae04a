/*
 * Holds a fletcher building's arrow stock. An NPC-tagged unit entering with an enabled Archer_Job
 * is marked ready when at least 5 arrows are held. Otherwise the building checks again every 5
 * seconds until that holds. AddArrows builds one arrow per arrowBuildTime.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Fletcher_Building : MonoBehaviour
{
    public GameObject fletcherNPC;
	public int numArrows = 5;
    public int lumber;
    public GameObject arrowPickUp;
    public float arrowBuildTime = 10.0f;
	public bool buildArrow = true;

    private BuildingStats bldgStats;

    public List<Inventory> inventoryList = new List<Inventory>();


    void Awake()
    {
        bldgStats = GetComponent<BuildingStats>();
    }

    void OnTriggerEnter(Collider col)
    {
        // Any collider tagged NPC is expected to carry Archer_Job.
        if (col.tag == "NPC")
        {
            Archer_Job archerScript = col.gameObject.GetComponent<Archer_Job>();

            if (archerScript.enabled == true && numArrows >= 5)
            {
                archerScript.archerReady = true;
            }
            else
            {
                StartCoroutine(WaitForArrows(col.gameObject));
            }
        }
    }

    /// <summary>
    /// Starts a fresh copy of itself each time the stock is still under 5.
    /// </summary>
    IEnumerator WaitForArrows(GameObject npc)
    {
        yield return new WaitForSeconds(5.0f);

        if (numArrows >= 5)
        {
            Archer_Job archerScript = npc.GetComponent<Archer_Job>();
            archerScript.archerReady = true;
        }
        else
        {
            StartCoroutine(WaitForArrows(npc));
        }

        yield return null;
    }


    /// <summary>
    /// buildArrow stays false for the whole build, so it shows whether an arrow is in progress.
    /// </summary>
    IEnumerator AddArrows()
	{
		buildArrow = false;

		yield return new WaitForSeconds(arrowBuildTime);

		buildArrow = true;
		numArrows += 1;

		yield return null;
	}

}
