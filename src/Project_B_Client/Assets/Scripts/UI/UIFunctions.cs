/*
 * Gives UI a public method that leaves the current Photon room.
 */
using UnityEngine;

public class UIFunctions : Photon.MonoBehaviour {

    public void LeaveGame()
    {
        PhotonNetwork.LeaveRoom();
    }
}
