/*
 * Opens, closes or flips the panel held in m_Menu, as called from UI. Each method does nothing
 * while m_Menu is unassigned.
 */
using UnityEngine;

public class SettingsMenu : MonoBehaviour {

    public GameObject m_Menu;									// Holds the entire menu UI

    void Awake()
    {
        if (m_Menu != null)
        {
            // Turning the menu on and then off makes its children run their first activation once,
            // then leaves the menu hidden.
            m_Menu.SetActive(true);
            m_Menu.SetActive(false);
        }
    }

    public void OpenOptions()
    {
        if (m_Menu != null)
        {
            m_Menu.SetActive(true);
        }
    }

    public void CloseOptions()
    {
        if (m_Menu != null)
        {
            m_Menu.SetActive(false);
        }
    }

    public void ToggleOptions()
    {
        if (m_Menu != null)
        {
            m_Menu.SetActive(!m_Menu.GetActive());
        }
    }
}
