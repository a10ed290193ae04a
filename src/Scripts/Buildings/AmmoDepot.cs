/*
 * Stores catapult and ballista ammunition counts for a building, shows them as piles of objects,
 * and copies them into the building's inventory every frame. An NPC carrying a load that enters
 * the trigger adds one unit to the smaller count, and reload workers without ammo are flagged as
 * being at the depot. Depots with a non-zero view ID announce themselves through the static
 * addedAmmoDepot event.
 */
using System.Collections.Generic;
using UnityEngine;

public class AmmoDepot : MonoBehaviour
{
    private int maxAmmo;
    private int tempAmmo;
    public List<GameObject> ammoCatList;
    public List<GameObject> ammoBallistList;
    public GameObject loadingPoint;

    public int ammoCat = 5;
    public int ammoBallista = 5;
    public int ammo = 5;

    private BuildingStats buildStats;

    public List<Inventory> inventoryList = new List<Inventory>();

    public delegate void NewAmmoDepot();

    public static event NewAmmoDepot addedAmmoDepot;


    void Start()
    {
        // Raising the event makes AmmoDepotJob listeners set lookForAD, so their next search can
        // pick this depot.
        if (addedAmmoDepot != null && gameObject.GetComponent<PhotonView>().viewID != 0)
        {
            addedAmmoDepot();
        }

        UpdateAmmo();
        buildStats = GetComponent<BuildingStats>();
    }

    void Update()
    {
        // inventoryList must hold at least two entries: index 0 mirrors catapult ammo and index 1
        // mirrors ballista ammo.
        inventoryList[0].itemAmount = ammoCat;
        inventoryList[1].itemAmount = ammoBallista;
        buildStats.inventoryList = inventoryList;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "NPC")
        {
            // Both job components are used without null checks, so every object tagged NPC that
            // enters the trigger needs them.
            AmmoDepotJob nPC_Script = other.gameObject.GetComponent<AmmoDepotJob>();
            WeaponsReloadJobScript reload = other.gameObject.GetComponent<WeaponsReloadJobScript>();

            if (nPC_Script.hasLoad && nPC_Script.enabled)
            {
                // PlayLoadingAnimation clears the worker's hasLoad, so the same load is not
                // counted again on a later entry.
                nPC_Script.PlayLoadingAnimation();

                // Each delivery tops up the smaller count, and ties go to catapult ammo: 5 and 5
                // gives cat 6, and the next delivery gives ballista 6.
                if (ammoCat > ammoBallista)
                {
                    ammoBallista++;
                }
                else
                {
                    ammoCat++;
                }
                UpdateAmmo();
            }

            if(reload.enabled)
            {
                if (!reload.hasAmmo)
                {
                    reload.atDepot = true;
                }

            }
        }
    }

    //- Updates the resource pile
    public void UpdateAmmo()
    {        
        // A count of N shows the first N pile objects. For example, ammoBallista 3 with five
        // objects shows indices 0 to 2 and hides 3 and 4; counts above the list size show every
        // object.
        for (int i = 0; i < ammoBallistList.Count; i++)
        {
            if (i < ammoBallista)
            {
                ammoBallistList[i].SetActive(true);
            }
            else
            {
                ammoBallistList[i].SetActive(false);
            }
        }

        for (int i = 0; i < ammoCatList.Count; i++)
        {
            if (i < ammoCat)
            {
                ammoCatList[i].SetActive(true);
            }
            else
            {
                ammoCatList[i].SetActive(false);
            }
        }
    }
}
