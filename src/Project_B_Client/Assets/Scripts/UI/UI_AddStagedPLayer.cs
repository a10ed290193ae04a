/*
 * Spawns the networked staged player UI prefab once the local client is connected and inside a
 * Photon room. This happens either at Start or when the join completes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_AddStagedPLayer : Photon.MonoBehaviour {
    public GameObject stagedPlayerUI;
	
	void Start () {
        if (PhotonNetwork.connected && PhotonNetwork.inRoom && PhotonNetwork.player.isLocal)
        {
            // Photon finds the prefab by name, so the asset name must match a prefab it can load.
            PhotonNetwork.Instantiate(stagedPlayerUI.name, Vector3.zero, Quaternion.identity, 0);
        }
	}

	void OnJoinedRoom () {
		Start ();
	}

}
