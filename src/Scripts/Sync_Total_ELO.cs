/*
 * Shares the local ELO with the other clients through a Photon RPC, and each receiver passes the
 * value to SteamStatsAndAchievements.AddTotalELO.
 */
using UnityEngine;

public class Sync_Total_ELO : Photon.MonoBehaviour {
	private static Sync_Total_ELO s_singleton;
	public static Sync_Total_ELO singleton
	{
		get {
			if(s_singleton == null)
			{
				s_singleton = FindObjectOfType<Sync_Total_ELO>();
			}
			return s_singleton;
		}
	}
	public int localELO;
	public void TotalELO()
	{
		localELO = SteamStatsAndAchievements.singleton.m_ELO;
		print("Joined Room");
		// OthersBuffered skips the sender and keeps the call for players who join later.
		photonView.RPC("SendELO", PhotonTargets.OthersBuffered, localELO);
	}
	[PunRPC]
	void SendELO(int elo)
	{
		print("Sending ELO");
		SteamStatsAndAchievements.singleton.AddTotalELO(elo);
	}
}
