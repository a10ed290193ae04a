/*
 * Marks a stone quarry. At start it gathers its direct children named "Gathering Point", and it
 * tells any NPC with an enabled Harvest_Stone job that enters its trigger to collect stone. It
 * also updates its building's worker limit whenever Stats_Manager raises stoneStatsUpdate.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuarryScript : MonoBehaviour
{
    public Harvest_Stone stoneJob;
    public List<GameObject> miningPoints = new List<GameObject>();

    private void OnEnable()
    {
        Stats_Manager.stoneStatsUpdate += UpdateStats;
    }

    private void OnDisable()
    {
        Stats_Manager.stoneStatsUpdate -= UpdateStats;
    }

    void Start()
    {
        foreach (Transform child in transform)
        {
            if (child.name == "Gathering Point")
            {
                miningPoints.Add(child.gameObject);
            }
        }
    }


    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "NPC")
        {
            if (other.gameObject.GetComponent<Harvest_Stone>())
            {
                // stoneJob keeps the last harvesting NPC that entered; NPCs whose harvesting job
                // is disabled are skipped.
                stoneJob = other.gameObject.GetComponent<Harvest_Stone>();

                if (stoneJob.enabled)
                {
                    stoneJob.CollectStone();
                    Debug.Log("Collecting Stone");
                }
            }
        }
    }

    private void UpdateStats()
    {
        gameObject.GetComponent<BuildingStats>().maxWorkers = Stats_Manager.singleton.maxQuarryWorkers;
    }
}
