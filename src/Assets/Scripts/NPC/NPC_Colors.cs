/*
 * Tints an NPC's body and minimap icon by team number 1 to 4 and keeps that number in step across
 * the network. Offline objects without a PhotonView, and objects this client owns, read the local
 * team selection. The owner then sends it to other clients with a buffered RPC, and remote copies
 * wait for SendTeamNumber to color themselves.
 */
using UnityEngine;

public class NPC_Colors : Photon.MonoBehaviour
{
    public int teamNumber;
    public GameObject npcBody;
    public GameObject miniMapIcon;
    public Material[] mats;

    public Material redNPCMat;
    public Material blueNPCMat;
    public Material yellowNPCMat;
    public Material purpleNPCMat;

    public Material redIconMat;
    public Material blueIconMat;
    public Material yellowIconMat;
    public Material purpleIconMat;

    public bool isMine = false;

    void Start()
    {
        if(photonView == null)
        {
            teamNumber = NPC_Color_Selection.singleton.teamNum;
            GetBodyColor();
            return;
        }

        isMine = photonView.isMine;

        // Remote copies take teamNumber from the RPC rather than from the local player's
        // selection.
        if(!isMine)
        {
            return;
        }

        teamNumber = NPC_Color_Selection.singleton.teamNum;
        photonView.RPC("SendTeamNumber", PhotonTargets.OthersBuffered, teamNumber);
        GetBodyColor();
    }

    private void GetBodyColor()
    {
        // Values outside 1 to 4 match no case and leave the current materials in place.
        switch (teamNumber)
        {
            case 1:
                SetBodyColor(redNPCMat);
                SetMiniMap(redIconMat);
                break;

            case 2:
                SetBodyColor(blueNPCMat);
                SetMiniMap(blueIconMat);
                break;

            case 3:
                SetBodyColor(yellowNPCMat);
                SetMiniMap(yellowIconMat);
                break;

            case 4:
                SetBodyColor(purpleNPCMat);
                SetMiniMap(purpleIconMat);
                break;
        }
    }

    void SetBodyColor(Material mat)
    {
        if(npcBody == null)
        {
            return;
        }

        int numOfMats = npcBody.GetComponent<SkinnedMeshRenderer>().materials.Length;

        // One slot is made per existing material and each is set to the same team material, so a
        // body with 3 materials gets 3 copies.
        mats = new Material[numOfMats];

        for (int i = 0; i < numOfMats; i++)
        {
            mats[i] = mat;
        }

        npcBody.GetComponent<SkinnedMeshRenderer>().materials = mats;
    }

    void SetMiniMap(Material mat)
    {
        miniMapIcon.GetComponent<MeshRenderer>().material = mat;
    }

    [PunRPC]
    private void SendTeamNumber(int teamNum)
    {
        teamNumber = teamNum;
        GetBodyColor();
    }
}
