/*
 * Turns on up to eight smoke effects on the parent building as its hit points fall, checking every
 * 0.5 s. The thresholds are nested, so a smoke object appears only after every earlier threshold
 * has been crossed: at 42 hit points (below 60, 55, 50 and 45, but not 40), smoke1 to smoke4 are
 * active. Smoke is only switched on here, never off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FireControl : MonoBehaviour
{
    private BuildingStats buildStats;
    public GameObject smoke1;
    public GameObject smoke2;
    public GameObject smoke3;
    public GameObject smoke4;
    public GameObject smoke5;
    public GameObject smoke6;
    public GameObject smoke7;
    public GameObject smoke8;
    public float step1 = 60, step2 = 55, step3 = 50, step4 = 45, step5 = 40, step6 = 35, step7 = 30, step8 = 10;
    WaitForSeconds wait = new WaitForSeconds(0.5f);

    void Start()
    {
        buildStats = transform.parent.GetComponent<BuildingStats>();
        // When the parent PhotonView's view ID is 0, the script disables itself and the check loop
        // never starts.
        if (transform.parent.GetComponent<PhotonView>().viewID == 0)
        {
            enabled = false;
            return;
        }
        StartCoroutine("CheckBurnState");
    }


    IEnumerator CheckBurnState()
    {
        float buildHP = buildStats.hitPoints;

        if (buildHP < step1)
        {
            smoke1.SetActive(true);
            if (buildHP < step2)
            {
                smoke2.SetActive(true);
                if (buildHP < step3)
                {
                    smoke3.SetActive(true);
                    if (buildHP < step4)
                    {
                        smoke4.SetActive(true);
                        if (buildHP < step5)
                        {
                            smoke5.SetActive(true);
                            if (buildHP < step6)
                            {
                                smoke6.SetActive(true);
                                if (buildHP < step7)
                                {
                                    smoke7.SetActive(true);
                                    if (buildHP < step8)
                                    {
                                        smoke8.SetActive(true);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        yield return wait;
        // Repeats by starting a fresh copy of itself after each wait instead of looping.
        StartCoroutine("CheckBurnState");
        yield return null;
    }
}
