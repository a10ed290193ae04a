/*
 * Awards build points when this object touches one tagged target before it has scored, or touches
 * another Assign_BP object that has already scored. The local Enconomy_Manager gains BPts on every
 * award. When LastHitBy names a nonzero player, other clients get an AddBP call and the object is
 * marked scored. Each of those clients adds BPts only if the number matches its own
 * TeamID.teamNumber.
 */
using UnityEngine;

public class Assign_BP : MonoBehaviour 
{
    Stats_Manager sM;
    public LastHitBy lastHitScript;

    public string target;
    public bool scored = false;

    public int BPts = 10;

    void Start()
    {
        lastHitScript = this.gameObject.GetComponent<LastHitBy>();
    }
    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == target && !scored)
        {
            OnDestruction();
        }
        else if(col.gameObject.GetComponent<Assign_BP>() && col.gameObject.GetComponent<Assign_BP>().scored)
        {
            OnDestruction();
        }
    }
    void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag == target && !scored)
        {
            OnDestruction();
            Debug.Log("Hit Target");
        }
        else if (col.gameObject.GetComponent<Assign_BP>() && col.gameObject.GetComponent<Assign_BP>().scored)
        {
            OnDestruction();
            Debug.Log("Hit Scored object");
        }
    }
    public void OnDestruction()
    {
        Enconomy_Manager.singleton.buildPoints += BPts;
        // With hitByPlayer at 0, nothing is sent and scored stays false, so later contacts can
        // award points again.
        if (this.GetComponent<LastHitBy>() && lastHitScript.hitByPlayer != 0)
        {
            int iPlayer = lastHitScript.hitByPlayer;
            GetComponent<PhotonView>().RPC("AddBP", PhotonTargets.Others, iPlayer);
            scored = true;
        }
    }
    [PunRPC]
    void AddBP(int player)
    {
        GameObject tMan = GameObject.Find("Teams");
        TeamID tID = tMan.GetComponent<TeamID>();

        if(player == tID.teamNumber)
        {
            Enconomy_Manager.singleton.buildPoints += BPts;
        }    
    }
}
