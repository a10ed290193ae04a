/*
 * Starts the Photon connection when shown, cycles through the comment strings every timeDelay
 * seconds, and hides itself once connected.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UI_Connecting : MonoBehaviour {
	public Text connectingText;
    public List<string> connectingComments = new List<string>();
    public float timeDelay = 0.5f;

	void OnEnable(){
        PhotonNetwork.ConnectUsingSettings("v1.0");
        if(connectingComments.Count > 0)
        {
            StartCoroutine("DisplayText");
        }
	}

    void OnDisable()
    {
        StopCoroutine("DisplayText");
    }

	void Update(){
		if (PhotonNetwork.connected) {
			// Deactivating runs OnDisable, which stops the text loop.
			gameObject.SetActive (false);
		}
	}

    IEnumerator DisplayText()
    {
        foreach(string stg in connectingComments)
        {
            if (connectingText != null)
            {
                connectingText.text = stg;
            }
            yield return new WaitForSeconds(timeDelay);
        }
        // Restarts after the last string, so the list repeats until OnDisable stops it; the Count
        // check in OnEnable keeps an empty list from restarting endlessly without ever yielding.
        StartCoroutine("DisplayText");
    }
}
