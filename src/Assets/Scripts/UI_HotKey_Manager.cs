/*
 * Reads menu hotkeys each frame, but only after the game has started and while the chat input
 * isn't focused. At most one menu toggles per frame: build, tech tree, worker or weapon through
 * their singletons with an open sound, or the settings menu found in Start.
 */
using UnityEngine;

public class UI_HotKey_Manager : MonoBehaviour {

	public GameObject buildMenu;

	public GameObject workerMenu;

	public GameObject weaponMenu;

	public SettingsMenu setMenu;

    public GameObject ChatWindow;

    public UI_Options optionsScript;


	void Start ()
	{
        setMenu = FindObjectOfType<SettingsMenu> ();

	}

	void Update ()
	{
		if (NotificationsManager.singleton.gameStart == false) {
			return;
		}

        // The connection check comes first, so the chat singleton is only consulted online; this
        // keeps typing in chat from also opening menus.
        if (PhotonNetwork.connected && UI_EVROVIO_Chat.singleton.inputField.isFocused)
        {
            return;
        }

        MenuHotKeys();

	}

	void ToggleGO (GameObject go)
	{
		go.SetActive (!go.GetActive ());
	}

	// Hotkey menu check
	void MenuHotKeys ()
	{


        // Because this is an else-if chain, only the first matching key in this order acts in a
        // frame.
        if (KeyBindingManager.GetKeyDown(keyType.buildMenu))
        {
            UI_Options.singleton.ToggleMenuAnimation("OpenBuild");
            UI_Audio.singleton.PlayMenuOpen();
        }
        else if (KeyBindingManager.GetKeyDown(keyType.techTree))
        {
            UI_TechTree.singleton.ToggleTechTree();
            UI_Audio.singleton.PlayMenuOpen();
        } else if (KeyBindingManager.GetKeyDown (keyType.workerMenu)) {
			UI_Options.singleton.ToggleMenuAnimation ("OpenWorker");
			UI_Audio.singleton.PlayMenuOpen ();
		} else if (KeyBindingManager.GetKeyDown (keyType.weaponMenu)) {
			UI_Options.singleton.ToggleMenuAnimation ("OpenWeapon");
			UI_Audio.singleton.PlayMenuOpen ();
		} else if (KeyBindingManager.GetKeyDown(keyType.settings) && setMenu != null)
        {
            setMenu.ToggleOptions();
        }
	}

}
