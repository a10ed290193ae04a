/*
 * Switches the main menu's panels on and off. At Awake, the panel shown depends on whether Photon
 * is connected. After that, UI callbacks swap the start, quit, single-player and loading panels.
 */
using UnityEngine;

public class MenuFunctions : MonoBehaviour {

    public GameObject quitPanel;
    public GameObject startMenu;
    public GameObject lobbyMenu;
    public GameObject createRoomMenu;
    public GameObject singlePlayerMenu;
    public GameObject singlePlayerLoading;

    public GameObject EAButtons;
    public GameObject EAWarning;

    void Awake()
    {
        // An existing connection, for example one made before returning to this scene, opens
        // straight to room creation. Otherwise the start menu opens and every other panel is
        // hidden.
        if(PhotonNetwork.connected)
        {
            startMenu.SetActive(false);
            quitPanel.SetActive(false);
            lobbyMenu.SetActive(false);
            singlePlayerMenu.SetActive(false);
            createRoomMenu.SetActive(true);

        }else
        {
            startMenu.SetActive(true);
            quitPanel.SetActive(false);
            lobbyMenu.SetActive(false);
            singlePlayerMenu.SetActive(false);
            createRoomMenu.SetActive(false);
        }
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void CancelQuit()
    {
        return; 
    }

    public void ToggleSP(bool isOn)
    {
        // These are true when isOn is false. So a true isOn hides the start menu and early-access
        // widgets and shows the single-player menu, and a false isOn does the reverse.
        startMenu.SetActive(false || !isOn);
        EAWarning.SetActive(false || !isOn);
        EAButtons.SetActive(false || !isOn);

        singlePlayerMenu.SetActive(true && isOn);
    }

    public void ToggleQuitMenu()
    {
        // Reads the current state once, then flips both panels. This keeps the quit panel and the
        // start menu showing opposite states.
        bool qPanel = quitPanel.GetActive();
        quitPanel.SetActive(!qPanel);
        startMenu.SetActive(qPanel);
    }

    public void TurnOnSinglePlayerLoading()
    {
        // The loading panel is optional. Without it, nothing changes, and the single-player menu
        // stays open.
        if(singlePlayerLoading != null)
        {
            singlePlayerLoading.SetActive(true);
            singlePlayerMenu.SetActive(false);
        }
    }






}
