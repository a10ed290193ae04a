using UnityEngine;
using System.Collections;

// this is just a billboard effect for the UI
public class UI_Health_LookAt : MonoBehaviour
{
	WaitForSeconds wait = new WaitForSeconds(0.1f);

	void OnEnable()
	{
		StartCoroutine ("LookAtCamera");
	}

	void OnDisable()
	{
		StopCoroutine ("LookAtCamera");
	}

	IEnumerator LookAtCamera ()
	{
		// Faces the camera every 0.1 s rather than every frame; each run starts a new copy by name
		// so OnDisable can stop it.
		this.transform.LookAt (Camera.main.gameObject.transform);

		yield return wait;
		StartCoroutine ("LookAtCamera");
		yield return null;
	}
}
