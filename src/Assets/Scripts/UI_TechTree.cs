/*
 * Shows or hides the tech tree panel. Each toggle flips the panel's own active flag, so an
 * inactive parent keeps it hidden regardless.
 */
using UnityEngine;

public class UI_TechTree : MonoBehaviour
{
    private static UI_TechTree s_singleton;
    public static UI_TechTree singleton
    {
        get
        {
            if (s_singleton == null)
            {
                s_singleton = FindObjectOfType<UI_TechTree>();
            }
            return s_singleton;
        }
    }

    public GameObject techTree;

    public void ToggleTechTree()
    {
        techTree.SetActive(!techTree.activeSelf);
    }
}
