/*
 * Moves a unit along a queue of waypoints picked with right clicks. BeginMove sets waiting. While
 * the unit stays selected, a right click that hits a collider queues the hit point, and holding
 * either Shift key keeps waiting for more. AddWaypoint starts the agent only when the unit is
 * idle. Update then drops the reached head of the list and sends the agent on to the next point
 * until the list is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class Weapon_Move : MonoBehaviour
{
    //- Moving along waypoints / Waiting for the player to pick where to move
    public bool moving;
    public bool waiting;

    public List<Vector3> waypoints = new List<Vector3>();
    public float arriveDistance = 1f;
    public NavMeshAgent navAgent;

    private ClickToSelect clickToSelect;

    RaycastHit hit;
    Ray ray;

    void Awake()
    {
        navAgent = GetComponent<NavMeshAgent>();
        clickToSelect = GetComponent<ClickToSelect>();
    }

    void Update()
    {
        if (waiting && Input.GetMouseButtonUp(1))
        {
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit))
            {
                AddWaypoint(hit.point);
                //- Hold shift to keep adding waypoints
                if (!Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.RightShift))
                {
                    waiting = false;
                }
            }
        }

        if (waiting && !clickToSelect.selected)
        {
            waiting = false;
        }

        // pathPending is checked first because remainingDistance is not yet valid while a path is
        // still being computed.
        if (moving && !navAgent.pathPending && navAgent.remainingDistance <= arriveDistance)
        {
            waypoints.RemoveAt(0);
            if (waypoints.Count > 0)
            {
                navAgent.SetDestination(waypoints[0]);
            }
            else
            {
                moving = false;
            }
        }
    }

    public void AddWaypoint(Vector3 point)
    {
        waypoints.Add(point);
        if (!moving)
        {
            moving = true;
            navAgent.SetDestination(point);
        }
    }

    //- Move order from the selected unit menu: the next right click picks the destination
    public void BeginMove()
    {
        waiting = true;
    }
}
