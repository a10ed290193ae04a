/*
 * Streams the motion of this object's brick children over Photon once game setup ends.
 * FinishGameSetup snapshots every child tagged Brick into ChildData and LastChildData, fixing the
 * child order used on both sides. On each serialize tick, the owner writes one entry per child,
 * and receivers apply the velocity and position to the matching child.
 */
using UnityEngine;
using System.Collections.Generic;

public class BrickStreaming : MonoBehaviour 
{
    // Toggle Gravity
    bool gameSetup = true;

    public List<BrickSyncData> ChildData = new List<BrickSyncData>();
    public List<BrickSyncData> LastChildData = new List<BrickSyncData>();

    void OnEnable()
    {
        NotificationsManager.exitGameSetup += FinishGameSetup;
    }

    void OnDisable()
    {
        NotificationsManager.exitGameSetup -= FinishGameSetup;
    }

	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	}

    void FinishGameSetup()
    {
        gameSetup = false;
        GetChildren();
    }

    /// <summary>
    /// Nothing is sent or read during setup, when ChildData is still empty.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (!gameSetup)
        {
            if (stream.isWriting) // Write Out
            {
                int childIndex = 0;
                foreach (BrickSyncData child in ChildData)
                {
                    // A moving child is sent as index, velocity and position, and a resting one as
                    // -1, so the reader needs the same children in the same order.
                    if (child.brickGO.GetComponent<Rigidbody>().velocity != Vector3.zero)
                    {
                        Debug.Log(child.brickGO + " Is Moving!");
                        stream.SendNext(childIndex);
                        stream.SendNext(child.brickGO.GetComponent<Rigidbody>().velocity);
                        stream.SendNext(child.brickGO.GetComponent<Rigidbody>().position);
                    }
                    else
                    {
                        stream.SendNext(-1);
                    }
                    childIndex++;
                }
            }
            else // Read In
            {
                // Only is the Child sent a # in the 0 or greater range send the child's 
                // data over
                for (int i = 0; i < ChildData.Count; i++)
                {
                    int childIndex = (int)stream.ReceiveNext();
                    // -1 marks a resting child, which has no further values in the stream.
                    if (childIndex != -1)
                    {
                        ChildData[childIndex].brickGO.GetComponent<Rigidbody>().velocity = (Vector3)stream.ReceiveNext();
                        ChildData[childIndex].brickGO.GetComponent<Rigidbody>().position = (Vector3)stream.ReceiveNext();
                    }
                }
            }
        }
    }

    void GetChildren()
    {
        foreach (Transform brickChild in transform)
        {
            if (brickChild.tag == "Brick")
            {
                // BrickSyncData is a struct, so each list receives its own copy of the snapshot.
                BrickSyncData tempData;
                tempData.brickGO = brickChild.gameObject;
                tempData.position = brickChild.position;
                tempData.rotation = brickChild.rotation;
                tempData.velocity = brickChild.GetComponent<Rigidbody>().velocity;
                tempData.angluarVel = brickChild.GetComponent<Rigidbody>().angularVelocity;
                ChildData.Add(tempData);
                LastChildData.Add(tempData);
            }
        }
    }
}
