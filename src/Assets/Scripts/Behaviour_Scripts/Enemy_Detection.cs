/*
 * Keeps the list of enemy NPCs inside this object's trigger. An entering collider is added if it
 * is tagged NPC, has a living NPCStats and has a PhotonView above it owned by another client.
 * Leaving removes it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Enemy_Detection : MonoBehaviour
{
    // enemy workers (the units an archer aims at) inside the detection bubble that are still alive
    public List<GameObject> targetList = new List<GameObject>();

    void OnTriggerEnter(Collider other)
    {
        if (IsEnemy(other.gameObject) && !targetList.Contains(other.gameObject))
        {
            targetList.Add(other.gameObject);
        }
    }

    void OnTriggerExit(Collider other)
    {
        targetList.Remove(other.gameObject);
    }

    void Update()
    {
        // Every entry is expected to carry NPCStats, because IsEnemy required it before the entry
        // was added.
        targetList.RemoveAll(target => target == null || target.GetComponent<NPCStats>().dead);
    }

    bool IsEnemy(GameObject unit)
    {
        if (unit.tag != "NPC")
        {
            return false;
        }
        NPCStats stats = unit.GetComponent<NPCStats>();
        PhotonView view = unit.GetComponentInParent<PhotonView>();
        return stats != null && !stats.dead && view != null && !view.isMine;
    }
}
