/*
 * Shows timed tutorial hints. Event handlers, subscribed in Start, set progress flags as buildings
 * go up, jobs are assigned, weapons fire, bombs land and menus open. Several coroutines check
 * those flags on fixed waits and send hint text to UI_HintPopUp. Each coroutine repeats by
 * starting a new copy of itself by name after its wait, and stops once the flags show the player
 * has done what it teaches. OnDisable removes most subscriptions and stops every coroutine, and
 * OnDestroy removes the remaining two.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



public class UI_Hint_Tracker : MonoBehaviour {

    /// <summary>
    /// Caches the instance found by the singleton getter.
    /// </summary>
    private static UI_Hint_Tracker s_singleton;
    /// <summary>
    /// Is filled in Start. StartHint, EconomyHints, JobHints and RandomBits use this cache, while
    /// FlagHints, UIHints and ActionHints look up UI_HintPopUp.singleton on each pass.
    /// </summary>
    private UI_HintPopUp popUpScript;

    /// <summary>
    /// These flags are set by SomethingBuilt from building names. Nothing in this class sets any
    /// flag back to false, so each hint topic only moves forward.
    /// </summary>
    [Header("Buildings")]
    public bool builtWarehouse = false;
    public bool builtLumberMill = false;
    public bool builtNPC = false;
    public bool builtMine = false;
    public bool builtAmmoDepot = false;
    public bool builtWeapon = false;
    public bool builtBombDepot = false;
    public bool builtTrap = false;
    public bool builtFletcher = false;
    public bool builtFlag = false;

    //Jobs Assigned
    [Header("Jobs Assigned")]
    public bool jobAssigned = false;
    /// <summary>
    /// The job handlers do not map name to name: LumberJobAdded sets woodAssigned,
    /// LumberMillJobAdded sets lumberAssigned, MineJobAdded sets mineralAssigned, and
    /// BombMakeJobAdded sets bombDepotAssigned.
    /// </summary>
    public bool woodAssigned = false;
    public bool lumberAssigned = false;
    public bool mineralAssigned = false;
    public bool stoneAssigned = false;
    public bool weaponAssigned = false;
    public bool ammoDepotAssigned = false;
    public bool bombDepotAssigned = false;
    public bool bombDeliveryAssigned = false;
    public bool fletcherAssigned = false;
    public bool archerAssigned = false;
    public bool campfireAssigned = false;

    //Player Actions
    [Header("Player Actions")]
    public bool bombDelivered = false;
    public bool weaponFired = false;

    //Other Bits
    [Header("Other Bits")]
    public bool buildMenuOpened = false;
    public bool upgradeMenuOpened = false;
    public bool workerMenuOpened = false;
    public bool weaponMenuOpened = false;

    //Resources Collected
    [Header("Resources Collected")]
    public bool woodCollected = false;


    /// <summary>
    /// Every hint loop reuses these waits instead of creating a new yield object on each pass. The
    /// waits are 5, 10, 30 and 60 seconds.
    /// </summary>
    WaitForSeconds shortWait = new WaitForSeconds(5f);
    WaitForSeconds mediumWait = new WaitForSeconds(10f);
    WaitForSeconds longWait = new WaitForSeconds(30f);
    WaitForSeconds veryLongWait = new WaitForSeconds(60f);

    /// <summary>
    /// Finds and caches the tracker lazily, and gives null if the scene has none.
    /// </summary>
    public static UI_Hint_Tracker singleton
    {
        get
        {
            if(s_singleton == null)
            {
                s_singleton = GameObject.FindObjectOfType<UI_Hint_Tracker>();
            }
            return s_singleton;
        }
    }
	// Use this for initialization
	void Start () {

        // The popup is cached before any coroutine starts, because every hint loop writes to it.
        popUpScript = UI_HintPopUp.singleton;

        // These events are static, so each subscription keeps this object referenced until it is
        // removed. That is why OnDisable and OnDestroy remove the subscriptions.
        RegisterBuild.addedBuilding += SomethingBuilt;
        JobAssign.jobAdded += JobAdded;
        JobAssign.ammoDepotJobAdded += AmmoDepotJobAdded;
        JobAssign.mineJobAdded += MineJobAdded;
        JobAssign.weaponsJobAdded += WeaponsJobAdded;
        JobAssign.bombMakeJobAdded += BombMakeJobAdded;
        JobAssign.lumberJobAdded += LumberJobAdded;
        JobAssign.lumberMillJobAdded += LumberMillJobAdded;
        JobAssign.stoneJobAdded += StoneJobAdded;
        JobAssign.fletcherJobAdded += FletcherJobAdded;
        JobAssign.campfireJobAdded += CampfireJobAdded;

        BombDeliver_Apex.bombDropped += BombDelivered;
        BombDeliver_Apex.bombDeliveryAdd += BombDeliveryJobAdded;
        // Both the bomb-delivery event and the bomb-make event set bombDeliveryAssigned, not
        // bombDepotAssigned.
        BombDeliver_Apex.bombMakeAdded += BombDeliveryJobAdded;


        CatapultScript.catapultFired += WeaponFired;

        UI_Options.menuOpened += MenuOpened;

        // campfireAssigned can be set by this event or by JobAssign.campfireJobAdded.
        Campfire_Job.campFireJobAdded += CampfireJobAdded;
        Archer_Job.archerJobAdded += ArcherJobAdded;

        // Starting coroutines by name lets StopAllCoroutines end them. This form accepts at most
        // one argument, which DelayHints uses for its delay.
        StartCoroutine("StartHint");
        StartCoroutine("EconomyHints");

        StartCoroutine("JobHints");

        // The action, UI, flag and random hints wait 60 seconds before they begin.
        StartCoroutine("DelayHints", 60f);
    }

    /// <summary>
    /// Start runs only once per object, so re-enabling does not subscribe the handlers again or
    /// restart the hints. After a disable, the hints stay off.
    /// </summary>
    void OnDisable()
    {

        RegisterBuild.addedBuilding -= SomethingBuilt;
        JobAssign.jobAdded -= JobAdded;
        JobAssign.ammoDepotJobAdded -= AmmoDepotJobAdded;
        JobAssign.mineJobAdded -= MineJobAdded;
        JobAssign.weaponsJobAdded -= WeaponsJobAdded;
        JobAssign.bombMakeJobAdded -= BombMakeJobAdded;
        JobAssign.lumberJobAdded -= LumberJobAdded;
        JobAssign.lumberMillJobAdded -= LumberMillJobAdded;
        JobAssign.stoneJobAdded -= StoneJobAdded;
        JobAssign.fletcherJobAdded -= FletcherJobAdded;
        JobAssign.campfireJobAdded -= CampfireJobAdded;
        BombDeliver_Apex.bombDropped -= BombDelivered;
        BombDeliver_Apex.bombDeliveryAdd -= BombDeliveryJobAdded;
        CatapultScript.catapultFired -= WeaponFired;
        UI_Options.menuOpened -= MenuOpened;
        Archer_Job.archerJobAdded -= ArcherJobAdded;

        StopAllCoroutines();

    }

    /// <summary>
    /// These two subscriptions survive a disable and are removed only when the object is destroyed.
    /// </summary>
    void OnDestroy()
    {
        BombDeliver_Apex.bombMakeAdded -= BombDeliveryJobAdded;
        Campfire_Job.campFireJobAdded -= CampfireJobAdded;
    }

    /// <summary>
    /// Waits 10 seconds, then shows the first missing step in the order warehouse, lumber mill,
    /// worker, mine. It repeats until all four are built.
    /// </summary>
    IEnumerator StartHint()
    {
        
        yield return mediumWait;

        // The else-if chain shows at most one hint per pass. For example, with a warehouse but no
        // lumber mill, only the lumber mill hint appears.
        if (!builtWarehouse && !builtLumberMill)
        {
            popUpScript.AddHint("Start with a Warehouse and Lumbermill", false);
        }else if (!builtWarehouse)
        {
            popUpScript.AddHint("Hint: Build a Warehouse", false);
        } else if (!builtLumberMill)
        {
            popUpScript.AddHint("Hint: Build a Lumber Mill", false);
        }else if (!builtNPC)
        {
            popUpScript.AddHint("Add a Worker to Collect Resources", false);
        }else if(builtNPC && builtWarehouse && builtLumberMill && !builtMine)
        {
            popUpScript.AddHint("Mines Can Only be Built at Special Points", false);
        }
        else
        {
            // This branch is reached only when all four are built. It just delays the exit below,
            // which then ends the loop.
            yield return mediumWait;
        }

        

        if (builtWarehouse && builtLumberMill && builtNPC && builtMine)
        {
        }
        else
        {
            // The new copy waits its own 10 seconds before it checks again, so one StartHint runs
            // at a time.
            StartCoroutine("StartHint");
        }
        
    }

    /// <summary>
    /// Does not wait before its first pass, so it checks right at Start. After that it repeats
    /// every 10 seconds until wood, lumber, stone and mineral jobs all exist.
    /// </summary>
    IEnumerator EconomyHints()
    {
        if(builtWarehouse && builtNPC)
        {
            if (!woodAssigned && builtLumberMill)
            {
                popUpScript.AddHint("Assign a Worker to Chop Down Trees", false);
            }
            else if (!lumberAssigned && builtLumberMill)
            {
                popUpScript.AddHint("Assign a Worker to a Lumber Mill to Process Wood", false);
            }

            // This check is separate from the one above, so one pass can show two hints. For
            // example, with wood assigned but no lumber-mill worker, both the lumber mill hint and
            // a quarry hint appear.
            if (woodAssigned && builtLumberMill) //start of the economy
            {
                if (!stoneAssigned)
                {
                    // The integer Random.Range leaves out the upper bound, so it gives 0 or 1 and
                    // each quarry hint appears about half the time.
                    if(Random.Range(0, 2) > 0)
                    {
                        popUpScript.AddHint("Workers Assigned to Quarries will Collect Stone", false);
                    }
                    else
                    {
                        popUpScript.AddHint("Quarries are at Fixed Locations Around a Map", false);
                    }
                    
                }else if (!mineralAssigned && builtMine)
                {
                    popUpScript.AddHint("Workers Assigned to a Mine will Collect Minerals", false);
                }

            }

            

        }


        if (mineralAssigned && stoneAssigned && lumberAssigned && woodAssigned)
        {
            //all good
        }else
        {
            yield return mediumWait;
            StartCoroutine("EconomyHints");
        }
    }

    IEnumerator JobHints()
    {
        
        // Until a warehouse and a worker exist, this checks again every 30 seconds without showing
        // anything. The yield break ends this copy after the new one starts.
        if(!builtWarehouse || !builtNPC)
        {
            yield return longWait;
            StartCoroutine("JobHints");
            yield break;
            
        }else
        {
            if (!jobAssigned)
            {
                popUpScript.AddHint("Assign Selected Workers by Right Clicking on Buildings", false);
            }else
            {
                // This gives an integer from 0 to 8. A 0 has no case and falls to the default
                // line. Each numbered case shows its hint only while that feature is still unused,
                // and otherwise the pass shows nothing.
                int randHintNum = Random.Range(0, 9);

                switch (randHintNum)
                {
                    case 1:
                        // Because of the OR, the hint keeps appearing until a depot is both built
                        // and staffed.
                        if (!bombDepotAssigned || !builtBombDepot)
                        {
                            popUpScript.AddHint("Workers Make Bombs at Bomb Depots", false);
                        }
                        break;
                    case 2:
                        if (!lumberAssigned || !builtLumberMill)
                        {
                            popUpScript.AddHint("Workers turn Wood into usable Lumber at the Lumber Mill", false);

                        }
                        break;
                    case 3:
                        if (!fletcherAssigned || !builtFletcher)
                        {
                            popUpScript.AddHint("Workers will Produce Arrows at a Fletcher", false);
                        }
                        break;
                    case 4:
                        if (!ammoDepotAssigned || !builtAmmoDepot)
                        {
                            popUpScript.AddHint("Keep Ammo Depots full by assigning Workers", false);
                        }
                        break;
                    case 5:
                        if (!weaponAssigned || !builtWeapon)
                        {
                            popUpScript.AddHint("Workers will Load Siege Weapons", false);
                        }
                        break;
                    case 6:
                        if (!archerAssigned || !builtFletcher)
                        {
                            popUpScript.AddHint("Defensive Archers can be Recruited at the Fletcher", false);
                        }
                        break;
                    case 7:
                        if (!bombDeliveryAssigned || !builtBombDepot)
                        {
                            popUpScript.AddHint("Offensive Bombers can be Recruited at a Bomb Depot", false);
                        }
                        break;
                    case 8:
                        // Unlike the other cases, this one uses AND. It fires only when a bomb
                        // depot exists but no bomb delivery has happened yet.
                        if(!bombDeliveryAssigned && builtBombDepot)
                        {
                            popUpScript.AddHint("Deliver bombs by pressing 'b' and right clicking", false);
                        }
                        break;

                    default:
                        popUpScript.AddHint("My Favorite Color is Green...", false);
                        break;
                }


            }

        }


        // The loop ends when these six flags are all set, and then only after the current pass.
        // Archer, campfire and bomb-depot flags do not affect when it ends.
        if (jobAssigned && bombDeliveryAssigned && lumberAssigned && fletcherAssigned && ammoDepotAssigned && weaponAssigned)
        {
            //all good
        }
        else
        {
            // While any of them is unset, the loop repeats every 60 seconds.
            yield return veryLongWait;
            StartCoroutine("JobHints");
        }



    }

    /// <summary>
    /// Only Start starts this, passing 60. After that delay it starts the four later hint loops at
    /// the same moment.
    /// </summary>
    IEnumerator DelayHints(float delay)
    {
        yield return new WaitForSeconds(delay);
        StartCoroutine("ActionHints");
        StartCoroutine("UIHints");
        StartCoroutine("FlagHints");
        StartCoroutine("RandomBits");
    }

    IEnumerator RandomBits()
    {
        // This gives 0 to 3, and 3 falls to the default settings hint.
        int randomHint = Random.Range(0, 4);

        switch (randomHint)
        {
            case 0:
                popUpScript.AddHint("Rotate Buildings with SHIFT the Mouse Wheel", false);
                break;
            case 1:
                popUpScript.AddHint("Knock Over Players Flags to Destroy Them", false);
                break;
            case 2:
                popUpScript.AddHint("Hold CRTL to Repeatedly Place Units or Buildings", false);
                break;
            default:
                popUpScript.AddHint("These Hints can be Turned Off in the Settings Menu", false);
                break;
        }


        // No flag ends this loop. It shows a hint every 60 seconds until StopAllCoroutines runs in
        // OnDisable.
        yield return veryLongWait;
        StartCoroutine("RandomBits");
    }

    IEnumerator FlagHints()
    {
        // Once any flag has been built, the loop ends for good.
        if (builtFlag)
        {
            yield break;
        }else
        {
            // This gives 0 to 2, and each value has its own case.
            int randomHint = Random.Range(0, 3);

            switch (randomHint)
            {
                case 0:
                    UI_HintPopUp.singleton.AddHint("Flags Determine Area of Control", false);
                    break;
                case 1:
                    UI_HintPopUp.singleton.AddHint("Building Can Only be Placed Near Flags", false);
                    break;
                case 2:
                    UI_HintPopUp.singleton.AddHint("Knock Over Flags to Destroy Buildings", false);
                    break;
            } 

        }

        yield return longWait;
        StartCoroutine("FlagHints");
    }

    IEnumerator UIHints()
    {

        // Opening any of the four menus ends this loop for good. Until then, it repeats every 30
        // seconds.
        if(buildMenuOpened || upgradeMenuOpened || workerMenuOpened || weaponMenuOpened)
        {
            yield break;
        }else
        {
            UI_HintPopUp.singleton.AddHint("Buttons on the Right Open Menus", false);
        }


        yield return longWait;
        StartCoroutine("UIHints");
    }

    IEnumerator ActionHints()
    {
        // Ends for good once the player has both fired a weapon and delivered a bomb.
        if(weaponFired && bombDelivered)
        {
            yield break;
        }else if (builtWarehouse)
        {
            // This gives 0 to 3, and 0 falls to the default line. Cases 1 to 3 show a hint only
            // when the related building exists and the action has not yet been done.
            int randHintNum = Random.Range(0, 4);

            switch (randHintNum)
            {
                case 1:
                    if (!weaponFired && builtWeapon)
                    {
                        UI_HintPopUp.singleton.AddHint("Fire Selected Weapon by Right Clicking on Target", false);
                    }
                    break;
                case 2:
                    if (!weaponFired && builtWeapon)
                    {
                        UI_HintPopUp.singleton.AddHint("Assign Multiple Weapon Targets by Holding Shift", false);
                    }
                    break;
                case 3:
                    if (!bombDelivered && builtBombDepot)
                    {
                        UI_HintPopUp.singleton.AddHint("To Deliver a Bomb Press 'b' then Right Click", false);
                    }
                    break;
                default:
                    UI_HintPopUp.singleton.AddHint("Did you know one guy made this game?", false);
                    break;
            }
        }
        else
        {
            // If there is no warehouse when this runs, the coroutine ends without starting a new
            // copy. ActionHints then does not run again.
            yield break;
        }

        // After a pass that reaches a switch, the next check comes 60 seconds later.
        yield return veryLongWait;
        StartCoroutine("ActionHints");

    }

    /// <summary>
    /// Matches the exact lowercase names sent by UI_Options.menuOpened, and ignores any other name.
    /// </summary>
    void MenuOpened(string _name)
    {
        switch(_name)
        {
            case "build":
                buildMenuOpened = true;
                break;
            case "upgrade":
                upgradeMenuOpened = true;
                break;
            case "workers":
                workerMenuOpened = true;
                break;
            case "weapons":
                weaponMenuOpened = true;
                break;
            default:
                break;
        }
    }


    /// <summary>
    /// Matches the names sent with RegisterBuild.addedBuilding. "WorkShop" sets the lumber mill
    /// flag, both "Catapult" and "Ballista" set builtWeapon, and unknown names are ignored.
    /// </summary>
    void SomethingBuilt(string _name)
    {
        switch(_name)
        {
            case "Warehouse":
                builtWarehouse = true;
                break;
            case "WorkShop":
                builtLumberMill = true;
                break;
            case "AmmoDepot":
                builtAmmoDepot = true;
                break;
            case "BombDepot":
                builtBombDepot = true;
                break;
            case "Catapult":
                builtWeapon = true;
                break;
            case "Ballista":
                builtWeapon = true;
                break;
            case "Fletcher":
                builtFletcher = true;
                break;
            case "Mine":
                builtMine = true;
                break;
            case "Trap":
                builtTrap = true;
                break;
            case "Flag":
                builtFlag = true;
                break;
            case "NPC":
                builtNPC = true;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// This and the handlers below only set a flag to true, so the same event arriving more than
    /// once changes nothing.
    /// </summary>
    void JobAdded()
    {
        jobAssigned = true;
    }

    void AmmoDepotJobAdded()
    {
        ammoDepotAssigned = true;
    }

    void MineJobAdded()
    {
        mineralAssigned = true;
    }

    void WeaponsJobAdded()
    {
        weaponAssigned = true;
    }

    void BombMakeJobAdded()
    {
        bombDepotAssigned = true;
    }

    void BombDeliveryJobAdded()
    {
        bombDeliveryAssigned = true;
    }

    void LumberJobAdded()
    {
        woodAssigned = true;
    }

    void LumberMillJobAdded()
    {
        lumberAssigned = true;
    }

    void StoneJobAdded()
    {
        stoneAssigned = true;
    }

    void FletcherJobAdded()
    {
        fletcherAssigned = true;
    }

    void ArcherJobAdded()
    {
        archerAssigned = true;
    }

    void CampfireJobAdded()
    {
        campfireAssigned = true;
    }


    void BombDelivered()
    {
        bombDelivered = true;
    }

    void WeaponFired()
    {
        weaponFired = true;
    }


}
