/*
 * Bobs the object vertically: it eases toward a random height offset within magWabble of its
 * start, eases back to the start, then picks a new offset and repeats.
 */
using UnityEngine;

public class Island_Wabble: MonoBehaviour 
{
	public Vector3 newLocation;
	public Vector3 startLocation;
	public Vector3 curLocation;
	public Vector3 targetLocation;
	public float magWabble = 1;
	public float wabbleSpeed = 10;
	public float stoppingDist = 0.1f;
	public bool moveToNew = true;
	
	void Start () 
	{
		startLocation = transform.position;
		newLocation = new Vector3(0,Random.Range(-magWabble,magWabble),0) + startLocation;
	}
	
	void Update () 
	{
		curLocation = transform.position;
		
		if (moveToNew)
		{
			// Slerp with t of deltaTime over wabbleSpeed covers a small fraction of the remaining
			// gap each frame, about 0.0017 at 60 frames per second with the default 10, so motion
			// slows near the target.
			transform.position = Vector3.Slerp(curLocation, newLocation, Time.deltaTime/wabbleSpeed);
			targetLocation = newLocation;
		}
		else {
			transform.position = Vector3.Slerp(curLocation, startLocation, Time.deltaTime/wabbleSpeed);
			targetLocation = startLocation;
		}
		
		float distTemp = (curLocation - targetLocation).magnitude;
		
		// Distance is measured from the position before this frame's move, and a new offset is
		// chosen only on arriving back at the start.
		if (distTemp < stoppingDist)
		{
			if (!moveToNew)
			{
				NewLocation();
			}
			moveToNew = !moveToNew;
		}
		
	}
	
	void NewLocation()
	{
		newLocation = new Vector3(0,Random.Range(-magWabble,magWabble),0) + startLocation;
	}
}
