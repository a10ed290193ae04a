/*
 * Acts as a drop-off point where NPCs with a job script unload or collect goods through its
 * trigger. Resource totals live in Enconomy_Manager.singleton, and the static stone, minerals and
 * lumber fields copy them each frame. This makes the fields shared across all warehouses. Static
 * events tell listeners about each drop-off and about warehouses being added or lost. When there
 * aren't enough resources, ammo and bomb workers are retried every 5 seconds until they are served
 * or destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WareHouse : MonoBehaviour
{
    //things the we need
    Enconomy_Manager store;
    public static int stone;
    public static int minerals;
    public static int lumber = 0;
    BuildingStats buildStats;
    public GameObject dropOff;
	public bool cutscene;

	public Vector4 catAmmoCost = new Vector4(0,2,0,20);
    public List<Inventory> inventoryList = new List<Inventory>();

    //new way to get resourcses based on how meany warehouses we have.
    public delegate void Lumber(int lumber);
    public static event Lumber dropOffLumber;

    public delegate void Stone(int stone);
    public static event Stone dropOffStone;

    public delegate void Minerals(int Minerals);
    public static event Minerals dropOffMinerals;


    //new way to add and lose warehouses
    public delegate void NewWarehouse();
    public static event NewWarehouse addedWarehouse;

    void Start()
    {
        if (GameObject.Find("Stats"))
        {
            store = Enconomy_Manager.singleton;
        }
        buildStats = GetComponent<BuildingStats>();

        // Objects whose PhotonView has viewID 0 skip both the add event and the loss handling in
        // OnDestroy.
        if (addedWarehouse != null && gameObject.GetComponent<PhotonView>().viewID != 0)
        {
            addedWarehouse();
        }
    }

    void OnDestroy()
    {
        //get total warehouses, convert to percentage and lose that much. 
        if (gameObject.GetComponent<PhotonView>().viewID == 0)
        {
            return;
        }

        int warehouseAmount = 0;
        WareHouse[] allWarehouses;
        allWarehouses = FindObjectsOfType(typeof(WareHouse)) as WareHouse[];
        warehouseAmount = allWarehouses.Length;
        // With 3 warehouses found, newPercent is 1/(3+2) = 0.2. More warehouses mean a smaller
        // share is lost.
        float newPercent = 1f / (warehouseAmount + 2f);
        if (Enconomy_Manager.singleton != null)
        {
            Enconomy_Manager.singleton.LostResources(newPercent);
        }
        if (addedWarehouse != null)
        {
            addedWarehouse();
        }
    }

    // Update is called once per frame
    void Update()
    {
        lumber = Enconomy_Manager.singleton.lumber;
        stone = Enconomy_Manager.singleton.stone;
        minerals = Enconomy_Manager.singleton.minerals;
		
        // inventoryList must hold at least three entries: index 0 is lumber, 1 is stone and 2 is
        // minerals.
        inventoryList[0].itemAmount = lumber;
		inventoryList[1].itemAmount = stone;
		inventoryList[2].itemAmount = minerals;
        buildStats.inventoryList = inventoryList;
    }

    public void ReceiveLumber(int num)
    {
        // During a cutscene, deliveries and charges are ignored, but the drop-off events in
        // OnTriggerEnter still fire.
        if (cutscene)
            return;
        Enconomy_Manager.singleton.lumber += num;
    }

    public void ReceiveStone(int num)
    {
        if (cutscene)
            return;
        Enconomy_Manager.singleton.stone += num;
    }

    public void ReceiveMinerals(int num)
    {
        if (cutscene)
            return;
        // Unlike lumber and stone, the static minerals field is updated at once instead of waiting
        // for the next Update.
        minerals = Enconomy_Manager.singleton.minerals += num;
    }

    void OnTriggerEnter(Collider col)
    {
        if(col.tag == "NPC")
        {
            // Each NPC must have every job component, since each check calls GetComponent and
            // reads enabled. The first enabled job in this order decides the action.
            if (col.gameObject.GetComponent<Harvest_Stone>().enabled == true)
            {
                Harvest_Stone stoneWorker = col.gameObject.GetComponent<Harvest_Stone>();
                // The load is read before DropStone, which is called next, so the amount delivered
                // is the one carried.
                int dropStone = stoneWorker.load;
                if(dropOffStone!=null)
                {
                    dropOffStone(dropStone);
                }
               
                stoneWorker.DropStone();
                ReceiveStone(dropStone);
                
            }
            else if (col.gameObject.GetComponent<MineralHarvest>().enabled == true)
            {
                MineralHarvest mineralWorker = col.gameObject.GetComponent<MineralHarvest>();
                int dropMinerals = mineralWorker.mineralAmount;
                if (dropOffMinerals!=null)
                {
                    dropOffMinerals(dropMinerals);
                }
                
                mineralWorker.PlayLoadingAnimation();
                ReceiveMinerals(dropMinerals);
            }
            else if (col.gameObject.GetComponent<AmmoDepotJob>().enabled == true)
            {
                CollectStone(col.gameObject);
            }
            else if (col.gameObject.GetComponent<WorkShop_Job>().enabled == true)
            {
                WorkShop_Job WSWorker = col.gameObject.GetComponent<WorkShop_Job>();
                ReceiveLumber(WSWorker.lumber);
                if(dropOffLumber !=null)
                {
                    dropOffLumber(WSWorker.lumber);
                }
                
                // The worker's lumber is zeroed only after it has been credited and reported.
                WSWorker.lumber = 0;
                WSWorker.ReturnToWS();
            }
            else if (col.gameObject.GetComponent<BombDeliver_Apex>().enabled == true)
            {
                CollectMinerals(col.gameObject);
            }
        }
    }

    void CollectStone(GameObject npc){
        // This compares the static totals copied in the last Update against the "ammo" price. If
        // the worker already has a load, nothing is charged and no retry is scheduled.
        if(stone >= Build_Costs.singleton.GetPrices("ammo").stone && lumber >= Build_Costs.singleton.GetPrices("ammo").lumber){

            //gets the amo depot script
            AmmoDepotJob ADworker = npc.GetComponent<AmmoDepotJob>();

            //if the cat is not carrying stone allow it to collect it.
            if(!ADworker.hasLoad)
            {
                //an animation is used to synch the collecting of stone with the npc    
                Debug.Log("Loading");
                ADworker.PlayMiningAnimation();
                // The ammo price is charged by passing negative amounts to the Receive methods.
                ReceiveLumber(-Build_Costs.singleton.GetPrices("ammo").lumber);
                ReceiveStone(-Build_Costs.singleton.GetPrices("ammo").stone);
                
            }
        }
        else{
            StartCoroutine(WaitForStone(npc));
        }
    }

    /// <summary>
    /// Waits 5 seconds and tries to collect stone again, as long as the npc still exists.
    /// </summary>
    /// <returns>The for stone.</returns>
    /// <param name="npc">Npc.</param>
    IEnumerator WaitForStone(GameObject npc)
    {
        yield return new WaitForSeconds(5);
        // there is lumber and stone now. GET STONE!
        if (npc != null)
        {
            CollectStone(npc);
        }
        yield return null;
    }



    void CollectMinerals(GameObject npc)
    {
        BombDeliver_Apex BDscript = npc.GetComponent<BombDeliver_Apex>();
        int cost = BDscript.carryCapacity;
        // store is set in Start only when a "Stats" object exists. For example, with carryCapacity
        // 5 and 12 minerals, minerals drop to 7 and mineralsCarry gains 5.
        if (store.minerals >= cost)
        {
            ReceiveMinerals(-cost);
            BDscript.mineralsCarry += cost;
            BDscript.TurnOnCarryMinerals();
            BDscript.ReturnToBD();
        }
        else
        {
            StartCoroutine(WaitForMinerals(npc));
        }
    }

    IEnumerator WaitForMinerals(GameObject npc)
    {
        yield return new WaitForSeconds(5);
        //there are minerals now lets get ouse!
        if (npc != null)
        {
            CollectMinerals(npc);
        }
        yield return null;
    }

}
