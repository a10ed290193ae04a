/*
 * Collects status lines into a Text element. Other scripts reach it through a lazily found
 * singleton.
 */
using UnityEngine;
using UnityEngine.UI;

public class SteamStatsUpdateUI : MonoBehaviour {

    private static SteamStatsUpdateUI s_singleton;
    public static SteamStatsUpdateUI singleton
    {

        get
        {
            if (s_singleton == null)
            {
                s_singleton = FindObjectOfType<SteamStatsUpdateUI>();
            }
            return s_singleton;
        }
    }

    public Text updateText;

    void Awake()
    {
        // Takes the first Text on this object or any of its children.
        updateText = gameObject.GetComponentInChildren<Text>();
    }

    public void AddUpdate(string update)
    {
        if (updateText != null)
        {
            // Each update is appended on a new line with a leading space. Nothing ever clears the
            // text, so it only grows.
            updateText.text += "\n " + update;
        }
    }
}
