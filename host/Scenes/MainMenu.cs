// Scene 1: the main menu.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Each panel built with Ui.Node is stored in a MenuFunctions field, so that object's toggle
    /// methods can switch the panel that the buttons name.
    /// </summary>
    static void BuildMainMenu()
    {
        GameObject canvas = Ui.Node("Canvas", null);
        Transform c = canvas.transform;
        MenuFunctions menu = new GameObject("Menu Functions").AddComponent<MenuFunctions>();

        menu.startMenu = Ui.Node("Start Menu", c);
        // ToggleSP receives true here to open the single-player menu; its Back button sends false.
        Ui.Button("Single Player", menu.startMenu.transform, menu, "ToggleSP", true);
        Ui.Button("Quit", menu.startMenu.transform, menu, "ToggleQuitMenu");

        menu.quitPanel = Ui.Node("Quit Panel", c);
        Ui.Text("Quit Question", menu.quitPanel.transform, "Are you sure you want to quit?");
        Ui.Button("Yes", menu.quitPanel.transform, menu, "QuitGame");
        // "No" runs CancelQuit first, then ToggleQuitMenu.
        Ui.Button("No", menu.quitPanel.transform, menu, "CancelQuit").onClick.AddPersistentListener(menu, "ToggleQuitMenu");

        menu.lobbyMenu = Ui.Node("Lobby Menu", c);
        menu.createRoomMenu = Ui.Node("Create Room Menu", c);

        menu.singlePlayerMenu = Ui.Node("Single Player Menu", c);
        Transform sp = menu.singlePlayerMenu.transform;
        Ui.Text("Title", sp, "Single Player Challenges");
        ChallengeManager challenges = BuildChallenges(sp);
        // Play turns on the loading panel before the challenge manager loads the chosen
        // challenge's scene.
        Ui.Button("Play", sp, menu, "TurnOnSinglePlayerLoading").onClick.AddPersistentListener(challenges, "LoadChallengeScene");
        Ui.Button("Back", sp, menu, "ToggleSP", false);

        // The loading panel is the only panel here created inactive.
        menu.singlePlayerLoading = Ui.Node("Single Player Loading", c, false);
        Ui.Text("Loading Text", menu.singlePlayerLoading.transform, "Loading...");

        menu.EAButtons = Ui.Node("EA Buttons", c);
        Ui.Button("Bug Report", menu.EAButtons.transform);
        menu.EAWarning = Ui.Node("EA Warning", c);
        Ui.Text("Warning Text", menu.EAWarning.transform, "Early Access: expect bugs.");
        // The widgets and lobby are built after every menu field is set, and they receive the same
        // MenuFunctions.
        BuildMenuWidgets(c, menu);
        BuildLobby(c, menu);
    }
}
