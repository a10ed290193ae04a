/*
 * Holds the current map's display name, player-count text and image, reachable through a lazily
 * found scene instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Map_Properties : MonoBehaviour
{
    private static UI_Map_Properties s_singleton;
    public static UI_Map_Properties singleton
    {
        get
        {
            if (s_singleton == null)
            {
                // The scene is searched only while the cache is empty, so the first instance found
                // stays in use.
                s_singleton = FindObjectOfType<UI_Map_Properties>();
            }

            return s_singleton;
        }
    }

    public string mapName;
    public string maxPlayers;
    public Sprite mapImage;
}
