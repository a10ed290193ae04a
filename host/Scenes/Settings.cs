// The menus and settings: the settings window and what its settings reach, the Options button and
// panels, UI sounds, the bug report link, map info and small widgets. The main menu calls BuildMenuWidgets; the
// game map calls the public builders (BuildSettingsWindow, BuildMenuBar, BuildMapInfo, BuildCameraIcon).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// BuildSettingsWindow hands this to the UI_OpenURL it creates, as bugReportURL.
    /// </summary>
    public const string BugReportURL = "https://steamcommunity.com/app/matchgoals/discussions/bugs/";
    /// <summary>
    /// Set by BuildSettingsWindow and read afterwards by BuildMenuWidgets. It holds the last window
    /// built, so a later call replaces it.
    /// </summary>
    static UI_OpenURL openURL;

    // Main menu: screen resolution, the EA items, the Settings button, the single player map's info.
    static void BuildMenuWidgets(Transform canvas, MenuFunctions menu)
    {
        new GameObject("Screen Resolution").AddComponent<ScreenResolution>();
        // This has to run before the bug report wiring below, because it sets openURL and creates
        // the UI_Audio that Plays uses.
        UI_Options options = BuildSettingsWindow(canvas);
        Plays(Ui.Button("Settings", menu.startMenu.transform, options.GetComponent<SettingsMenu>(), "ToggleOptions"), "PlayMenuOpen");

        // The Bug Report child has to exist under the EA buttons already. Its click opens the bug
        // report through the openURL set just above.
        GameObject report = menu.EAButtons.transform.Find("Bug Report").gameObject;
        report.AddComponent<EA_Toggle>();
        report.GetComponent<Button>().onClick.AddPersistentListener(openURL, "OpenBugReport");
        menu.EAWarning.AddComponent<GO_Toggle>();
        GameObject warning = menu.EAWarning.transform.Find("Warning Text").gameObject;
        warning.AddComponent<EA_Toggle>();
        // Warning Text gets a new Button, and its click calls ClickToDismiss on a
        // UI_ClickToDismiss added to the EAWarning object itself.
        warning.AddComponent<Button>().onClick.AddPersistentListener(menu.EAWarning.AddComponent<UI_ClickToDismiss>(), "ClickToDismiss");

        // The single player menu shows the Challenge Map: one player, with the ChallengeMap scene
        // number.
        BuildMapInfo(menu.singlePlayerMenu.transform, "Challenge Map", 1, ChallengeMap);
        menu.singlePlayerLoading.AddComponent<UI_CountDown>().waitingGO = menu.singlePlayerLoading.transform.Find("Loading Text").gameObject;
    }

    /// <summary>Both scenes: GameView, the tooltip manager, UI sounds, the theme, the bug report link, the settings
    /// window (hidden), the "Options" button with its panel, and the game options panel (leave, quit). cameraScript:
    /// the map's RTS_Camera_1 that the camera settings reach (none in the menu). Returns the UI_Options (menu Animator).</summary>
    public static UI_Options BuildSettingsWindow(Transform canvas, RTS_Camera_1 cameraScript = null)
    {
        new GameObject("Game View").AddComponent<GameView>().modeEarlyAccess = true;
        new GameObject("Tool Tip Manager").AddComponent<UI_ToolTip_Manager>();
        new GameObject("UI Master Settings").AddComponent<UI_Master_Settings>().textColor = new Color(0.9f, 0.8f, 0.5f);
        // Kept in the static openURL so that BuildMenuWidgets and the Report Bug button can reach
        // the same component.
        openURL = new GameObject("Open URL").AddComponent<UI_OpenURL>();
        openURL.bugReportURL = BugReportURL;
        UI_Audio sounds = new GameObject("UI Audio").AddComponent<UI_Audio>();
        // Each sound gets its own child AudioSource, with clip lengths of 0.1, 0.3 and 0.5
        // seconds.
        sounds.click = Sound("Click", sounds.transform, 0.1f);
        sounds.error = Sound("Error", sounds.transform, 0.3f);
        sounds.menuOpen = Sound("Menu Open", sounds.transform, 0.5f);

        GameObject backdrop = Ui.Image("Settings Backdrop", canvas).gameObject;
        backdrop.AddComponent<UI_Fade>();
        GameObject w = Ui.Image("Settings Window", canvas).gameObject;
        Transform t = w.transform;
        w.AddComponent<UIWindowBase>();
        w.AddComponent<UI_Snap>();
        w.AddComponent<UI_Match_Color>();
        w.AddComponent<UI_Children_Fade>();
        w.AddComponent<UI_Mouse_Hover>();
        // The backdrop is a sibling of the window, not its child, so it is linked here through
        // alsoTurnOff.
        w.AddComponent<UI_Also_Disable>().alsoTurnOff = backdrop;
        // Pointer enter calls StartHover on the window's UI_HoverEvent, and pointer exit calls
        // EndHover.
        Trigger(w, w.AddComponent<UI_HoverEvent>(), "StartHover", "EndHover");
        Ui.Text("Title", t, "Settings").gameObject.AddComponent<UI_Match_Color>();

        UI_Other_Settings other = Ui.Node("Other Settings", t).AddComponent<UI_Other_Settings>();
        // Both toggles start on and report changes through the same ToggleUpdated.
        other.useToolTips = Ui.Toggle("Use Tool Tips", other.transform, true, other, "ToggleUpdated");
        other.showHints = Ui.Toggle("Show Hints", other.transform, true, other, "ToggleUpdated");

        UI_Audio_Menu audio = Ui.Node("Audio Settings", t).AddComponent<UI_Audio_Menu>();
        audio.musicMixer = new AudioMixer { name = "Music" };
        audio.sfxMixer = new AudioMixer { name = "SFX" };
        // Each slider runs from -80 to 0 and starts at its top.
        audio.musicSlider = Ui.Slider("Music Volume", audio.transform, -80f, 0f, 0f);
        audio.sfxSlider = Ui.Slider("SFX Volume", audio.transform, -80f, 0f, 0f);

        UI_Graphics_Settings graphics = Ui.Node("Graphics Settings", t).AddComponent<UI_Graphics_Settings>();
        graphics.graphicsDropDown = Choice("Quality", graphics.transform, graphics, "GraphicsSetting", "Low", "Medium", "High");
        // Monitor gets no options here, so its list starts empty.
        graphics.displayDropDown = Choice("Monitor", graphics.transform, graphics, "DisplaySettings");

        // Always active (RTS_Camera_1 finds it every frame); its controls are in the window.
        UI_CameraSpeed cam = new GameObject("Camera Speed").AddComponent<UI_CameraSpeed>();
        Transform c = Ui.Node("Camera Settings", t).transform;
        cam.useMSW = Ui.Toggle("Mouse Wheel Zoom", c, false);
        // The slider arguments are minimum, maximum and start value. For example, Min Speed runs
        // from 10 to 100 and starts at 50.
        cam.minSpeed = Ui.Slider("Min Speed", c, 10f, 100f, 50f);
        cam.maxSpeed = Ui.Slider("Max Speed", c, 100f, 500f, 250f);
        cam.acceleration = Ui.Slider("Acceleration", c, 1f, 20f, 5f);
        cam.freeCamRot = Ui.Toggle("Free Rotation", c, false);
        cam.camRotAngle = Ui.Slider("Camera Angle", c, 45f, 90f, 45f);
        // Stays null in the main menu, where there is no camera rig.
        cam.cameraScript = cameraScript;

        GameObject keys = Ui.Node("Key Bindings", t);
        keys.AddComponent<UI_Key_Bindings>();
        UI_MoveScrollRect scroll = keys.AddComponent<UI_MoveScrollRect>();
        // The ScrollRect sits on the same Key Bindings node that the scroll arrows move.
        scroll.scrollRect = keys.AddComponent<ScrollRect>();
        // While the pointer is over an arrow, the list moves that way. Leaving either arrow calls
        // CancelMove.
        Trigger(Ui.Image("Scroll Up", keys.transform).gameObject, scroll, "MoveUp", "CancelMove");
        Trigger(Ui.Image("Scroll Down", keys.transform).gameObject, scroll, "MoveDown", "CancelMove");

        Button dragLock = Ui.Button("Drag Lock", t);
        UI_Drag_Toggle lockIcons = dragLock.gameObject.AddComponent<UI_Drag_Toggle>();
        // Only the Unlocked icon is made without the false flag. ToggleDrag on the same button
        // switches between the two icons.
        lockIcons.lockedIcon = Ui.Node("Locked", dragLock.transform, false);
        lockIcons.unLockedIcon = Ui.Node("Unlocked", dragLock.transform);
        dragLock.onClick.AddPersistentListener(lockIcons, "ToggleDrag");

        Button optionsButton = Ui.Button("Options", canvas);
        GameObject o = optionsButton.gameObject;
        SettingsMenu settings = o.AddComponent<SettingsMenu>();
        // SettingsMenu and UI_Options both point at the settings window, and both sit on the
        // Options button.
        settings.m_Menu = w;
        // The sound listener comes after CloseOptions, so it plays after the window is closed.
        Plays(Ui.Button("Close", t, settings, "CloseOptions"), "PlayClick");
        UI_Options options = o.AddComponent<UI_Options>();
        options.settingsMenu = w;
        options._animator = o.AddComponent<Animator>();
        options._animator.AddState("Closed", 0.25f);
        // Substring(4) drops the leading "Open", so OpenBuild makes state "Build Open" and the
        // bool OpenBuild keeps it playing.
        foreach (string open in new[] { "OpenBuild", "OpenUpgrade", "OpenWorker", "OpenWeapon", "OpenOptions", "OpenSettings" })
            options._animator.AddState(open.Substring(4) + " Open", 0.25f).While(open);
        // States follow the order they were added: 0 is Closed, 1 to 6 follow the array, so 6 is
        // "Settings Open". UpdateAlpha fires at 0.25 s, the end of that state. Reordering the
        // array moves this event to another menu.
        options._animator.states[6].AddEvent(0.25f, "UpdateAlpha");

        UI_Options_Toggle panelToggle = o.AddComponent<UI_Options_Toggle>();
        panelToggle.optionsMenu = Ui.Image("Options Panel", canvas).gameObject;
        // Clicking Options shows or hides the options panel and then plays the click sound.
        optionsButton.onClick.AddPersistentListener(panelToggle, "ToggleOptions");
        Plays(optionsButton, "PlayClick");
        Transform p = panelToggle.optionsMenu.transform;
        GameObject game = Ui.Image("Game Options Panel", canvas).gameObject;
        // The three panel buttons' images go into matchList, so their alpha follows the Options
        // button.
        UI_MatchAlpha match = o.AddComponent<UI_MatchAlpha>();
        match.matchList.Add(Ui.Button("Open Settings", p, settings, "OpenOptions").GetComponent<Image>());
        // Game Options passes the game panel to ToggleOn, so this button opens that panel.
        match.matchList.Add(Ui.Button("Game Options", p, options, "ToggleOn", game).GetComponent<Image>());
        Button report = Ui.Button("Report Bug", p, openURL, "OpenBugReport");
        report.gameObject.AddComponent<EA_Toggle>();
        match.matchList.Add(report.GetComponent<Image>());
        // The panel is hidden only after all its buttons are made, and the game panel is hidden
        // the same way further down.
        panelToggle.optionsMenu.SetActive(false);

        UI_GameOptions leave = game.AddComponent<UI_GameOptions>();
        Ui.Button("Leave Game", game.transform, leave, "LeaveGame");
        // Leave Room calls LeaveGame on a UIFunctions, which is a different component from the
        // UI_GameOptions used by Leave Game and Quit Game.
        Ui.Button("Leave Room", game.transform, game.AddComponent<UIFunctions>(), "LeaveGame");
        Ui.Button("Quit Game", game.transform, leave, "Quit");
        Button back = Ui.Button("Close Panel", game.transform);
        // The UI_Close sits on the button itself.
        back.onClick.AddPersistentListener(back.gameObject.AddComponent<UI_Close>(), "CloseUI");
        game.SetActive(false);
        return options;
    }

    /// <summary>The map's menu bar: each menu button plays its UI_Options menu animation and raises menuOpened.</summary>
    public static void BuildMenuBar(Transform canvas)
    {
        // Reads the UI_Options made by BuildSettingsWindow through its singleton, so the window
        // must be built first.
        UI_Options options = UI_Options.singleton;
        Transform bar = Ui.Node("Menu Bar", canvas).transform;
        // The array holds pairs of a menu name and its event method, so the loop steps by two. At
        // i = 0, "Build Menu" calls ToggleMenuAnimation("OpenBuild"), which matches the animator's
        // OpenBuild state, then calls BuildMenuEvent, then plays the sound.
        string[] menus = { "Build", "BuildMenuEvent", "Upgrade", "UpgradeMenuEvent", "Worker", "WorkersMenuEvent", "Weapon", "WeaponsMenuEvent" };
        for (int i = 0; i < menus.Length; i += 2)
        {
            Button b = Ui.Button(menus[i] + " Menu", bar, options, "ToggleMenuAnimation", "Open" + menus[i]);
            b.onClick.AddPersistentListener(options, menus[i + 1]);
            Plays(b, "PlayMenuOpen");
        }
        Ui.Button("Chat", bar, options, "ChatMenuEvent");
        // Settings Tab opens the "Settings Open" state, the one that fires UpdateAlpha.
        Plays(Ui.Button("Settings Tab", bar, options, "ToggleMenuAnimation", "OpenSettings"), "PlayMenuOpen");
    }

    /// <summary>The map's properties (UI_Map_Properties, MapInfo) and the panel that shows them (UI_Map_Info).</summary>
    public static UI_Map_Info BuildMapInfo(Transform parent, string mapName, int maxPlayers, int sceneNumber)
    {
        // BuildMultiplayerMap later finds this object by the name "Map Properties". A second
        // object with the same name would make that lookup ambiguous.
        GameObject props = new GameObject("Map Properties");
        UI_Map_Properties p = props.AddComponent<UI_Map_Properties>();
        p.mapName = mapName;
        p.maxPlayers = maxPlayers.ToString();
        // The same new Sprite is stored in both UI_Map_Properties and MapInfo. The maximum player
        // count is kept as a string in one and an int in the other.
        p.mapImage = new Sprite { name = mapName };
        MapInfo info = props.AddComponent<MapInfo>();
        info.mapName = mapName;
        info.mapNumber = sceneNumber;
        info.maxPlayers = maxPlayers;
        info.mapImage = p.mapImage;
        UI_Map_Info panel = Ui.Node("Map Info", parent).AddComponent<UI_Map_Info>();
        panel.mapName = Ui.Text("Map Name", panel.transform);
        panel.maxPlayers = Ui.Text("Max Players", panel.transform);
        panel.mapImage = Ui.Image("Map Image", panel.transform);
        return panel;
    }

    /// <summary>The minimap's marker of the camera: a child of the map's camera rig.</summary>
    public static UI_CameraIcon BuildCameraIcon(Transform cameraRig)
    {
        GameObject icon = new GameObject("Camera Icon");
        // With worldPositionStays false, the icon's origin position becomes a local one, so it
        // sits exactly at the rig.
        icon.transform.SetParent(cameraRig, false);
        return icon.AddComponent<UI_CameraIcon>();
    }

    /// <summary>A tech tree node's line to the upgrade before it (Connector draws it once); call while a scene is built.</summary>
    public static Connector BuildTechTreeLine(GameObject node, GameObject prevUpgrade)
    {
        Connector c = node.AddComponent<Connector>();
        c.prevUpgrade = prevUpgrade;
        // The line image is made as a sibling of the node, under the node's parent, and is named
        // after it. For example, a node "Armor" gets "Armor Line".
        c.connector = Ui.Image(node.name + " Line", node.transform.parent).gameObject;
        return c;
    }

    static AudioSource Sound(string name, Transform parent, float seconds)
    {
        AudioSource s = new GameObject(name).AddComponent<AudioSource>();
        s.transform.SetParent(parent, false);
        // The clip has one channel at 44100 Hz and is not streamed. Its sample count is seconds ×
        // 44100, so 0.5 gives 22050.
        s.clip = AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
        return s;
    }

    /// <summary>
    /// This listener is added after the button's own, so the sound plays after the action. UI_Audio
    /// must already exist, which BuildSettingsWindow ensures before its first Plays.
    /// </summary>
    static void Plays(Button b, string sound) { b.onClick.AddPersistentListener(UI_Audio.singleton, sound); }

    static Dropdown Choice(string name, Transform parent, Object target, string method, params string[] options)
    {
        Dropdown d = Ui.Node(name, parent).AddComponent<Dropdown>();
        d.captionText = Ui.Text(name + " Label", d.transform);
        // The options keep the order given. For Quality, Low is index 0, Medium 1 and High 2, and
        // the index is passed to method on change.
        d.AddOptions(new List<string>(options));
        d.onValueChanged.AddPersistentListener(target, method);
        return d;
    }

    // An EventTrigger as a designer sets it up: pointer enter calls target.enter(), pointer exit target.exit().
    static void Trigger(GameObject go, Object target, string enter, string exit)
    {
        EventTrigger trigger = go.AddComponent<EventTrigger>();
        foreach (string method in new[] { enter, exit })
        {
            // Which event an entry gets depends on comparing its method with enter. If enter and
            // exit are the same string, both entries become PointerEnter.
            EventTrigger.Entry e = new EventTrigger.Entry { eventID = method == enter ? EventTriggerType.PointerEnter : EventTriggerType.PointerExit };
            e.callback.AddPersistentListener(target, method);
            trigger.triggers.Add(e);
        }
    }
}
