/*
 * Awards build points when OnDestruction is called: BPts goes to the local Enconomy_Manager, and
 * other clients whose TeamID.teamNumber equals LastHitBy's player add BPts too.
 */
using UnityEngine;

public class Bpts_On_Destroy : MonoBehaviour 
{
    Stats_Manager sM;
    LastHitBy lastHitScript;
    public int BPts = 10;

    void Start()
    {
        lastHitScript = this.gameObject.GetComponent<LastHitBy>();
    }

    public void OnDestruction()
    {
        Enconomy_Manager.singleton.buildPoints += BPts;
        int iPlayer = lastHitScript.hitByPlayer;
        GetComponent<PhotonView>().RPC("AddBP", PhotonTargets.Others, iPlayer);
    }
    [PunRPC]
    void AddBP(int player)
    {
        GameObject tMan = GameObject.Find("Teams");
        TeamID tID = tMan.GetComponent<TeamID>();

        if (player == tID.teamNumber)
        {
            Enconomy_Manager.singleton.buildPoints += BPts;
        }
    }
}
