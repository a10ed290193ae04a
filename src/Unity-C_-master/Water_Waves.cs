/*
 * Makes the object ripple by easing its scale toward a random target of 95 to 105 percent of its
 * original size on each axis, with a new target every timeDelay seconds.
 */
using UnityEngine;
using System.Collections;

public class Water_Waves: MonoBehaviour 
{
	public Vector3 scaleV3;
	public Vector3 orgScale;
	public float minScale = 0.95f;
	public float maxScale = 1.05f;
	public float timeDelay = 1f;
	bool resize = true;
	
	void Start () 
	{
		orgScale = transform.localScale;
	}
	
	void Update () 
	{
		if(resize)
		{
			// ResizeScale clears resize at once, so only one runs at a time; until it finishes,
			// Update eases the scale toward scaleV3 with t of deltaTime over timeDelay.
			StartCoroutine("ResizeScale");
		}
		else {
			transform.localScale = Vector3.Lerp(transform.localScale, scaleV3, Time.deltaTime/timeDelay);   
		}
	}
	
	IEnumerator ResizeScale()
	{
		resize = false;
		
		scaleV3 = new Vector3
			(Random.Range(minScale,maxScale) * orgScale.x, 
			Random.Range(minScale,maxScale) * orgScale.y, 
			Random.Range(minScale,maxScale) * orgScale.z);
		
		yield return new WaitForSeconds(timeDelay);
		resize = true;
		yield return null;
	}
}
