/*
 * Grants build points on a timer. Every timeSeconds it adds BPtsPerTime to the economy's
 * buildPoints and raises addBp with the same amount, which Resource_Challenge listens to. The
 * flagStatsUpdate event replaces the rate with Stats_Manager's bpRate.
 */
using UnityEngine;
using System.Collections;

public class Flag_BP : MonoBehaviour
{
    //Generate BuildPoints For Player
    public delegate void BuildPoints(int bp);
    public static event BuildPoints addBp;
    public Enconomy_Manager store;
    public int BPtsPerTime = 5;
    public float timeSeconds = 10f;

    void OnEnable()
    {
        Stats_Manager.flagStatsUpdate += UpdateStats;
    }

    void OnDisable()
    {
        Stats_Manager.flagStatsUpdate -= UpdateStats;
    }

    // Use this for initialization
    void Start()
    {
        store = Enconomy_Manager.singleton;
        StartCoroutine("BPtsOverTime");
    }

    IEnumerator BPtsOverTime()
    {
        yield return new WaitForSeconds(timeSeconds);
        // With the defaults, 5 points every 10 seconds gives 30 points per minute.
        store.buildPoints += BPtsPerTime;
        if (addBp != null)
        {
            addBp(BPtsPerTime);
        }
        StartCoroutine("BPtsOverTime");
    }

    void UpdateStats()
    {
        BPtsPerTime = Stats_Manager.singleton.bpRate;
    }
}
