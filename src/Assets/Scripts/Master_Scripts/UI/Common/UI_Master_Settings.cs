/*
 * Acts as the central style sheet for the interface, holding the default window look, four
 * alternate colour and sprite styles, text font and colours, and icon colour, which UI_Match_Color
 * reads.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Master_Settings : MonoBehaviour
{
    private static UI_Master_Settings s_singleton;
    public static UI_Master_Settings singleton
    {
        get
        {
            if (s_singleton == null)
            {
                // First access finds the instance in the scene and caches it; if none exists the
                // property returns null.
                s_singleton = FindObjectOfType<UI_Master_Settings>();
            }

            return s_singleton;
        }
    }

    [Header("Default Options")]
    public Color windowColor;
    public Sprite windowSprite;

    [Header("Style 1")]
    public Color style1Color;
    public Sprite style1Sprite;

    [Header("Style 2")]
    public Color style2Color;
    public Sprite style2Sprite;

    [Header("Style 3")]
    public Color style3Color;
    public Sprite style3Sprite;

    [Header("Style 4")]
    public Color style4Color;
    public Sprite style4Sprite;

    [Header("Text Options")]
    public Font textFont;
    public Color textColor;
    public Color subTitleColor;

    [Header("Icon Options")]
    public Color iconColor;
}
