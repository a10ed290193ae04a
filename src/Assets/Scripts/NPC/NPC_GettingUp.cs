/*
 * Resumes the NavMeshAgent held by NPC_Follow on the same object when the animator leaves this
 * state, if an agent is assigned.
 */
using UnityEngine;

public class NPC_GettingUp : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        NavMeshAgent agent = animator.GetComponent<NPC_Follow>().navAgent;

        if (agent != null)
        {
            agent.Resume();
        }
    }
}
