/*
 * Flips the options menu object between active and inactive on each call.
 */
using UnityEngine;

public class UI_Options_Toggle : MonoBehaviour
{
    public GameObject optionsMenu;

    public void ToggleOptions()
    {
        bool options = optionsMenu.GetActive();
        optionsMenu.SetActive(!options);
    }
}
