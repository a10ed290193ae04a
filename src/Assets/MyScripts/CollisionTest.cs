using UnityEngine;

public class CollisionTest : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Called on every physics step while a contact lasts, so this logs repeatedly.
    /// </summary>
    void OnCollisionStay()
    {
        Debug.Log("I'm working");
    }
}
