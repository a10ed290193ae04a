/*
 * Runs a worker's reload job for a catapult or ballista. StartingPoint stores the weapon, finds
 * the nearest ammo depot and starts DoingJob, which takes one step every half second and then
 * restarts itself. Carrying a round, the worker walks to the weapon and loads it; otherwise it
 * waits by a loaded weapon or walks to the depot for a round. Nothing here sets atWeapon or
 * atDepot to true, so taking and loading wait until they are.
 */
using System.Collections;
using UnityEngine;

public class WeaponsReloadJobScript : MonoBehaviour
{
    public GameObject weaponGO;
    public NavMeshAgent navAgent;

    //- Bools
    public bool atWeapon;
    public bool hasAmmo;
    public bool atDepot;

    private CatapultScript catScript;
    private GameObject nearestAmmoDepot;
    private AmmoDepot ammoDepot;
    private bool lookForAD;
    private Vector3 destination;

    private JobAssign jobAssignScript;
    private NPC_Carry carryScript;
    private Animator _animator;

    WaitForSeconds wait = new WaitForSeconds(0.5f);

    void Awake()
    {
        navAgent = GetComponent<NPC_Follow>().navAgent;
        jobAssignScript = GetComponent<JobAssign>();
        carryScript = GetComponent<NPC_Carry>();
        _animator = GetComponent<Animator>();
    }

    void OnEnable()
    {
        atWeapon = false;
        hasAmmo = false;
        atDepot = false;
        AmmoDepot.addedAmmoDepot += NewAmmoDepot;
    }

    void OnDisable()
    {
        AmmoDepot.addedAmmoDepot -= NewAmmoDepot;
        // In Unity, disabling a script alone does not stop its coroutines, so the loop is stopped
        // here by name; the string form matches the StartCoroutine("DoingJob") calls.
        StopCoroutine("DoingJob");
    }

    public void StartingPoint(GameObject weapon)
    {
        weaponGO = weapon;
        catScript = weapon.GetComponent<CatapultScript>();
        FindNearestAmmoDepot();
        StartCoroutine("DoingJob");
    }

    IEnumerator DoingJob()
    {
        //- The weapon is gone
        if (weaponGO == null)
        {
            jobAssignScript.Unemploy();
            yield break;
        }

        //- Find new ammo depot on Event
        if (lookForAD || nearestAmmoDepot == null)
        {
            FindNearestAmmoDepot();
            lookForAD = false;
        }

        if (hasAmmo)
        {
            if (atWeapon)
            {
                LoadWeapon();
            }
            else
            {
                GoTo(catScript.loadingPoint.transform.position);
            }
        }
        else if (catScript.isLoaded)
        {
            //- Wait by the weapon until it has fired
            GoTo(catScript.loadingPoint.transform.position);
        }
        else if (ammoDepot != null)
        {
            if (atDepot)
            {
                TakeAmmo();
            }
            else
            {
                GoTo(ammoDepot.loadingPoint.transform.position);
            }
        }

        _animator.SetBool("HasLoad", hasAmmo);

        yield return wait;
        // Each pass starts a fresh coroutine and lets this one end, so the loop runs until the
        // script is disabled or the weapon is gone.
        StartCoroutine("DoingJob");
    }

    void GoTo(Vector3 point)
    {
        // SetDestination is called only when the target changes, so the half-second passes do not
        // reissue the same path each time.
        if (destination != point)
        {
            destination = point;
            navAgent.SetDestination(point);
        }
    }

    //- Take one ammo of the weapon's kind from the depot (or wait there for it); only a new arrival at the weapon loads it
    void TakeAmmo()
    {
        // The weapon's kind is read from its object name: only "Ballista" takes ballista ammo, and
        // any other name takes catapult ammo.
        if (weaponGO.name == "Ballista")
        {
            // An empty depot leaves every flag unchanged, so the next pass tries again from the
            // depot.
            if (ammoDepot.ammoBallista <= 0)
                return;
            ammoDepot.ammoBallista--;
            carryScript.PickUpLoad("ballista");
        }
        else
        {
            if (ammoDepot.ammoCat <= 0)
                return;
            ammoDepot.ammoCat--;
            carryScript.PickUpLoad("catapult");
        }
        ammoDepot.UpdateAmmo();
        hasAmmo = true;
        atDepot = false;
        atWeapon = false;
    }

    void LoadWeapon()
    {
        hasAmmo = false;
        atDepot = false;
        carryScript.DropLoad();
        catScript.isLoaded = true;
        catScript.canFire = true;
    }

    //- Find the nearest ammo depot
    void FindNearestAmmoDepot()
    {
        float lowest = Mathf.Infinity;
        nearestAmmoDepot = null;
        ammoDepot = null;

        foreach (GameObject depot in GameObject.FindGameObjectsWithTag("Ammo Depot"))
        {
            // While connected to Photon, only the depots this client owns count; offline, every
            // depot counts.
            if (!depot.GetComponent<PhotonView>().isMine && PhotonNetwork.connected)
                continue;

            float dist = Vector3.Magnitude(depot.transform.position - transform.position);
            if (dist < lowest)
            {
                lowest = dist;
                nearestAmmoDepot = depot;
            }
        }

        if (nearestAmmoDepot != null)
        {
            ammoDepot = nearestAmmoDepot.GetComponent<AmmoDepot>();
        }
    }

    void NewAmmoDepot()
    {
        // Only flags the search, which then runs on the next DoingJob pass rather than inside the
        // event.
        lookForAD = true;
    }
}
