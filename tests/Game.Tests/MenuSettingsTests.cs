/*
 * Tests the main menu and the settings. They check the early-access items, the screen mode, how
 * windows and menus open, and tooltip, hint, camera, volume, quality and monitor settings,
 * including that these are kept across a scene reload. Further tests cover UI sounds, leaving a
 * room or the game, quitting, bug reports, window widgets, map info, theming tools and the tech
 * tree line. Most tests boot the game and drive it through Play.Do. MapPieces adds the map objects
 * that some settings reach, so those settings can be seen taking effect. Tests that change static
 * or global state restore it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class MenuSettingsTests
{
    /// <summary>
    /// Throws if no object exists at the path; returns the component of type T on it.
    /// </summary>
    static T Get<T>(string path) { return Play.Obj(path).GetComponent<T>(); }

    // What the game map adds that the settings reach: a camera rig linked to the camera settings, and the hint
    // popup (with a NotificationsManager whose game has not started, so both stay idle).
    static RTS_Camera_1 MapPieces()
    {
        // cam is assigned inside the lambda given to Engine.Build and returned after the build.
        RTS_Camera_1 cam = null;
        Engine.Build(() =>
        {
            NotificationsManager game = new GameObject("Notifications Manager").AddComponent<NotificationsManager>();
            // BldgInfo points back at the manager's own object, and the component is disabled, so
            // it doesn't run its updates.
            game.BldgInfo = game.gameObject;
            game.enabled = false;
            UI_HintPopUp hints = new GameObject("Hints").AddComponent<UI_HintPopUp>();
            hints.hintText = Ui.Text("Hint Text", Ui.Node("Hint Box", hints.transform).transform);
            cam = new GameObject("Camera Rig").AddComponent<RTS_Camera_1>();
            Scenes.BuildCameraIcon(cam.transform);
            // Links the existing Camera Speed settings panel to the new rig, which is how later
            // slider moves reach it.
            Get<UI_CameraSpeed>("Camera Speed").cameraScript = cam;
        });
        return cam;
    }

    [Fact]
    public void M3_Early_access_items_follow_GameView_and_the_warning_hides_after_its_delay()
    {
        Play.Boot();
        Play.Do("wait 9");
        Assert.True(Play.Shown("Bug Report"));
        Assert.True(Play.Shown("Warning Text"));
        // The EA Warning must be hidden 10.5 seconds after boot.
        Play.Do("wait 1.5");
        Assert.False(Play.Shown("EA Warning"));

        Application.LoadLevel(Scenes.MainMenu);
        // Early access is switched off after the menu reloads, so the items found by the button
        // press below must all be hidden.
        GameView.singleton.modeEarlyAccess = false;
        Play.Do("frames 1", "button Options");
        Assert.False(Play.Shown("Bug Report"));
        Assert.False(Play.Shown("Warning Text"));
        Assert.False(Play.Shown("Report Bug"));
        Assert.True(Play.Shown("Open Settings"));
    }

    [Fact]
    public void M4_Screen_goes_to_the_largest_resolution_full_screen()
    {
        // Starting windowed at 1280x720 proves that booting itself switches to 1920x1080 full
        // screen.
        Screen.SetResolution(1280, 720, false);
        Play.Boot();
        Assert.Equal(1920, Screen.width);
        Assert.Equal(1080, Screen.height);
        Assert.True(Screen.fullScreen);
    }

    [Fact]
    public void M5_Settings_window_and_menus_open_from_their_buttons_and_the_menu_animator()
    {
        Play.Boot();
        Play.Do("button Settings");
        Assert.True(Play.Shown("Settings Window"));
        // The Settings button toggles: a second press closes the window it opened.
        Play.Do("button Settings");
        Assert.False(Play.Shown("Settings Window"));
        Play.Do("button Options", "button Open Settings");
        Assert.True(Play.Shown("Settings Window"));
        Play.Do("button Close", "button Game Options");
        Assert.False(Play.Shown("Settings Window"));
        Assert.True(Play.Shown("Game Options Panel"));
        Play.Do("button Game Options", "button Options");
        Assert.False(Play.Shown("Game Options Panel"));
        Assert.False(Play.Shown("Options Panel"));

        List<string> opened = new List<string>();
        UI_Options.MenuOpen seen = opened.Add;
        // menuOpened is a static event, so the finally block removes the handler again, whatever
        // the test outcome.
        UI_Options.menuOpened += seen;
        try
        {
            Engine.Build(() => Scenes.BuildMenuBar(Play.Obj("Canvas").transform));
            Animator menus = UI_Options.singleton._animator;
            // A quarter-alpha Options image is set up to be copied: Open Settings must show the
            // same alpha after the tab opens.
            Get<Image>("Options").color = new Color(1f, 1f, 1f, 0.25f);
            Play.Do("button Settings Tab", "wait 0.3");
            Assert.True(Play.Shown("Settings Window"));
            Assert.True(menus.GetCurrentAnimatorStateInfo(0).IsName("Settings Open"));
            Assert.Equal(0.25f, Get<Image>("Open Settings").color.a);
            Play.Do("button Build Menu", "button Upgrade Menu", "button Worker Menu", "button Weapon Menu", "button Chat", "wait 0.3");
            Assert.False(Play.Shown("Settings Window"));
            Assert.True(menus.GetBool("OpenWeapon"));
            Assert.False(menus.GetBool("OpenBuild") || menus.GetBool("OpenSettings"));
            Assert.True(menus.GetCurrentAnimatorStateInfo(0).IsName("Weapon Open"));
            // Opening five menus in a row leaves only the last, the weapon menu, open, and the
            // event reports each one by its short name, in order.
            Assert.Equal(new[] { "build", "upgrade", "workers", "weapons", "chat" }, opened);
        }
        finally { UI_Options.menuOpened -= seen; }
        Play.NoExceptions();
    }

    [Fact]
    public void M6_Tooltip_and_hint_settings_reach_their_targets_and_are_kept()
    {
        Play.Boot();
        MapPieces();
        Play.Do("button Settings", "toggle Use Tool Tips on", "toggle Show Hints on");
        Assert.True(UI_ToolTip_Manager.singleton.showToolTips);
        Assert.True(UI_HintPopUp.singleton.enabled);
        Assert.True(Play.Shown("Hint Box"));
        // Closing and reopening the window must keep the switched-off state both in the toggles
        // and in their targets.
        Play.Do("toggle Show Hints off", "toggle Use Tool Tips off", "button Close", "button Settings");
        Assert.False(UI_HintPopUp.singleton.enabled);
        Assert.False(Play.Shown("Hint Box"));
        Assert.False(UI_ToolTip_Manager.singleton.showToolTips);
        Assert.False(Get<Toggle>("Use Tool Tips").isOn);
        Assert.False(Get<Toggle>("Show Hints").isOn);

        Play.Do("button Close");
        // After the scene reload, the toggles and the tooltip manager must come back switched off.
        Application.LoadLevel(Scenes.MainMenu);
        Play.Do("button Settings");
        Assert.False(Get<Toggle>("Use Tool Tips").isOn);
        Assert.False(Get<Toggle>("Show Hints").isOn);
        Assert.False(UI_ToolTip_Manager.singleton.showToolTips);
        Play.NoExceptions();
    }

    [Fact]
    public void M7_Camera_settings_are_kept_and_reach_the_camera()
    {
        Play.Boot();
        Play.Do("button Settings", "slider Min Speed 80", "slider Max Speed 300", "slider Acceleration 8",
            "toggle Mouse Wheel Zoom on", "toggle Free Rotation on", "slider Camera Angle 60", "button Close", "button Settings");
        Assert.Equal(80f, Get<Slider>("Min Speed").value);
        Assert.Equal(300f, Get<Slider>("Max Speed").value);
        Assert.Equal(8f, Get<Slider>("Acceleration").value);
        Assert.True(Get<Toggle>("Mouse Wheel Zoom").isOn);
        Assert.True(Get<Toggle>("Free Rotation").isOn);
        Assert.Equal(60f, Get<Slider>("Camera Angle").value);

        RTS_Camera_1 cam = MapPieces();
        // Only Min Speed moves after the rig is linked, but all the stored values reach it: max
        // 300, acceleration 8 and the wheel zoom.
        Play.Do("slider Min Speed 70");
        Assert.Equal(70f, cam.minPanSpeed);
        Assert.Equal(300f, cam.maxPanSpeed);
        Assert.Equal(8f, cam.panTimeConstant);
        Assert.True(cam.useMSW);
        Play.NoExceptions();
    }

    static float Mixer(string name)
    {
        UI_Audio_Menu menu = Get<UI_Audio_Menu>("Audio Settings");
        float value;
        // Names starting with "Music" are read from the music mixer and all others from the SFX
        // mixer; GetFloat returns false when the mixer has no exposed parameter of that name.
        Assert.True((name.StartsWith("Music") ? menu.musicMixer : menu.sfxMixer).GetFloat(name, out value));
        return value;
    }

    [Fact]
    public void M8_Volume_sliders_set_the_mixers_and_are_kept_in_the_next_scene()
    {
        Play.Boot();
        Play.Do("button Settings", "slider Music Volume -20", "slider SFX Volume -10");
        // The slider values go to the mixers unchanged: -20 to music and -10 to SFX.
        Assert.Equal(-20f, Mixer("Music Volume"));
        Assert.Equal(-10f, Mixer("SFX Volume"));
        Play.Do("button Close");
        Application.LoadLevel(Scenes.MainMenu);
        // The music level must already hold after the reload, before the settings window is opened
        // again.
        Assert.Equal(-20f, Mixer("Music Volume"));
        Play.Do("button Settings");
        Assert.Equal(-20f, Get<Slider>("Music Volume").value);
        Assert.Equal(-10f, Get<Slider>("SFX Volume").value);
        Assert.Equal(-10f, Mixer("SFX Volume"));
    }

    [Fact]
    public void M9_Quality_and_monitor_choices_are_applied_and_kept()
    {
        Display[] monitors = Display.displays;
        // Two fake monitors stand in for the real list, which the finally block puts back.
        Display.displays = new[] { new Display(1920, 1080), new Display(1280, 1024) };
        try
        {
            Play.Boot();
            Play.Do("button Settings");
            Assert.Equal(1, QualitySettings.GetQualityLevel());
            Assert.Equal(new[] { "Monitor 1", "Monitor 2" }, Get<Dropdown>("Monitor").options.Select(o => o.text));
            Play.Do("dropdown Quality 2", "dropdown Monitor 1");
            Assert.Equal(2, QualitySettings.GetQualityLevel());
            Application.LoadLevel(Scenes.MainMenu);
            // Forcing level 5 after the reload shows that opening the settings restores the stored
            // level 2, labelled High.
            QualitySettings.SetQualityLevel(5);
            Play.Do("button Settings");
            Assert.Equal(2, QualitySettings.GetQualityLevel());
            Assert.Equal("High", Get<Text>("Quality Label").text);
            Assert.Equal(1, Get<Dropdown>("Monitor").value);
            // The chosen monitor index is stored under the "UnitySelectMonitor" preference.
            Assert.Equal(1, PlayerPrefs.GetInt("UnitySelectMonitor"));
        }
        finally { Display.displays = monitors; }
    }

    [Fact]
    public void M10_Buttons_and_refusals_play_the_UI_sounds()
    {
        Play.Boot();
        UI_Audio sounds = UI_Audio.singleton;
        Play.Do("button Settings");
        Assert.True(sounds.menuOpen.isPlaying);
        // Opening a window plays the open sound and not the click; closing one plays the click.
        Assert.False(sounds.click.isPlaying);
        Play.Do("button Close");
        Assert.True(sounds.click.isPlaying);
        sounds.PLayError();
        Assert.True(sounds.error.isPlaying);
        Play.Do("wait 1");
        // All three sounds are short enough to have finished after one second.
        Assert.False(sounds.menuOpen.isPlaying || sounds.click.isPlaying || sounds.error.isPlaying);
    }

    [Fact]
    public void M11_Leave_room_stays_and_leave_game_goes_back_through_the_boot_scene()
    {
        Play.Boot();
        // Offline mode lets CreateRoom succeed without a server; the finally block switches it off
        // again.
        PhotonNetwork.offlineMode = true;
        try
        {
            PhotonNetwork.CreateRoom("Match");
            Play.Do("button Options", "button Game Options", "button Leave Room");
            Assert.False(PhotonNetwork.inRoom);
            // Leave Room leaves the room but keeps the game options panel open.
            Assert.True(Play.Shown("Game Options Panel"));
            PhotonNetwork.CreateRoom("Match");
            Play.Do("button Leave Game");
            Assert.False(PhotonNetwork.inRoom);
            // Leave Game leaves the room too and loads the main menu, which closes the panel.
            Assert.Equal(Scenes.MainMenu, Application.loadedLevel);
            Assert.False(Play.Shown("Game Options Panel"));
        }
        finally { PhotonNetwork.offlineMode = false; }
    }

    [Fact]
    public void M11_Quit_game_ends_the_program()
    {
        // Quitting would end the test runner itself, so the game runs as a separate Host.dll
        // process driven by commands written to its standard input.
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        using (Process host = Process.Start(start))
        {
            host.StandardInput.WriteLine("button Options");
            host.StandardInput.WriteLine("button Game Options");
            host.StandardInput.WriteLine("button Quit Game");
            host.StandardInput.Flush();
            bool ended = host.WaitForExit(30000);
            // The host is killed after 30 seconds without an exit, so it never outlives the test;
            // then the test requires that it exited on its own.
            if (!ended) host.Kill();
            Assert.True(ended);
            // The output is read to its end after the exit, and it must not contain "Game ended.".
            Assert.DoesNotContain("Game ended.", host.StandardOutput.ReadToEnd());
        }
    }

    [Fact]
    public void M12_Bug_report_opens_the_browser_or_with_Steam_the_overlay()
    {
        Play.Boot();
        Play.Do("button Bug Report");
        // While the Steam manager exists, the report opens in the Steam overlay and no browser URL
        // is opened.
        Assert.Equal(new[] { Scenes.BugReportURL }, SteamFriends.overlayPages);
        Assert.Empty(Application.openedURLs);
        Object.DestroyImmediate(Play.Obj("Steam Manager"));
        Play.Do("button Options", "button Report Bug");
        Assert.Equal(new[] { Scenes.BugReportURL }, Application.openedURLs);
        // After the Steam manager is destroyed, the report opens in the browser, and the overlay
        // count stays at the single earlier page.
        Assert.Single(SteamFriends.overlayPages);
    }

    [Fact]
    public void M13_Window_widgets_dismiss_close_drag_lock_fade_and_scroll()
    {
        Play.Boot();
        Play.Do("button Warning Text");
        Assert.False(Play.Shown("EA Warning"));
        Play.Do("button Options", "button Game Options", "button Close Panel");
        Assert.False(Play.Shown("Game Options Panel"));
        Play.Do("button Settings");
        Assert.True(Play.Shown("Settings Backdrop"));
        Play.Do("drag Settings Window 30 -20", "button Drag Lock");
        // The window keeps its dragged position of (30, -20), and the lock shows Locked instead of
        // Unlocked.
        Assert.Equal(new Vector3(30f, -20f, 0f), Play.Obj("Settings Window").transform.position);
        Assert.True(Play.Shown("Locked"));
        Assert.False(Play.Shown("Unlocked"));
        Get<Image>("Settings Window").color = new Color(1f, 1f, 1f, 0.5f);
        Play.Do("frames 1");
        // A frame after the window's alpha changes to 0.5, its Close button has the same alpha.
        Assert.Equal(0.5f, Get<Image>("Close").color.a);

        ScrollRect keys = Get<ScrollRect>("Key Bindings");
        Play.Do("hover Scroll Down", "frames 9");
        // Nine frames over Scroll Down take the list to 0.8, and with no hover the position holds
        // for five more frames.
        Assert.Equal(0.8f, keys.verticalNormalizedPosition, 3);
        Play.Do("hover", "frames 5");
        Assert.Equal(0.8f, keys.verticalNormalizedPosition, 3);
        Play.Do("hover Scroll Up", "frames 20", "hover");
        // Twenty frames over Scroll Up return the list to the top, 1.
        Assert.Equal(1f, keys.verticalNormalizedPosition);
        Play.Do("button Close");
        Assert.False(Play.Shown("Settings Backdrop"));
    }

    [Fact]
    public void M13_Hovering_the_UI_reaches_the_camera_and_the_camera_icon_keeps_its_place()
    {
        Play.Boot();
        RTS_Camera_1 cam = MapPieces();
        Play.Do("button Settings", "hover Settings Window");
        // Hovering a window flags the camera as over the UI, so it must not react, and logs "over
        // Ui"; with no hover the flag clears.
        Assert.True(cam.hover);
        Assert.True(Play.Logged("over Ui"));
        Play.Do("hover");
        Assert.False(cam.hover);
        Transform icon = Play.Obj("Camera Icon").transform;
        icon.localPosition = new Vector3(5f, 0f, 5f);
        Play.Do("frames 1");
        // The icon is moved off its place, and one frame later it is back at (0, 20, 0) relative
        // to its parent.
        Assert.Equal(new Vector3(0f, 20f, 0f), icon.localPosition);
    }

    [Fact]
    public void M14_Map_info_shows_the_map_properties()
    {
        Play.Boot();
        Play.Do("button Single Player");
        // "texts" returns the text of the shown labels, and the map info must be among them.
        List<string> texts = Play.Do("texts");
        Assert.Contains("Map Name: Challenge Map", texts);
        Assert.Contains("Max Players: 1", texts);
        Assert.Same(UI_Map_Properties.singleton.mapImage, Get<Image>("Map Image").sprite);
    }

    [Fact]
    public void M15_Theming_tools_switch_off_in_play_and_the_tech_tree_line_is_drawn_once()
    {
        Play.Boot();
        Play.Do("button Settings");
        // Every UI_Match_Color and the window's UI_Snap are disabled in play, and the title keeps
        // white.
        Assert.All(Object.FindObjectsOfType<UI_Match_Color>(), m => Assert.False(m.enabled));
        Assert.False(Get<UI_Snap>("Settings Window").enabled);
        Assert.Equal(Color.white, Get<Text>("Title").color);

        // the tech tree's line from Catapults (120, 600) to Ballistas (180, 480), drawn between the nodes' rims when it opens
        Play.Challenge();
        Play.Do("button Tech Tree", "frames 1");
        Connector line = Get<Connector>("Ballistas");
        RectTransform drawn = (RectTransform)line.connector.transform;
        Assert.False(line.enabled);
        // From (120, 600) to (180, 480) is sqrt(60² + 120²) = 134.16 long, and each node's rim
        // takes 47.85, so the drawn width is 38.46.
        Assert.Equal(134.16f - 2 * 47.85f, drawn.sizeDelta.x, 1);
        // The drawn line starts at the Catapults rim: 47.85 along the unit direction (0.447,
        // -0.894) from (120, 600) gives (141.4, 557.2).
        Assert.True(Vector3.Distance(new Vector3(141.4f, 557.2f, 0), drawn.position) < 0.1f);
        // The direction (60, -120) lies at atan2(-120, 60) = -63.43 degrees, which Unity reports
        // as 296.57; the connector disables itself after drawing once.
        Assert.Equal(296.57f, drawn.rotation.eulerAngles.z, 1);
    }
}
