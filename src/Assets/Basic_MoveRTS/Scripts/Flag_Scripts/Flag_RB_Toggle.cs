/*
 * Frees a networked flag's parts once. As soon as the PhotonView has a nonzero view ID, every
 * direct child with a Rigidbody stops being kinematic, and the script disables itself so Update no
 * longer runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class Flag_RB_Toggle : Photon.MonoBehaviour
{
    private PhotonView pV;

    private List<GameObject> childList = new List<GameObject>();
    // Use this for initialization
    void Start()
    {
        pV = gameObject.GetComponent<PhotonView>();
    }

    // Update is called once per frame
    void Update()
    {
        if (photonView.viewID != 0)
        {
            foreach (Transform child in this.transform)
            {
                if (child.gameObject.GetComponent<Rigidbody>())
                {
                    child.gameObject.GetComponent<Rigidbody>().isKinematic = false;
                }
            }
            this.enabled = false;
        }
    }
}
