/*
 * Copies the name, player-count text and image from the scene's map-properties object into its own
 * widgets once, at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Map_Info : MonoBehaviour
{
    public Text mapName;
    public Text maxPlayers;
    public Image mapImage;

    private void Start()
    {
        if(UI_Map_Properties.singleton == null)
        {
            // With no properties object in the scene, the widgets keep their inspector values.
            return;
        }

        mapName.text = UI_Map_Properties.singleton.mapName;
        maxPlayers.text = UI_Map_Properties.singleton.maxPlayers;
        mapImage.sprite = UI_Map_Properties.singleton.mapImage;
    }
}
