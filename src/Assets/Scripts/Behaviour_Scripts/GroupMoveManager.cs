/*
 * Places one unit of a formation around a clicked point. Each call rebuilds the group from every
 * enabled, selected BaseUnit in the scene and finds the caller's index in it. It then queues a
 * waypoint at the point plus that slot's offset. The singleton finds the manager in the scene the
 * first time it is used.
 */
using UnityEngine;
using System.Collections.Generic;

public class GroupMoveManager : MonoBehaviour
{
    private static GroupMoveManager s_singleton;
    public static GroupMoveManager singleton
    {
        get
        {
            if (s_singleton == null)
            {
                s_singleton = FindObjectOfType<GroupMoveManager>();
            }
            return s_singleton;
        }
    }

    public float spacing = 2f;

    // each selected unit asks for its own place in the group around the clicked point
    public void RequestUnitMovement(BaseUnit unit, Vector3 point, GroupPattern pattern)
    {
        List<BaseUnit> group = new List<BaseUnit>();
        foreach (BaseUnit member in FindObjectsOfType<BaseUnit>())
        {
            if (member.enabled && member.selectScript != null && member.selectScript.selected)
            {
                group.Add(member);
            }
        }
        // A caller that is not selected is still placed, appended as the last slot.
        if (!group.Contains(unit))
        {
            group.Add(unit);
        }

        int index = group.IndexOf(unit);
        Vector3 offset = Vector3.zero;
        switch (pattern)
        {
            case GroupPattern.rectangular:
                int columns = Mathf.CeilToInt(Mathf.Sqrt(group.Count));
                int rows = Mathf.CeilToInt(group.Count / (float)columns);
                // Worked example with 5 units and spacing 2: columns = 3 and rows = 2. Index 4 is
                // column 1, row 1, so its offset is ((1 - 1) * 2, 0, (1 - 0.5) * 2) = (0, 0, 1).
                offset = new Vector3((index % columns - (columns - 1) / 2f) * spacing, 0, (index / columns - (rows - 1) / 2f) * spacing);
                break;
        }
        unit.AddWaypoint(point + offset);
    }
}
