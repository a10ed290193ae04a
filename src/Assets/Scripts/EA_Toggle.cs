/*
 * Hides its GameObject at start unless GameView's early-access mode is on.
 */
using UnityEngine;

public class EA_Toggle : MonoBehaviour {

	// Use this for initialization
	void Start () {

        if (!GameView.singleton.modeEarlyAccess)
        {
            gameObject.SetActive(false);
        }


	}

	
}
