/*
 * Shows a looping "connecting" message while a connection is pending. It hides the single-player
 * object while the panel is up, and hides itself once Photon reports a connection or a level
 * loads. CancelLevelLoad is the only path here that shows the single-player object again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UI_Load_Level : MonoBehaviour
{
    public Text connectingText;

    public List<string> connectingComments = new List<string>();
    public float timeDelay = 0.5f;
    private GameObject singlePlayer;

    private void OnEnable()
    {
        if(connectingComments.Count > 0)
            StartCoroutine("DisplayText");

        if(singlePlayer == null)
        {
            // The object is found by name once and cached, so later enables reuse it.
            singlePlayer = GameObject.Find("Single Player");
        }

        singlePlayer.SetActive(false);
    }

    private void OnDisable()
    {
        StopCoroutine("DisplayText");
    }

    private void Update()
    {
        // Deactivating the panel here also runs OnDisable, which stops the message loop.
        if(PhotonNetwork.connected == true)
        {
            gameObject.SetActive(false);
        }
    }

    private void OnLevelWasLoaded(int level)
    {
        StopCoroutine("DisplayText");
        gameObject.SetActive(false);
    }

    private IEnumerator DisplayText()
    {
        foreach(string stg in connectingComments)
        {
            if(connectingText != null)
            {
                connectingText.text = stg;
            }
            yield return new WaitForSeconds(timeDelay);
        }

        // Starting a fresh copy after the last entry repeats the list until it is stopped by name.
        StartCoroutine("DisplayText");
    }

    public void CancelLevelLoad()
    {
        singlePlayer.SetActive(true);
        gameObject.SetActive(false);
    }
}
