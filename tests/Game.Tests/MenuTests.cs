/*
 * Checks the main menu scene through the Play helper: each test boots the game, presses buttons by
 * name and asserts which panels are active. The tests run one at a time and share static state
 * such as PhotonNetwork.offlineMode and the loaded level.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void M1_Boot_loads_the_main_menu_offline()
    {
        Play.Boot();
        Assert.Equal(Scenes.MainMenu, Application.loadedLevel);
        Assert.True(Play.Shown("Start Menu"));
        Assert.False(Play.Shown("Create Room Menu"));
        Assert.False(Play.Shown("Quit Panel"));
        Assert.False(Play.Shown("Single Player Menu"));
        Play.NoExceptions();
    }

    [Fact]
    public void M1_Connected_player_comes_back_to_the_create_room_menu()
    {
        Play.Boot();
        // With offline mode on, reloading the main menu is expected to open the create room menu
        // instead of the start menu.
        PhotonNetwork.offlineMode = true;
        Application.LoadLevel(Scenes.MainMenu);
        Assert.True(Play.Shown("Create Room Menu"));
        Assert.False(Play.Shown("Start Menu"));
        // Turned off again because later tests would otherwise boot in offline mode.
        PhotonNetwork.offlineMode = false;
    }

    [Fact]
    public void M2_Menu_buttons_switch_panels_and_quit_ends_the_game()
    {
        Play.Boot();
        Play.Do("button Single Player");
        Assert.True(Play.Shown("Single Player Menu"));
        Assert.False(Play.Shown("Start Menu"));
        Assert.False(Play.Shown("EA Buttons"));
        Play.Do("button Play");
        Assert.True(Play.Shown("Single Player Loading"));
        Assert.False(Play.Shown("Single Player Menu"));
        // Boots again so the Back path starts from the start menu, not from the loading panel.
        Play.Boot();
        Play.Do("button Single Player", "button Back");
        Assert.True(Play.Shown("Start Menu"));
        Assert.True(Play.Shown("EA Warning"));
        Play.Do("button Quit");
        Assert.True(Play.Shown("Quit Panel"));
        Assert.False(Play.Shown("Start Menu"));
        Play.Do("button No");
        Assert.False(Play.Shown("Quit Panel"));
        Assert.True(Play.Shown("Start Menu"));
        Play.Do("button Quit", "button Yes");
        Assert.True(Application.quitRequested);
    }
}
