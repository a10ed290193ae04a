/*
 * Holds a camera reference and checks whether colliders entering this trigger carry a Camera
 * component.
 */
using UnityEngine;

public class CameraModeToggle : MonoBehaviour {

    public GameObject cam;
	// Use this for initialization
	void Start () {
		
	}

    void OnTriggerEnter(Collider col)
    {
        if (col.transform.GetComponent<Camera>())
        {

        }
    }
}
