/*
 * Removes a networked flag's container when the flag is knocked over or pushed away. A coroutine
 * compares the flag's position with where it started, every half second. If it moves more than
 * thresholdDistance, or touches an object tagged "Terrain", CallDestroyFlag is sent to all
 * clients, and each client destroys flagContainer two seconds later.
 */
using System.Collections;
using UnityEngine;

public class FlagScript : GameVariables
{
    //Hinge Joints
    private HingeJoint flagHinge;
    private float hingeStr;
    //Track Hits On Flag
    private int hitByPlayer;
    //Destroy All
    public GameObject flagContainer;
    //Distance Check
    private Vector3 orgPos;
    public float distance;
    public float thresholdDistance = 2f;
    private WaitForSeconds wait = new WaitForSeconds(0.5f);

    void Start()
    {
        //Distance Check
        orgPos = transform.position;
        //Check For Destruction
        if (GetComponent<PhotonView>().viewID != 0)
        {
            // Polling runs only once the flag has a nonzero view ID. Starting it by name lets
            // StopCoroutine("CheckFlagPosition") stop it.
            StartCoroutine("CheckFlagPosition");
        }
    }

    //Error Handle
    void OnDisable()
    {
        StopCoroutine("CheckFlagPosition");
    }

    void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag == "Terrain")
        {
            gameObject.GetComponent<PhotonView>().RPC("CallDestroyFlag", PhotonTargets.All);
        }
    }

    IEnumerator CheckFlagPosition()
    {
        // Moving 1.5 units sideways and 1.5 up gives about 2.12, which is past the default
        // threshold of 2.
        distance = (transform.position - orgPos).magnitude;

        if (distance > thresholdDistance)
        {
            gameObject.GetComponent<PhotonView>().RPC("CallDestroyFlag", PhotonTargets.All);
        }

        yield return wait;
        // Each pass starts a fresh copy and then ends, so one check runs every half second.
        StartCoroutine("CheckFlagPosition");


    }

    void DestroyFlag()
    {
        Debug.Log("Flag Down area lost");
        if (flagContainer != null)
        {
            StopCoroutine("CheckFlagPosition");
            Destroy(flagContainer);
        }
    }

    IEnumerator WaitToDestroy()
    {
        yield return new WaitForSeconds(2);
        DestroyFlag();
    }

    [PunRPC]
    void CallDestroyFlag()
    {
        StartCoroutine("WaitToDestroy");
    }
}
