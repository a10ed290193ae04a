/*
 * Represents a mine building. Start raises the static addedMine event, and mineStatUpdate keeps
 * BuildingStats.maxWorkers equal to Stats_Manager.maxMineWorkers. When an NPC enters the trigger
 * with an enabled MineralHarvest and no load, the mine calls PlayMiningAnimation, which gives that
 * NPC a full carry.
 */
using UnityEngine;

public class MineScript : MonoBehaviour {

    public GameObject loadingPoint;
    MineralHarvest mineralHavest;
	public int oreRemaining = 10000;

	public delegate void NewMine();
	public static event NewMine addedMine;

    void OnEnable() {
        Stats_Manager.mineStatUpdate += UpdateStats;	
    }

    void OnDisable() {
        Stats_Manager.mineStatUpdate -= UpdateStats;	
    }

	void Start () {
		if(addedMine != null) {
			addedMine();
		}
	}

    void OnTriggerEnter(Collider other) {
        // Colliders without MineralHarvest are ignored.
        if (other.gameObject.GetComponent<MineralHarvest>()) {
            mineralHavest = other.gameObject.GetComponent<MineralHarvest>();
            if(!mineralHavest.hasLoad && mineralHavest.enabled) {
                mineralHavest.PlayMiningAnimation();
            }
         }
    }

    void UpdateStats() {
        this.GetComponent<BuildingStats>().maxWorkers = Stats_Manager.singleton.maxMineWorkers;
    }

}
