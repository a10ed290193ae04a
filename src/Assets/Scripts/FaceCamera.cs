using UnityEngine;

public class FaceCamera : MonoBehaviour {

	private Camera camera;

	// Use this for initialization
	void Start () {
		camera = Camera.main;
	}
	
	// Update is called once per frame
	void Update () {
	
		Vector3 targetPosition = camera.transform.position;
		// Keeping its own height turns the object only about the vertical axis, so it never tilts
		// toward the camera.
		targetPosition = new Vector3(targetPosition.x, 
		                             transform.position.y, 
		                             targetPosition.z) ;
		transform.LookAt (targetPosition);
	}
}
