/*
 * Cycles a list of status strings into a text element, one every timeDelay seconds, for as long as
 * the object stays enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_LookingForRoom : Photon.PunBehaviour
{
    public Text commentsText;

    public List<string> comments = new List<string>();
    public float timeDelay = 0.5f;

    private void OnEnable()
    {
        if (comments.Count > 0)
            StartCoroutine("DisplayText");
    }

    private void OnDisable()
    {
        StopCoroutine("DisplayText");
    }

    private IEnumerator DisplayText()
    {
        foreach (string stg in comments)
        {
            if (commentsText != null)
            {
                commentsText.text = stg;
            }
            yield return new WaitForSeconds(timeDelay);
        }

        // Starting a new copy after the last entry loops the list indefinitely; the string-named
        // StopCoroutine in OnDisable ends it.
        StartCoroutine("DisplayText");
    }
}
