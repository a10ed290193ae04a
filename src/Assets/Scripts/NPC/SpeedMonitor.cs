/*
 * Every 0.1 seconds, sets the NPC's NavMeshAgent speed from Stats_Manager: the walk value while
 * the animator's HasLoad flag is set or onTheJob is true, and the run value otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpeedMonitor : MonoBehaviour
{
    public bool hasLoad;
    public bool onTheJob;

    public float walkSpeed = 3f;
    public float runSpeed = 6f;

    private NavMeshAgent navAgent;
    private Animator _animator;
    WaitForSeconds wait = new WaitForSeconds(0.1f);

    void Start()
    {
        navAgent = GetComponent<NPC_Follow>().navAgent;        
        _animator = GetComponent<Animator>();

        StartCoroutine("DoUpdate");
    }

    void OnEnable()
    {
        // On the first enable navAgent is still unset because Start has not run yet, so Start
        // launches the loop; later re-enables restart it here.
        if (navAgent != null)
        {
            StartCoroutine("DoUpdate");
        }
    }

    void OnDisable()
    {
        StopCoroutine("DoUpdate");
    }

    IEnumerator DoUpdate()
    {
        hasLoad = _animator.GetBool("HasLoad");

        if (hasLoad)
        {
            navAgent.speed = Stats_Manager.singleton.npcWalk;
        }
        else if(onTheJob)
        {
            navAgent.speed = Stats_Manager.singleton.npcWalk;
        }
        else
        {
            navAgent.speed = Stats_Manager.singleton.npcRun;
        }

        yield return wait;
        // Each pass starts a fresh copy by name and then ends, which lets
        // StopCoroutine("DoUpdate") in OnDisable stop the chain.
        StartCoroutine("DoUpdate");
        yield return null;
    }
}
