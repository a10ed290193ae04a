/*
 * On start, gives the NPC a bomb load through NPC_Carry, sets the carrying flags on NPC_Carry and
 * NPC_Mecanim, and sends its NavMeshAgent once toward the destination object.
 */
using UnityEngine;

public class NPC_Move_To : MonoBehaviour 
{

    public GameObject destination;

	private NavMeshAgent navAgent;

    private Vector3 moveToPos = new Vector3();

    public bool withBomb;
    NPC_Carry carryScript;
    NPC_Mecanim npcMecScript;

	// Use this for initialization
	void Start () 
    {
        navAgent = GetComponent<NavMeshAgent>();
        carryScript = GetComponent<NPC_Carry>();
        npcMecScript = GetComponent<NPC_Mecanim>();
        carryScript.PickUpLoad("bomb");
        carryScript.hasLoad = true;
        npcMecScript.isCarrying = true;
        npcMecScript.hasLoad = true;
        // The position is copied once, so later moves of destination are not followed.
        moveToPos = destination.transform.position;
        navAgent.SetDestination(moveToPos);
        
	}
}
