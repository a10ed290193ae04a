/*
 * Shows and hides the item models an NPC carries. Only the owning copy, or any copy when offline,
 * changes them through PickUpLoad and DropLoad. Every frame Photon serialises the visibility of
 * all thirteen models, so remote copies mirror the owner.
 */
using UnityEngine;

public class NPC_Carry : Photon.MonoBehaviour {

    public GameObject bomb;
    public GameObject ammoCata;
    public GameObject ammoBallista;

    public GameObject lumber;
    public GameObject lumberPile;

    public GameObject stone;
    public GameObject minerals;

    public GameObject bow;
    public GameObject quiver;

    public GameObject sword;
    public GameObject shield;

    public GameObject axe;
    public GameObject pick;

    public bool hasLoad;

    private NPC_Mecanim npcMecanim;
	// Use this for initialization
	void Start () {
        npcMecanim = GetComponent<NPC_Mecanim>();
	}

    /// <summary>
    /// The thirteen flags are written and read in one fixed order. Adding or moving a model must
    /// change both lists identically, or every later flag lands on the wrong object.
    /// </summary>
    void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info){
        if (stream.isWriting){

            stream.SendNext(ammoCata.GetActive());
            stream.SendNext(ammoBallista.GetActive());
            stream.SendNext(bomb.GetActive());

            stream.SendNext(lumber.GetActive());
            stream.SendNext(stone.GetActive());
            stream.SendNext(minerals.GetActive());

            stream.SendNext(bow.GetActive());
            stream.SendNext(quiver.GetActive());

            stream.SendNext(lumberPile.GetActive());

            stream.SendNext(sword.GetActive());
            stream.SendNext(shield.GetActive());

            stream.SendNext(axe.GetActive());
            stream.SendNext(pick.GetActive());
        }
        else{

            ammoCata.SetActive((bool)stream.ReceiveNext());
            ammoBallista.SetActive((bool)stream.ReceiveNext());
            bomb.SetActive((bool)stream.ReceiveNext());

            lumber.SetActive((bool)stream.ReceiveNext());
            stone.SetActive((bool)stream.ReceiveNext());
            minerals.SetActive((bool)stream.ReceiveNext());

            bow.SetActive((bool)stream.ReceiveNext());
            quiver.SetActive((bool)stream.ReceiveNext());

            lumberPile.SetActive((bool)stream.ReceiveNext());

            sword.SetActive((bool)stream.ReceiveNext());
            shield.SetActive((bool)stream.ReceiveNext());

            axe.SetActive((bool)stream.ReceiveNext());
            pick.SetActive((bool)stream.ReceiveNext());
        }
    }



    /// <summary>
    /// Models that are already showing stay on, and hasLoad is left unchanged. A type string that
    /// matches no case falls to default and does nothing.
    /// </summary>
    public void PickUpLoad(string type){
        if (photonView.isMine || !PhotonNetwork.connected)
        {

            switch (type)
            {
                case "catapult":
                    ammoCata.SetActive(true);
                    break;

                case "ballista":
                    ammoBallista.SetActive(true);
                    break;

                case "bomb":
                    bomb.SetActive(true);
                    break;

                case "lumber":
                    lumber.SetActive(true);
                    break;

                case "axe":
                    axe.SetActive(true);
                    break;

                case "pick":
                    pick.SetActive(true);
                    break;

                case "stone":
                    stone.SetActive(true);
                    break;

                case "minerals":
                    minerals.SetActive(true);
                    break;

                // "bow" and "melee" each show two models at once.
                case "bow":
                    bow.SetActive(true);
                    quiver.SetActive(true);
                    break;
                case "lumberPile":
                    lumberPile.SetActive(true);
                    break;

                case "melee":
                    sword.SetActive(true);
                    shield.SetActive(true);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Hides all thirteen models and clears hasLoad here and on NPC_Mecanim, under the same
    /// owner-or-offline rule as PickUpLoad.
    /// </summary>
    public void DropLoad()
    {
        if (photonView.isMine || !PhotonNetwork.connected)
        {
            // This may run before Start, for example from another component's OnDisable, so the
            // reference is looked up on demand.
            if (npcMecanim == null)
                npcMecanim = GetComponent<NPC_Mecanim>();

            hasLoad = false;
            npcMecanim.hasLoad = hasLoad;

            ammoCata.SetActive(false);
            ammoBallista.SetActive(false);
            bomb.SetActive(false);

            lumber.SetActive(false);
            stone.SetActive(false);
            minerals.SetActive(false);

            bow.SetActive(false);
            quiver.SetActive(false);

            lumberPile.SetActive(false);

            sword.SetActive(false);
            shield.SetActive(false);

            axe.SetActive(false);
            pick.SetActive(false);
        }
    }
}
