/*
 * Tracks the player's lumber, stone, minerals and build points and refreshes four UI labels about
 * once a second. It settles purchases against the costs Build_Costs returns for an asset name.
 * CheckFunds and MakePurchase each look the price up again, which can run an inflation step, then
 * test all four costs; only MakePurchase deducts them. LostResources scales the three material
 * totals down by a fraction.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


public class Enconomy_Manager : MonoBehaviour
{
    static Enconomy_Manager s_singleton;

    /// <summary>
    /// A float; the fund checks truncate it to an int, so 9.8 points can't pay a build-point cost
    /// of 10.
    /// </summary>
    public float buildPoints;
    public int lumber = 100;
    public int stone = 100;
    public int minerals = 100;


    public int BPtsPerMin = 5;

    public Text buildPtsUI;
    public Text lumberPts;
    public Text stonePts;
    public Text mineralPts;

    int numLumber;
    int numStone;
    int numMinerals;
    float numBP;

    /// <summary>
    /// One WaitForSeconds instance reused by every DoUpdate run.
    /// </summary>
    WaitForSeconds wait = new WaitForSeconds(1);
    prices assetPrice;

    public static Enconomy_Manager singleton
    {
        get
        {
            if (s_singleton == null)
            {
                s_singleton = FindObjectOfType<Enconomy_Manager>();
            }
            return s_singleton;
        }
    }
    // Use this for initialization
	void Start ()
    {
        // Start runs only once per component, so this is the single launch point of the refresh
        // loop.
        StartCoroutine("DoUpdate");
	}
    void OnDisable()
    {
        StopCoroutine("DoUpdate");
    }

    #region IEnumerator DoUpdate()
    /// <summary>
    /// Writes all four totals to their labels, waits one second, then starts a fresh copy of itself
    /// by name and ends. The refresh therefore repeats each second as a chain of short coroutines,
    /// all stoppable by the name OnDisable uses.
    /// </summary>
    IEnumerator DoUpdate()
    {
        buildPtsUI.text = "" + buildPoints;
        lumberPts.text = "" + lumber;
        stonePts.text = "" + stone;
        mineralPts.text = "" + minerals;
        yield return wait;
        StartCoroutine("DoUpdate");
        yield return null;
    }
    #endregion

    #region bool CheckFunds(string asset)
    /// <summary>
    /// Read-only test that returns true only when every cost of the asset fits the current totals;
    /// an unknown name logs an error and returns false.
    /// </summary>
    public bool CheckFunds(string asset)
    {
        assetPrice = Build_Costs.singleton.GetPrices(asset);
        if (assetPrice == null)
        {
            Debug.LogError("Missing Asset Prices on Stats");
            return false;
        }
        numLumber = assetPrice.lumber;
        numStone = assetPrice.stone;
        numMinerals = assetPrice.minerals;
        numBP = assetPrice.bp;

        if (numLumber > lumber
            || numStone > stone
            || numMinerals > minerals
            || numBP > (int)buildPoints)
        {
            return false;
        }
        return true;
    }
    #endregion

    #region bool MakePurchase(string asset)
    /// <summary>
    /// Repeats the CheckFunds test against the current totals, then deducts all four costs only if
    /// every one fits; on failure nothing changes. Unknown names return false without logging.
    /// </summary>
    public bool MakePurchase(string asset)
    {
        assetPrice = Build_Costs.singleton.GetPrices(asset);
        if (assetPrice == null)
        {
            return false;
        }
        
        numLumber = assetPrice.lumber;
        numStone = assetPrice.stone;
        numMinerals = assetPrice.minerals;
        numBP = assetPrice.bp;

        if (numLumber > lumber 
            || numStone > stone 
            || numMinerals > minerals 
            || numBP > (int)buildPoints)
        {
            return false;
        }
        lumber -= numLumber;
        stone -= numStone;
        minerals -= numMinerals;
        buildPoints -= numBP;
        return true;
    }
    #endregion

    /// <summary>
    /// percentLost is a fraction: 0.25 keeps 75%, so 10 lumber becomes floor(7.5) = 7. Build points
    /// are left untouched.
    /// </summary>
    public void LostResources(float percentLost)
    {
        float percentGained = 1 - percentLost;
        lumber = Mathf.FloorToInt(lumber * percentGained);
        stone = Mathf.FloorToInt(stone * percentGained);
        minerals = Mathf.FloorToInt(minerals * percentGained);
    }
}
