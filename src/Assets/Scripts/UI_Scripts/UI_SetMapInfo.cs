using UnityEngine;
using UnityEngine.UI;

public class UI_SetMapInfo : MonoBehaviour
{
	private static UI_SetMapInfo s_singleton;
	public static UI_SetMapInfo singleton {
		get {
			if (s_singleton == null) {
				s_singleton = FindObjectOfType<UI_SetMapInfo> ();
			}
			return s_singleton;
		}
	}

	// the map chosen in the lobby
	public Text mapName;
	public string mapSceneName;
	public int mapSceneNum;
	public int numPlayers;

	// called by each map's button in the lobby
	public void SetMapInfo (UI_MapInfo map)
	{
		mapName.text = map.mapTitle.text;
		mapSceneName = map.mapSceneName;
		mapSceneNum = map.sceneNumber;
		numPlayers = map.numPlayers;
	}
}
