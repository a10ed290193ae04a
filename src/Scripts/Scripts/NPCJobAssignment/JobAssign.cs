/*
 * Gives an NPC a job from the building or object it is sent to, with the job kept as a display
 * string. A workplace arrives through the NotificationsManager.assignJob event, which is
 * subscribed only while the component is enabled, or through BeRecruited. The exact name or tag of
 * the workplace picks one job script, which is enabled and started. Static events report the new
 * job, and NPCManager.singleton is told the NPC's new role. Each path first calls
 * DisableJobScripts so that only one job script runs at a time.
 */
using UnityEngine;

public class JobAssign : Photon.MonoBehaviour
{
	private ClickToSelect clickToSelect;
	public AmmoDepotJob ammoJob;
	public MineralHarvest mineralHavest;
	public WeaponsReloadJobScript weaponReloadJob;
	public BombDeliver_Apex bombDeliverScript;
	public Harvest_Lumber lumberScript;
	public WorkShop_Job workShopScript;
	public Harvest_Stone stoneScript;
	public Fletcher_Job fletcherScript;
	public Archer_Job archerScript;
	public Swordsman swordScript;
	public Campfire_Job campfireScript;
	public ConstructionYard_Job cyScript;
	/// <summary>
	/// Holds values such as "Unemployed", "Miner" or "Swordman", and is compared by exact string
	/// throughout.
	/// </summary>
	public string job = "Unemployed";
	BuildingStats workPlaceStats;
	shaderGlow shaderGlowScript;
	NotificationsManager nm;
	NPCManager npcManagerScript;
	NPC_Carry carryScript;
	Animator _animator;
	[HideInInspector]
	public UI_Menu_Select menuButton;
	bool waiting = false;
    
    //new ways to initiate stuff
    public delegate void assignedJob();
    /// <summary>
    /// These events are static, so a subscriber hears about job changes on every NPC, not on one
    /// instance.
    /// </summary>
    public static event assignedJob jobAdded;
    #region delegates
    public delegate void ammoDepotJob();
    public static event ammoDepotJob ammoDepotJobAdded;

    public delegate void mineralJob();
    public static event mineralJob mineJobAdded;

    public delegate void weaponsJob();
    public static event weaponsJob weaponsJobAdded;

    public delegate void bombMakeJob();
    public static event bombMakeJob bombMakeJobAdded;

    public delegate void lumberJob();
    public static event lumberJob lumberJobAdded;

    public delegate void lumberMillJob();
    public static event lumberMillJob lumberMillJobAdded;

    public delegate void stoneJob();
    public static event stoneJob stoneJobAdded;

    public delegate void fletcherJob();
    public static event fletcherJob fletcherJobAdded;

    public delegate void campfireJob();
    public static event campfireJob campfireJobAdded;

    public delegate void cyJob();
    public static event cyJob cyJobAdded;
    #endregion
    //delegates are done
	void Awake()
	{
		nm = GetComponent<NotificationsManager>();
		clickToSelect = GetComponent<ClickToSelect>();
		carryScript = GetComponent<NPC_Carry>();
		_animator = GetComponent<Animator>();
		shaderGlowScript = GetComponent<shaderGlow>();
	}

	void Start()
	{
		// A nonzero ownerId means a player owns this view, and only the owning client registers
		// the NPC with the manager. npcManagerScript is set only here, so OnDestroy removes only
		// NPCs that were registered this way.
		if (photonView.ownerId != 0)
		{	
			if (photonView.isMine) //only take care of this one if we are the owner				
			{ //this one is mine we can set values
				if (npcManagerScript == null) {
					npcManagerScript = NPCManager.singleton;
					npcManagerScript.EmployeeNPC (gameObject, "Unemployed", null);
				}
			}
		}
		job = "Unemployed";
	}

	void OnEnable(){
		NotificationsManager.assignJob += GetNewJob;
	}

	void OnDisable(){
		NotificationsManager.assignJob -= GetNewJob;
	}

	/// <summary>
	/// When the NPC is killed or scrapped remove it from the count.
	/// </summary>
	void OnDestroy(){
		if(npcManagerScript != null){
			npcManagerScript.removeNPC(gameObject);			
		}

	}

    public void GetNewJob(GameObject workPlace, bool assignedByBldg)
    {
        // This only runs for the currently selected NPC, unless a building assigned it.
        if (clickToSelect.selected || assignedByBldg == true)
        {
            DisableJobScripts();
            if (job != "Unemployed" || job != string.Empty)
            {
                // This runs before workPlaceStats is reassigned, so any release of a slot goes to
                // the previous workplace's stats. It leaves job as "Unemployed", which is why an
                // unmatched workplace below ends with no job.
                RemoveUnemployedWorker();
            }

            workPlaceStats = workPlace.GetComponent<BuildingStats>();

            // Trees and weapons are not checked for a free slot. If a building has no opening, the
            // NPC is registered as unemployed and nothing else happens.
            if (workPlace.tag != "Tree" && workPlace.tag != "Weapon")
            {
                bool hasOpening = workPlaceStats.CheckForOpening(gameObject);
                if (!hasOpening)
                {
                    NPCManager.singleton.EmployeeNPC(gameObject, "Unemployed", null);
                    return;
                }
            }

            if (workPlace.name == "AmmoDepot")
            {
                job = "Ammo Depot";
                ammoJob.enabled = true;
                ammoJob.StartPoint(workPlace);
                if (ammoDepotJobAdded != null)
                {
                    ammoDepotJobAdded();
                }
            }
            else if (workPlace.name == "BombDepot")
            {
                job = "Bomb Maker";
                bombDeliverScript.enabled = true;
                bombDeliverScript.StartJob(workPlace);
                if (bombMakeJobAdded!=null)
                {
                    bombMakeJobAdded();
                }
                
            }
            else if (workPlace.name == "Mine")
            {
                job = "Miner";
                mineralHavest.enabled = true;
                mineralHavest.StartPoint(workPlace);
                if (mineJobAdded !=null)
                {
                    mineJobAdded();
                }
            }
            else if (workPlace.name == "Catapult" || workPlace.name == "Ballista")
            {
                job = "Weapons";
                weaponReloadJob.enabled = true;
                weaponReloadJob.StartingPoint(workPlace);
                if (weaponsJobAdded !=null)
                {
                    weaponsJobAdded();
                }
            }
            else if (workPlace.tag == "Tree")
            {
                job = "Lumber";
                lumberScript.enabled = true;
                lumberScript.StartJob(workPlace);
                if (lumberJobAdded !=null)
                {
                    lumberJobAdded();
                }
            }
            else if (workPlace.tag == "WorkShop")
            {
                job = "Lumber Mill";
                workShopScript.enabled = true;
                workShopScript.StartJob(workPlace);
                if (lumberMillJobAdded !=null)
                {
                    lumberMillJobAdded();
                }
            }
            else if (workPlace.name == "Quarry")
            {
                job = "Stone";
                stoneScript.enabled = true;
                stoneScript.StartJob(workPlace);
                if (stoneJobAdded !=null)
                {
                    stoneJobAdded();
                }
            }
            else if (workPlace.name == "Fletcher")
            {
                job = "Fletcher";
                fletcherScript.enabled = true;
                fletcherScript.StartJob(workPlace);
                if (fletcherJobAdded !=null)
                {
                    fletcherJobAdded();
                }
            }
            else if (workPlace.name == "Construction Yard")
            {
                job = "Weapon Builder";
                cyScript.enabled = true;
                cyScript.StartJob(workPlace);
                if (cyJobAdded !=null)
                {
                    cyJobAdded();
                }
            }
            // This is skipped when no branch matched, so the building UI, the manager and jobAdded
            // are updated only for real assignments.
            if (job != "Unemployed")
            {
                if (workPlaceStats != null)
                {
                    workPlaceStats.UpdateUIJobAssignments(gameObject);
                }

                NPCManager.singleton.EmployeeNPC(gameObject, job, workPlace);
                if (jobAdded !=null)
                {
                    jobAdded();
                }
            }
            // Unemploy turns the campfire script on as part of the release above, so it is turned
            // off again here.
            campfireScript.enabled = false; //campfire script always turns off.
        }
        // The menu entry is refreshed even when the NPC wasn't selected and nothing changed.
        if (menuButton != null)
        {
            menuButton.UpdateNPCInfo();
        }
    }

	/// <summary>
	/// Turns an NPC into a unit such as a bomber, archer or swordsman, picked by workplace name
	/// and, at the barracks, by type.
	/// </summary>
	public void BeRecruited(GameObject workPlace, int type)
	{
		DisableJobScripts();
		workPlaceStats = workPlace.GetComponent<BuildingStats>();

		if (workPlace.name == "BombDepot") {
			bombDeliverScript.enabled = true;
			job = "Bomber";
			bombDeliverScript.StartRecruit (workPlace);
		} else if (workPlace.name == "Fletcher") {
			fletcherScript.enabled = true;
			job = "Archer";
			fletcherScript.StartRecruit (workPlace);
		} else if (workPlace.name == "Factory") {
			Debug.Log ("Factory Script Not Defined!");
			job = "Factory";
		} else if (workPlace.name == "Barracks") {
			// Type 0 and any value other than 1 and 2 make a swordsman. Types 1 and 2 only leave
			// the job scripts disabled and keep the old job string.
			switch(type){
			case 0:
				swordScript.enabled = true;
				job = "Swordman";
				swordScript.StartJob(workPlace);
				break;
			case 1:
				break;
			case 2:
				break;
			default:
				swordScript.enabled = true;
				job = "Swordman";
				swordScript.StartJob(workPlace);
				break;
			}
		}
		else{
			// A workplace that can't recruit releases the NPC into unemployment instead.
			RemoveUnemployedWorker();
		}
		if(job != "Unemployed"){
			NPCManager.singleton.EmployeeNPC(gameObject, job, gameObject);
            
		}
		if (menuButton != null)
		{
			menuButton.UpdateNPCInfo();
		}
	}

	public void DisableJobScripts()
	{
		// The NPC drops anything it carries and the load animation flag is cleared, so the next
		// job starts empty-handed.
		carryScript.DropLoad();
		_animator.SetBool("HasLoad", false);
		ammoJob.enabled = false;
		weaponReloadJob.enabled = false;
		bombDeliverScript.enabled = false;
		mineralHavest.enabled = false;
		lumberScript.enabled = false;
		stoneScript.enabled = false;
		fletcherScript.enabled = false;
		archerScript.enabled = false;
		workShopScript.enabled = false;
		cyScript.enabled = false;
		if (campfireScript != null)
		{
			campfireScript.enabled = false;
		}
	}

	public void Unemploy()
	{
		// Calling this on an unemployed NPC does nothing, so repeated calls are harmless.
		if (job == "Unemployed")
		{
			return;
		}
		DisableJobScripts();
		job = "Unemployed";
		if (campfireScript != null)
		{
			campfireScript.enabled = true;
		}
		NPCManager.singleton.EmployeeNPC(gameObject, job, null);
		if (menuButton != null)
		{
			menuButton.UpdateNPCInfo();
		}
	}

	public void RemoveUnemployedWorker()
	{
		// These jobs hold no slot in a building's stats, matching the Tree and Weapon paths that
		// skip CheckForOpening, so there is nothing to release. Other jobs must give their slot
		// back to workPlaceStats first.
		if (job == "Unemployed" || job == "Lumber" || job == "Weapons" || job == "Archer")
		{
			Unemploy();
		}
		else
		{
			workPlaceStats.RemoveUnemployedWorker(gameObject);
			Unemploy();
		}
	}
}
