/*
 * A worker job that moves lumber from its workshop to the nearest warehouse. StartJob records the
 * workshop, searches for a warehouse, sends the worker back and starts DoingJob. Every half
 * second, DoingJob takes the workshop's whole stock when the worker stands near it and walks the
 * load to the warehouse drop-off. It also updates the HasLoad animator flag. A warehouse added
 * anywhere sets lookForWH, so the next pass searches again.
 */
using System.Collections;
using UnityEngine;

public class WorkShop_Job : MonoBehaviour
{
    //- Carries the lumber mill's lumber to the nearest warehouse
    public int lumber;
    public float stopDist = 3f;
    public NavMeshAgent navAgent;

    private GameObject workShopGO;
    private WorkShop workShop;
    private GameObject nearestWH;
    private bool lookForWH;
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
        lumber = 0;
        // The handler is attached only while enabled; OnDisable removes it again.
        WareHouse.addedWarehouse += NewWarehouse;
    }

    void OnDisable()
    {
        WareHouse.addedWarehouse -= NewWarehouse;
        // Disabling a component does not stop its coroutines, so the string-started DoingJob chain
        // is stopped by name here.
        StopCoroutine("DoingJob");
    }

    public void StartJob(GameObject workPlace)
    {
        workShopGO = workPlace;
        workShop = workPlace.GetComponent<WorkShop>();
        FindNearestWH();
        // The job starts even without a warehouse. Later passes search again while nearestWH is
        // null.
        if (nearestWH == null)
        {
            UI_HintPopUp.singleton.AddHint("No Warehouse Built", true);
        }
        ReturnToWS();
        StartCoroutine("DoingJob");
    }

    //- Called by the warehouse once the lumber is dropped off
    public void ReturnToWS()
    {
        carryScript.DropLoad();
        GoTo(workShopGO.transform.position);
    }

    IEnumerator DoingJob()
    {
        // A destroyed workshop ends the job: the worker is unemployed and no further pass is
        // scheduled.
        if (workShopGO == null)
        {
            jobAssignScript.Unemploy();
            yield break;
        }

        if (lookForWH || nearestWH == null)
        {
            FindNearestWH();
            lookForWH = false;
        }

        if (lumber == 0)
        {
            GoTo(workShopGO.transform.position);
            // Lumber is taken only when a warehouse exists and the worker is within stopDist of
            // the workshop. It takes everything at once, so 12 stocked becomes 12 carried and 0
            // left.
            if (workShop.lumber > 0 && nearestWH != null && Vector3.Distance(transform.position, workShopGO.transform.position) < stopDist)
            {
                lumber = workShop.lumber;
                workShop.lumber = 0;
                carryScript.PickUpLoad("lumberPile");
            }
        }

        if (lumber > 0 && nearestWH != null)
        {
            GoTo(nearestWH.GetComponent<WareHouse>().dropOff.transform.position);
        }

        _animator.SetBool("HasLoad", lumber > 0);

        // The loop is a chain: each pass waits 0.5 s and then starts a fresh DoingJob instead of
        // looping inside one coroutine.
        yield return wait;
        StartCoroutine("DoingJob");
    }

    void GoTo(Vector3 point)
    {
        // Repeating the same target each pass is skipped, so the agent is only given a new path
        // when the target changes.
        if (destination != point)
        {
            destination = point;
            navAgent.SetDestination(point);
        }
    }

    //- Find the nearest warehouse
    void FindNearestWH()
    {
        float lowest = Mathf.Infinity;
        nearestWH = null;

        foreach (GameObject wh in GameObject.FindGameObjectsWithTag("WareHouse"))
        {
            // While connected, warehouses owned by other clients are skipped; when not connected,
            // every tagged warehouse counts.
            if (!wh.GetComponent<PhotonView>().isMine && PhotonNetwork.connected)
                continue;

            // Straight-line distance, not path length.
            float dist = Vector3.Magnitude(wh.transform.position - transform.position);
            if (dist < lowest)
            {
                lowest = dist;
                nearestWH = wh;
            }
        }
    }

    void NewWarehouse()
    {
        lookForWH = true;
    }
}
