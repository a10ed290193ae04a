using UnityEngine;

public class GOFollowMouse : MonoBehaviour {

    Ray ray;
    RaycastHit hit;
    public float yOffset;
    Vector3 location;
    Quaternion startRotation;

	// Use this for initialization
	void Awake () {
        // Captured once, so the rotation is reset to this value every frame.
        startRotation = transform.rotation;
	}
	
	// Update is called once per frame
	void Update () {
	
        location = GetMousePoint();
        location.y += yOffset;

        transform.position = location;
        transform.rotation = startRotation;


	}

    Vector3 GetMousePoint()
    {
        ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        if (Physics.Raycast(ray, out hit))
        {
            return hit.point;
        }
        else
        {
            // A miss puts the object at the world origin, and yOffset is still added on top.
            return Vector3.zero; //this ray didn't hit a surface
        }

        

    }


}
