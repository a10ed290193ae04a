/*
 * Tracks this client's NPCs and one job record per NPC. It finds and hires the nearest worker
 * whose record has no workplace. Hiring either updates the record directly or hands the work off
 * to the worker's JobAssign component.
 */
using UnityEngine;
using System.Collections.Generic;

public class NPCManager : MonoBehaviour {

    private static NPCManager s_singleton;

    /// <summary>
    /// Holds only NPCs whose PhotonView is owned locally. Each NPC appears at most once.
    /// </summary>
    public List<GameObject> npcList = new List<GameObject>();
    /// <summary>
    /// Holds one record per NPC. A record with a null workPlace counts as unemployed when workers
    /// are searched for.
    /// </summary>
    public List<NPCJob> npcJobList = new List<NPCJob>();

    /// <summary>
    /// Is reused by removeNPC to collect stale records, because removing items from npcJobList
    /// while looping over it would throw.
    /// </summary>
    private List<NPCJob> tempJobList = new List<NPCJob>();

    /// <summary>
    /// Finds the manager lazily and caches it. This gives null when the scene has no NPCManager.
    /// </summary>
    public static NPCManager singleton
    {
        get
        {
            if(s_singleton == null)
            {
                s_singleton = GameObject.FindObjectOfType<NPCManager>();
            }
            return s_singleton;
        }
    }

    /// <summary>
    /// Updates the NPC's existing record, or adds a new one. In both cases it returns true.
    /// </summary>
    public bool EmployeeNPC(GameObject _npc, string _jobTitle, GameObject _workPlace)
    {
        NPCJob npcJob = CheckIfInList(_npc);

        if (npcJob == null)
        {
            npcJob = new NPCJob();
            npcJob.npc = _npc;
            npcJob.jobTitle = _jobTitle;
            npcJob.workPlace = _workPlace;
            npcJobList.Add(npcJob);

        }else
        {
            npcJob.jobTitle = _jobTitle;
            npcJob.workPlace = _workPlace;
        }

        return true;
    }

    /// <summary>
    /// Returns false when no record lacks a workplace. Otherwise the nearest such worker takes the
    /// job through its JobAssign component.
    /// </summary>
    public bool EmployeeNPC(GameObject _workplace)
    {
        GameObject worker = LookForUnemployeed(_workplace);
        if (worker == null)
        {
            return false;
        }
        else
        {
            worker.GetComponent<JobAssign>().GetNewJob(_workplace, true);
        }
        return true;
    }

    /// <summary>
    /// Picks a worker the same way as EmployeeNPC, but passes the type to BeRecruited instead.
    /// </summary>
    public bool RecruitNPC(GameObject _workplace, int type)
    {
        GameObject worker = LookForUnemployeed(_workplace);
        if (worker == null)
        {
            return false;
        }
        else
        {
            worker.GetComponent<JobAssign>().BeRecruited(_workplace, type);
        }
        return true;
    }

    /// <summary>
    /// Does a linear search and returns the first record for that NPC, or null.
    /// </summary>
    NPCJob CheckIfInList(GameObject npc)
    {
        foreach (NPCJob workerJob in npcJobList)
        {
            if (workerJob.npc == npc)
            {
                return workerJob;
            }
        }

        return null;
    }

    GameObject LookForUnemployeed(GameObject _workPlace)
    {
        List<GameObject> tempList = new List<GameObject>();

        foreach(NPCJob workerJob in npcJobList)
        {
            // Only records whose workPlace is null become candidates.
            if(workerJob.workPlace == null)
            {
                
                tempList.Add(workerJob.npc);
            }
        }

        // Starts at infinity, so any finite distance wins. With no candidates, the result is null.
        float minDist = Mathf.Infinity;
        float distance;
        GameObject worker = null;

        foreach(GameObject npc in tempList)
        {
            distance = (_workPlace.transform.position - npc.transform.position).magnitude;
            // Using a strict less-than means the earlier candidate keeps the win on a tie. For
            // example, with distances 4, 3 and 3, the first worker at 3 is chosen.
            if(distance < minDist)
            {
                minDist = distance;
                worker = npc;
            }
        }

        return worker;
        
    }


    //####Actual Npc List

    public void addNPC(GameObject npc)
    {
        // Only adds NPCs owned by this client, and never adds one twice.
        if (npc.GetComponent<PhotonView>().isMine && !npcList.Contains(npc))
        {
            npcList.Add(npc);
        }
    }

    public void removeNPC(GameObject npc)
    {
        if (npc.GetComponent<PhotonView>().isMine)
        {
            npcList.Remove(npc);

            // After the NPC is removed, any record whose NPC now compares equal to null (destroyed
            // in Unity) is dropped in a second pass.
            tempJobList.Clear();

            foreach (NPCJob npcJob in npcJobList)
            {
                if (npcJob.npc == null)
                {
                    tempJobList.Add(npcJob);
                }

            }

            foreach (NPCJob job in tempJobList)
            {
                npcJobList.Remove(job);
            }
        }
        
    }
    //####End of Npc List

}


[System.Serializable]
public class NPCJob
{
    public GameObject npc;
    public string jobTitle;
    public GameObject workPlace;

    /// <summary>
    /// Sets all three fields at once.
    /// </summary>
    public void Employ(GameObject _npc, string _jobTitle, GameObject _workplace)
    {
        npc = _npc;
        jobTitle = _jobTitle;
        workPlace = _workplace;
    }


}
