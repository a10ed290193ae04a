using UnityEngine;

/// <summary>
/// Needs a Rigidbody on the same object.
/// </summary>
public class CenterOfMass : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Places the centre of mass at the object's local origin instead of the one computed from
        // the colliders.
        GetComponent<Rigidbody>().centerOfMass = Vector3.zero;
	}
	
	// Update is called once per frame
	void Update ()
    {

	}
}
