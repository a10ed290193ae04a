/*
 * Hides the player UI when shown. It can leave the room and load scene 0, or switch to the
 * spectating UI and disable the win/lose manager.
 */
using UnityEngine;

public class UI_DeadScreen : MonoBehaviour
{

	public GameObject playerUI;
	public Win_Lose_Manager winLoseManager;
	public GameObject spectatingUI;

	void OnEnable ()
	{
		if (playerUI != null) 
		{
			playerUI.SetActive (false);
		}
	}

	public void LeaveRoom ()
	{
		if (PhotonNetwork.connected) {
			PhotonNetwork.LeaveRoom ();
		}
		Application.LoadLevel (0);
	}

	public void ToggleDeadScreenOff()
	{
		this.gameObject.SetActive (false);
		spectatingUI.SetActive (true);

		winLoseManager.enabled = false;
	}

}
