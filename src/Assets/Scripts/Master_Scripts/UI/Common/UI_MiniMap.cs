/*
 * Each frame sets this object's rotation to the player camera's, so the minimap turns with the
 * view.
 */
using UnityEngine;

public class UI_MiniMap : MonoBehaviour
{
    public GameObject playerCamera;

    private Transform camTrans;

    private Quaternion thisOrgRot, pCamOrgRot;

    private void Start()
    {
        camTrans = playerCamera.transform;

        pCamOrgRot = camTrans.rotation;
        thisOrgRot = transform.rotation;
    }

    private void Update()
    {
        transform.rotation = camTrans.rotation;    
    }
}
