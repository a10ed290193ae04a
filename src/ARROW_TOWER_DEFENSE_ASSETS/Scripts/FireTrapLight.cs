/*
 * Grows the attached light's range toward lightRange every frame, then, fadeDelay seconds after
 * Start, eases it back toward zero instead.
 */
using UnityEngine;
using System.Collections;

public class FireTrapLight : MonoBehaviour {

	public float fadeDelay = 7.5f;
	public float fadeTime = 1.0f;

	public float lightRange = 10.0f;

	public bool startFade = false;

	private Light light;


	void Start () 
	{
		StartCoroutine ("StartLightFade");
        light = GetComponent<Light>();
		
	}

	void Update () 
	{
		if (!startFade)
		{
			// Lerp by deltaTime closes a fraction of the gap each frame: range 0, target 10 and
			// delta 0.02 give 0.2.
			light.range = Mathf.Lerp(light.range, lightRange, Time.deltaTime);
        }

        if (startFade)
        {
            light.range = Mathf.Lerp(light.range, 0, Time.deltaTime);
        }
    }

	IEnumerator StartLightFade()
	{
		yield return new WaitForSeconds (fadeDelay);

		startFade = true;

		yield return null;
	}
}
