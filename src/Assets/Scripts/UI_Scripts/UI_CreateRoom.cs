using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Lite;

/// <summary>
/// Matchmaking in the SQL lobby: tries to join a matching room, retries every waitTime seconds, and
/// creates a room itself once failCounter passes maxFails.
/// </summary>
public class UI_CreateRoom : Photon.MonoBehaviour
{

	// this script needs access to all of the maps that are available to play - each map is an array - num Players, sceneName, sceneNum

	string mapName;
	int mapNumber;
	int ELO;
	public int maxPlayers;

	[Header ("List of all available maps")]
	public List<UI_MapInfo> mapInfoList = new List<UI_MapInfo> ();

	public int failCounter;
	public int maxFails = 10;
	public float waitTime = 1f;

	public GameObject gameInfo;
	public GameObject lookingForRoom;

	bool randomMap;
	int mapIndex;

	void OnEnable ()
	{
		gameInfo.SetActive (true);
	}

	public void CreateRoom ()
	{
		failCounter = 0;
		// The dropdown placeholder and "Random Map" both mean "any map"; these are exact string
		// matches against the label text.
		if (UI_SetMapInfo.singleton.mapName.text == "--- None Selected ---" || UI_SetMapInfo.singleton.mapName.text == "Random Map") {
			randomMap = true;
			lookingForRoom.SetActive (true);
			gameInfo.SetActive (false);
			JoinRandomRoom ();
			Debug.Log ("Random Map");
		} else {
			randomMap = false;
			lookingForRoom.SetActive (true);
			gameInfo.SetActive (false);
			JoinCustomRoom ();
			Debug.Log ("Looking for Custom Room");
		}
	}

	// if map is chosen from the dropdown, we do a custom room lookup
	void JoinCustomRoom ()
	{
		mapName = UI_SetMapInfo.singleton.mapSceneName;
		mapNumber = UI_SetMapInfo.singleton.mapSceneNum;
		ELO = Steam_UserInfo.singleton.localELO;

		TypedLobby customLobby = new TypedLobby ("EVROVIOLobby", LobbyType.SqlLobby);

		// Matches the "C0" room property set by CreateCustomRoom, e.g. mapNumber 3 gives "C0 = 3".
		string sqlLobbyFilter = "C0 = " + mapNumber;

		// maxPlayers is whatever the field holds at this point; it is only taken from the map
		// selection when a room is created.
		PhotonNetwork.JoinRandomRoom (null, (byte)maxPlayers, MatchmakingMode.FillRoom, customLobby, sqlLobbyFilter);
	}

	// This is used to create a room if the map was selected from the dropdown to ensure all the data is correct
	void CreateCustomRoom ()
	{
		mapName = UI_SetMapInfo.singleton.mapSceneName;
		mapNumber = UI_SetMapInfo.singleton.mapSceneNum;
		ELO = Steam_UserInfo.singleton.localELO;
		maxPlayers = UI_SetMapInfo.singleton.numPlayers;

		RoomOptions ro = new RoomOptions ()
		{ 
			isOpen = true, 
			isVisible = true, 
			maxPlayers = (byte)maxPlayers
		};

		//Create Hash Tabel for lookups
		ro.customRoomProperties = new ExitGames.Client.Photon.Hashtable () { { "C0", mapNumber } };
		// C0 must be listed for the lobby, or the SQL filter in JoinCustomRoom cannot match on it.
		ro.customRoomPropertiesForLobby = new string[]{ "C0" };

		TypedLobby sqlLobby = new TypedLobby ("EVROVIOLobby", LobbyType.SqlLobby);

		PhotonNetwork.CreateRoom (null, ro, sqlLobby);
	}

	// room join failed ( no room of selected type available ) try to create a room instead
	void OnPhotonRandomJoinFailed ()
	{
		Debug.Log ("Failed to Join - Trying to Create");
		// failCounter starts at 0 and is raised before each retry, so with maxFails 10 a room is
		// created on the 12th failed join, after 11 retries of waitTime each.
		if (failCounter > maxFails) {

			if (randomMap) {
				CreateRandomRoom ();
			} else {
				CreateCustomRoom ();
			}

		} else {
			StartCoroutine ("WaitingToJoin");
		}
	}

	// Used when selected room is "Random Map"
	void JoinRandomRoom ()
	{
		Debug.Log ("Trying join random room");
		// Random lookup - just change count
		TypedLobby customLobby = new TypedLobby ("EVROVIOLobby", LobbyType.SqlLobby);

		PhotonNetwork.JoinRandomRoom (null,
			(byte)maxPlayers, MatchmakingMode.FillRoom, customLobby, null);
	}

	// Used when selected room is "Random Map"
	void CreateRandomRoom ()
	{

		//choose a random room from the list in Unity editor first
		Debug.Log ("Creating random room");
		// The int overload excludes the upper bound, so every entry can be picked; an empty
		// mapInfoList leaves no valid index for the lookup below.
		mapIndex = Random.Range (0, mapInfoList.Count);

		UI_MapInfo mapInfo = mapInfoList [mapIndex];

		// next set all the infomation seperately - deprecated for next room creation change
		mapName = mapInfo.mapSceneName;
		mapNumber = mapInfo.sceneNumber;
		ELO = Steam_UserInfo.singleton.localELO;
		maxPlayers = mapInfo.numPlayers;

		// Setup Room
		RoomOptions ro = new RoomOptions ()
		{ 
			isOpen = true, 
			isVisible = true, 
			maxPlayers = (byte)maxPlayers
		};

		// log maptype before room is created
		Debug.Log ("max players " + maxPlayers + " map name " + mapName.ToString () + " map index " + mapIndex);

		//Create Hash Tabel for lookups
		ro.customRoomProperties = new ExitGames.Client.Photon.Hashtable () { { "C0", mapNumber } };
		ro.customRoomPropertiesForLobby = new string[]{ "C0" };

		// TypedLobby needs to match the one used when looking for a room
		TypedLobby customLobby = new TypedLobby ("EVROVIOLobby", LobbyType.SqlLobby);

		PhotonNetwork.CreateRoom (null, ro, customLobby);
	}

	// Decide which scene to load based on map choice
	void OnJoinedRoom ()
	{
		if (randomMap) {

			// C0 is read back from the joined room, so a joined room loads its own map rather than
			// one chosen locally.
			string mapProperty = PhotonNetwork.room.customProperties ["C0"].ToString ();


			// Throws if the property is not a whole number.
			int sceneNumber = int.Parse (mapProperty);

			Debug.Log ("Custom Room Property " + PhotonNetwork.room.customProperties ["C0"].ToString ());

			// sceneNumber in the mapInfoList - load that scene
			LoadScene (sceneNumber);
		} else {
			// single room selected, load mapNumber
			LoadScene (mapNumber);
		}
	}

	/// <summary>
	/// The string overload loads by scene name, the int overload by build index.
	/// </summary>
	void LoadScene (string map)
	{
		Debug.Log ("Loading : " + map);
		PhotonNetwork.LoadLevel (map);
	}

	void LoadScene (int map)
	{
		Debug.Log ("Loading : " + map);
		PhotonNetwork.LoadLevel (map);
	}


	IEnumerator WaitingToJoin ()
	{
		failCounter++;
		yield return new WaitForSeconds (waitTime);

		if (randomMap) {
			JoinRandomRoom ();
		} else {
			JoinCustomRoom ();
		}

		yield return null;
	}
}
