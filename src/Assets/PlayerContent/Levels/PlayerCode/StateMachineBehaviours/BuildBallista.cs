/*
 * Animator state hook for building a ballista. On entry, it flags the ConstructionYard as busy and
 * sets the animation speed to buildingSpeed scaled by curWorkers over maxWorkers from
 * BuildingStats. On exit, it adds one ballista, lowers balToBuild by one and clears the flag.
 */
using UnityEngine;

public class BuildBallista : StateMachineBehaviour {
	private ConstructionYard cy;
    private BuildingStats building;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if(cy == null)
		{
			cy = animator.gameObject.GetComponent<ConstructionYard>();
		}
        if(building == null)
        {
            building = animator.gameObject.GetComponent<BuildingStats>();
        }
		cy.buildingBal = true;
        animator.speed = (cy.buildingSpeed * building.curWorkers / building.maxWorkers);
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if(cy == null)
		{
			cy = animator.gameObject.GetComponent<ConstructionYard>();
		}
		cy.AddBallista();
		cy.balToBuild--;
		cy.buildingBal = false;
	}
}
