using UnityEngine;

public class UI_OpenURL : MonoBehaviour
{
    public string bugReportURL;

    private void Start()
    {
        // Keeps this object alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    public void OpenBugReport()
    {
        // The Steam overlay is used only when Steam is running and this is not the editor.
        if(SteamManager.Initialized == true && !Application.isEditor)
        {
            Steamworks.SteamFriends.ActivateGameOverlayToWebPage(bugReportURL);
        }

        //This is for going to the steam web page for the bug report. This should only happen if the game is not started via Steam.
        else
        {
            Application.OpenURL(bugReportURL);
        }
    }
}
