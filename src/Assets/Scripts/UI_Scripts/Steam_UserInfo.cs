/*
 * Holds the local player's display name and ELO. At Start the name comes from Steam if the Steam
 * manager is initialized, and otherwise stays "Player". The ELO is copied once, if the stats
 * singleton exists.
 */
using UnityEngine;
using Steamworks;

public class Steam_UserInfo : MonoBehaviour
{
	private static Steam_UserInfo s_singleton;
	public static Steam_UserInfo singleton {
		get {
			if (s_singleton == null) {
				s_singleton = FindObjectOfType<Steam_UserInfo> ();
			}
			return s_singleton;
		}
	}

	public string steamName = "Player";
	public int localELO;

	void Start ()
	{
		if (SteamManager.Initialized) {
			steamName = SteamFriends.GetPersonaName ();
		}
		if (SteamStatsAndAchievements.singleton != null) {
			localELO = SteamStatsAndAchievements.singleton.m_ELO;
		}
	}
}
