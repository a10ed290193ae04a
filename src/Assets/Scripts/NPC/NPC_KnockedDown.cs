/*
 * Stops the NavMeshAgent held by NPC_Follow when the animator enters this state, so the NPC does
 * not keep walking during it.
 */
using UnityEngine;

public class NPC_KnockedDown : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        NavMeshAgent agent = animator.gameObject.GetComponent<NPC_Follow>().navAgent;

        if (agent != null)
        {
            agent.Stop(false);
        }
    }
}
