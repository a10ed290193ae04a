/*
 * Mirrors this object's active state onto alsoTurnOff, turning it on and off along with this
 * object.
 */
using UnityEngine;

public class UI_Also_Disable : MonoBehaviour {

    public GameObject alsoTurnOff;

    void OnEnable()
    {
        alsoTurnOff.SetActive(true);
    }

    void OnDisable()
    {
        alsoTurnOff.SetActive(false);
    }
	
}
