/*
 * Places the target where the mouse ray hits a collider and turns the active launcher, if there is
 * one, toward it.
 */
using UnityEngine;

public class TargetMotion : MonoBehaviour {
	Ray ray;
	RaycastHit hit;
	public GameObject target;
	public GameObject activeLauncher;
	float tempFloat;

	public void MoveTarget(){
		ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		if (Physics.Raycast (ray, out hit)) {
			// Raised 0.1 units above the hit point.
			tempFloat = hit.point.y + .1f;
			target.transform.position = new Vector3(hit.point.x, tempFloat, hit.point.z);
			if(activeLauncher){
				activeLauncher.transform.LookAt(target.transform.position, Vector3.up);
			}
		}
	}


}
