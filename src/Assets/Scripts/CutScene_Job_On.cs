/*
 * On every frame, enables each job component whose flag is set. It never disables any of them, so
 * clearing a flag later leaves that job running.
 */
using UnityEngine;

public class CutScene_Job_On : MonoBehaviour {
	
    public WeaponsReloadJobScript weaponsJob;
    public bool weapons;

    public Harvest_Lumber lumberJob;
    public bool lumber;

    public Harvest_Stone stoneJob;
    public bool stone;

    public MineralHarvest mineralJob;
    public bool mineral;
    
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        if (weapons) {
            weaponsJob.enabled = true;
        }
        if (lumber) {
            lumberJob.enabled = true;
        }
        if (stone) {
            stoneJob.enabled = true;
        }
        if (mineral) {
            mineralJob.enabled = true;
        }
	}
}
