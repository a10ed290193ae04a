/*
 * A selectable melee unit. While it is selected, a right-click on terrain asks the group move
 * manager for its formation waypoint. The click replaces the current route unless either Shift key
 * is held. Every frame it runs the BaseUnit patrol, marker and movement steps. Recruiting it gives
 * it the melee load and a single waypoint in front of the barracks.
 */
using UnityEngine;

public class Swordsman : BaseUnit
{
    public float rallyDistance = 5f;

    private NPC_Carry carryScript;

    private void Awake()
    {
        selectScript = GetComponent<ClickToSelect>();
        navAgent = GetComponent<NPC_Follow>().navAgent;
        carryScript = GetComponent<NPC_Carry>();
    }

    void OnDisable()
    {
        waypoints.Clear();
        ClearMarkers();
        carryScript.DropLoad();
    }

    void Update()
    {
        // Fetched again here because the agent read in Awake can still be null.
        if (navAgent == null)
        {
            navAgent = GetComponent<NPC_Follow>().navAgent;
        }

        if (selectScript.selected && Input.GetMouseButtonDown(1))
        {
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit, Mathf.Infinity, terrainLayer))
            {
                if (!Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.RightShift))
                {
                    waypoints.Clear();
                    ClearMarkers();
                }
                GroupMoveManager.singleton.RequestUnitMovement(this, hit.point, GroupPattern.rectangular);
            }
        }
        SetPatrol();
        ToggleMarkers();
        MoveToNextPoint();
    }

    // Recruited at the barracks: take up sword and shield and step out in front of it
    public void StartJob(GameObject barracks)
    {
        carryScript.PickUpLoad("melee");
        waypoints.Clear();
        ClearMarkers();
        AddWaypoint(barracks.transform.position + barracks.transform.forward * rallyDistance);
    }
}
