/*
 * Scene-wide tooltip switch, reached through a singleton that searches the scene whenever its
 * cached reference is null.
 */
using UnityEngine;

public class UI_ToolTip_Manager : MonoBehaviour
{
    private static UI_ToolTip_Manager s_singleton;
    public static UI_ToolTip_Manager singleton
    {
        get
        {
            if (s_singleton == null)
            {
                s_singleton = FindObjectOfType<UI_ToolTip_Manager>();
            }
            return s_singleton;
        }
    }

    public bool showToolTips = true;
}
