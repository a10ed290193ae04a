/*
 * Gives the scene's single GameView through a lazy lookup. Its inspector flags switch the
 * early-access, beta and debug modes.
 */
using UnityEngine;

public class GameView : MonoBehaviour {

    private static GameView s_singleton;

    public bool modeEarlyAccess;
    public bool modeBeta;
    public bool modeDebug;

    /// <summary>
    /// Searches the scene only while no GameView is cached. If the scene has none, it returns null.
    /// </summary>
    public static GameView singleton
    {
        get
        {
            if (s_singleton == null)
            {
                s_singleton = GameObject.FindObjectOfType<GameView>();
            }

            return s_singleton;
        }
    }
}
