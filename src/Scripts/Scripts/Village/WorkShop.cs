/*
 * A lumber mill building. Lumberjacks that enter its trigger carrying a load hand it over into the
 * lumber count. Each frame that count is copied into the first inventory entry, and the list is
 * given to BuildingStats. Max workers follows the stats manager, set at Start and on every wood
 * stats event. Start raises addedLumberMill only for a mill with a non-zero view ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorkShop : MonoBehaviour
{
    //the lumber mill keeps the lumber its lumberjacks bring until its worker carries it to a warehouse
    public int lumber;
    BuildingStats buildStats;
    public List<Inventory> inventoryList = new List<Inventory>();

    public delegate void NewLumberMill();
    public static event NewLumberMill addedLumberMill;

    void OnEnable()
    {
        Stats_Manager.woodStatsUpdate += UpdateStats;
    }

    void OnDisable()
    {
        Stats_Manager.woodStatsUpdate -= UpdateStats;
    }

    void Start()
    {
        buildStats = GetComponent<BuildingStats>();
        UpdateStats();

        if (addedLumberMill != null && gameObject.GetComponent<PhotonView>().viewID != 0)
        {
            addedLumberMill();
        }
    }

    void Update()
    {
        if (inventoryList.Count > 0)
        {
            inventoryList[0].itemAmount = lumber;
            buildStats.inventoryList = inventoryList;
        }
    }

    //- The lumber mill workers upgrade
    void UpdateStats()
    {
        GetComponent<BuildingStats>().maxWorkers = Stats_Manager.singleton.maxLMWorkers;
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.tag == "NPC")
        {
            Harvest_Lumber lumberjack = col.gameObject.GetComponent<Harvest_Lumber>();
            // Any collider tagged NPC is expected to have Harvest_Lumber. A disabled one, or one
            // with an empty load, is ignored.
            if (lumberjack.enabled && lumberjack.load > 0)
            {
                lumber += lumberjack.load;
                lumberjack.DropLumber();
            }
        }
    }
}
