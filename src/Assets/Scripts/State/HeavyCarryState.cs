/*
 * Animator state behaviour for carrying a heavy load. On entry it resumes the nav agent if it is
 * on a NavMesh and sets hasLoad and isCarrying on NPC_Mecanim. On exit it clears both flags.
 */
using UnityEngine;

public class HeavyCarryState : StateMachineBehaviour {

	private NPC_Mecanim npcMecanim;
	private UnityEngine.NavMeshAgent navAgent;
	// OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		// Components are cached lazily from the Animator passed to the callback, since that is how
		// this behaviour reaches its GameObject.
		if(npcMecanim == null)
						npcMecanim = animator.gameObject.GetComponent<NPC_Mecanim>();

		if(navAgent == null)
						navAgent = animator.GetComponent<NPC_Follow>().navAgent;

		if(navAgent != null && navAgent.isOnNavMesh)
					navAgent.Resume();

		npcMecanim.hasLoad = true;
		npcMecanim.isCarrying = true;
	}
	
	override public void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
		if(npcMecanim == null)
						npcMecanim = animator.gameObject.GetComponent<NPC_Mecanim>();

		npcMecanim.hasLoad = false;
		npcMecanim.isCarrying = false;
	}
}
