/*
 * Leaves the room and loads scene 0, or disconnects and kills the process outside the editor.
 */
using UnityEngine;
using System.Diagnostics;

public class UI_GameOptions : MonoBehaviour
{
	public void LeaveGame()
	{
		PhotonNetwork.LeaveRoom ();
		Application.LoadLevel (0);
	}

	public void Quit()
	{
		PhotonNetwork.Disconnect ();

		if (!Application.isEditor) {
			Process.GetCurrentProcess ().Kill ();
		}
	}
}
