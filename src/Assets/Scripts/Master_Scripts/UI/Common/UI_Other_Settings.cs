/*
 * Keeps the tooltip and hint toggles in step with saved preferences and with UI_ToolTip_Manager
 * and UI_HintPopUp. Enabling loads PlayerPrefs into the toggles. Disabling, or any toggle change,
 * pushes the values to those managers and saves them.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Other_Settings : MonoBehaviour
{
    private static UI_Other_Settings s_singleton;
    public static UI_Other_Settings singleton
    {
        get
        {
            if(s_singleton == null)
            {
                s_singleton = FindObjectOfType<UI_Other_Settings>();
            }

            return s_singleton;
        }
    }

    public Toggle useToolTips;
    public Toggle showHints;

    private void OnEnable()
    {
        GetPlayerPrefs();

        // This line overwrites the loaded tooltip preference with the manager's current flag, so
        // the manager's value wins.
        useToolTips.isOn = UI_ToolTip_Manager.singleton.showToolTips;
    }

    private void OnDisable()
    {
        SetValues();
        SetPlayerPrefs();
    }

    public void SetValues()
    {
        UI_ToolTip_Manager.singleton.showToolTips = useToolTips.isOn;

        // Hint changes are skipped when no UI_HintPopUp exists, but the tooltip flag has already
        // been set above.
        if (UI_HintPopUp.singleton == null)
        {
            return;
        }

        if (showHints.isOn == false)
        {
            UI_HintPopUp.singleton.TurnOffHints();
        }

        if (showHints.isOn == true)
        {
            UI_HintPopUp.singleton.enabled = true;
        }
    }

    /// <summary>
    /// Loads prefs into the toggles and pushes only the tooltip flag, without saving anything.
    /// </summary>
    public void InitializePrefs()
    {
        GetPlayerPrefs();

        UI_ToolTip_Manager.singleton.showToolTips = useToolTips.isOn;
    }

    public void ToggleUpdated()
    {
        Debug.Log("Value changed");
        SetValues();
        SetPlayerPrefs();
    }

    private void SetPlayerPrefs()
    {
        if(useToolTips.isOn == true)
        {
            PlayerPrefs.SetInt("Use Tool Tips", 1);
        }

        else
        {
            PlayerPrefs.SetInt("Use Tool Tips", 0);
        }

        if(showHints.isOn == true)
        {
            PlayerPrefs.SetInt("Show Hints", 1);
        }

        else
        {
            PlayerPrefs.SetInt("Show Hints", 0);
        }
    }

    private void GetPlayerPrefs()
    {
        // Missing keys read as 0, so both toggles start off until a value of 1 has been saved.
        int tempUseToolTips = PlayerPrefs.GetInt("Use Tool Tips");
        int tempShowHints = PlayerPrefs.GetInt("Show Hints");

        if(tempUseToolTips == 1)
        {
            useToolTips.isOn = true;
        }

        else
        {
            useToolTips.isOn = false;
        }

        if(tempShowHints == 1)
        {
            showHints.isOn = true;
        }

        else
        {
            showHints.isOn = false;
        }
    }
}
