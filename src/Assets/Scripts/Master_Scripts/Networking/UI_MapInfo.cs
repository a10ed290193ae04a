/*
 * Holds the display widgets and scene details for one map entry; it has no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_MapInfo : MonoBehaviour
{
    public Text mapTitle;
    public Text mapMaxPlayers;
    public Text mapInfo;
    public Image mapImage;
    public Button mapButton;

    public string mapSceneName;
    public Object mapScene;
    public int sceneNumber;
    public int numPlayers;
}
