/*
 * Deactivates its GameObject a fixed number of seconds after each time it is enabled.
 */
using UnityEngine;

public class GO_Toggle : MonoBehaviour {

    public float delay = 10f;


	// Use this for initialization

    void OnEnable()
    {
        Invoke("ToggleGO", delay);
    }

    void ToggleGO()
    {
        gameObject.SetActive(false);
    }
	
}
