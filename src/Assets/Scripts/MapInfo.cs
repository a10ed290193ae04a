using UnityEngine;


public class MapInfo : MonoBehaviour {

    public string mapName;
    public int mapNumber;
    public Sprite mapImage;
    // The scene file for this level.  To get it to show up in the inspector, you have to drag the scene into the Hierarchy view.
    public Object mapScene;
    public string mapDescrip;
    /// <summary>
    /// Default player cap for maps that leave it unchanged in the inspector.
    /// </summary>
    public int maxPlayers = 2;


}
