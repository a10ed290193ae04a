/*
 * Drives the game's interface through scripted input and checks the results. It covers selecting
 * by click, shift-click and box, control groups, unit lists, orders from the unit menu, hints,
 * hotkeys, both camera rigs, the minimap, build-menu overlays and the launcher prototype. Most
 * tests begin with Start, place units through Play.Place and find them again with Unit by their
 * distance to a ground point. At builds "clickat" commands from the unit's exact position. Each
 * test then checks selection state, components or UI, and most end by requiring that nothing
 * threw.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class InterfaceTests
{
    /// <summary>The BP challenge map (own flag at the origin) with resources to spare: the "addall" cheat typed in chat,
    /// which Escape then leaves (keys reach the game again).</summary>
    static void Start()
    {
        Play.Challenge();
        // Chat opens with Return, takes the typed cheat on the second Return, and Escape closes
        // it, so later key presses work as hotkeys.
        Play.Do("press Return", "type addall", "press Return", "press Escape");
    }

    /// <summary>The placed worker (its body) nearest the ground point.</summary>
    static ClickToSelect Unit(string name, float x, float z)
    {
        // Ordering by flat distance to (x, 0, z) and taking the first picks the nearest copy when
        // several units of one kind are placed; this throws if none has been placed.
        return Play.Built(name).OrderBy(g => (g.transform.position - new Vector3(x, 0, z)).magnitude).First().GetComponent<ClickToSelect>();
    }
    /// <summary>
    /// The invariant culture keeps '.' as the decimal mark, so the command text parses the same
    /// under any system locale.
    /// </summary>
    static string At(string verb, Component c) { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1} {2}", verb, c.transform.position.x, c.transform.position.z); }
    static void Near(Vector3 expected, Vector3 actual) { Assert.True((expected - actual).magnitude < 0.05f, expected + " != " + actual); }
    static bool OnScreen(Component c)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(c.transform.position);
        // z > 0 keeps points behind the camera out; x and y must lie strictly inside the screen
        // rectangle.
        return p.z > 0 && p.x > 0 && p.x < Screen.width && p.y > 0 && p.y < Screen.height;
    }

    /// <summary>
    /// Shorthand for the selection manager's singleton, read fresh on each use.
    /// </summary>
    static NotificationsManager Nm { get { return NotificationsManager.singleton; } }

    [Fact]
    public void U1_Click_shift_click_and_box_select_with_ring_glow_and_sound()
    {
        Start();
        // Two workers 4 apart on one row can both sit inside one box, while the third at (-20, 20)
        // lies well outside it.
        Play.Place("NPC", 10, -10);
        Play.Place("NPC", 14, -10);
        Play.Place("NPC", -20, 20);
        ClickToSelect a = Unit("NPC", 10, -10), b = Unit("NPC", 14, -10), c = Unit("NPC", -20, 20);
        Play.Do("clickat 10 -10", "frames 2");
        Assert.Equal(new[] { a.gameObject }, Nm.selectedGOList);
        Assert.True(a.selected && a.selectionRing.activeSelf && a.healthbar.activeSelf);
        Assert.True(a.GetComponent<shaderGlow>().isGlowing);
        // A single click must select, show the ring and health bar, glow yellow and play the
        // worker's sound all at once.
        Assert.Equal(Color.yellow, a.rend.material.GetColor("_GlowColor"));
        Assert.True(a.GetComponent<NPC_Audio>().audioSource.isPlaying);
        Play.Do("hold LeftShift", "clickat 14 -10", "release LeftShift", "frames 2");
        Assert.True(a.selected && b.selected);
        // A ground click with no unit under it empties the whole selection and turns off ring and
        // glow.
        Play.Do("clickat 0 20", "frames 2");
        Assert.Empty(Nm.selectedGOList);
        Assert.False(a.selected || a.selectionRing.activeSelf || a.GetComponent<shaderGlow>().isGlowing);
        // Dragging from (5, -5) to (20, -15) spans x from 5 to 20 and z from -15 to -5, which
        // encloses both workers at z = -10 but not c.
        Play.Do("mouseat 5 -5", "hold Mouse0", "mouseat 20 -15", "frames 2", "release Mouse0", "frames 2");
        // The selection list's order isn't fixed by the test, so it is sorted by x before
        // comparing with a then b.
        Assert.Equal(new[] { a, b }, Nm.selectedGOList.Select(g => g.GetComponent<ClickToSelect>()).OrderBy(s => s.transform.position.x));
        Assert.True(a.selectionRing.activeSelf && b.selectionRing.activeSelf && !c.selected);
        Play.NoExceptions();
    }

    [Fact]
    public void Selection_rules_ground_click_with_nothing_selectable_and_shift_click_deselects()
    {
        Start();
        // Clicking the ground before any unit exists must not throw.
        Play.Do("clickat 0 20", "frames 2");
        Play.NoExceptions();
        Play.Place("NPC", 10, -10);
        Play.Place("NPC", 14, -10);
        ClickToSelect a = Unit("NPC", 10, -10), b = Unit("NPC", 14, -10);
        // With shift held, a second click on the already selected a removes it, leaving only b.
        Play.Do(At("clickat", a), "hold LeftShift", At("clickat", b), At("clickat", a), "release LeftShift", "frames 2");
        Assert.Equal(new[] { b.gameObject }, Nm.selectedGOList);
        Assert.False(a.selected || a.selectionRing.activeSelf || a.GetComponent<shaderGlow>().isGlowing);
        Assert.True(b.selected && b.GetComponent<shaderGlow>().isGlowing);
        Play.NoExceptions();
    }

    [Fact]
    public void U2_Shift_digit_stores_a_group_digit_and_group_button_select_it_and_bring_the_camera()
    {
        Start();
        Play.Place("NPC", 10, -10);
        Play.Place("NPC", 14, -10);
        ClickToSelect a = Unit("NPC", 10, -10), b = Unit("NPC", 14, -10);
        // Shift with a digit stores the current selection: group 1 holds only a, and after the
        // box, group 2 holds both.
        Play.Do("clickat 10 -10", "hold LeftShift", "press 1", "release LeftShift");
        Play.Do("mouseat 5 -5", "hold Mouse0", "mouseat 20 -15", "frames 2", "release Mouse0", "hold LeftShift", "press 2", "release LeftShift");
        Assert.Equal(new[] { a.gameObject }, Play.Obj("Group 1").GetComponent<UI_Group_Button>().GOList);
        Assert.Equal(2, Play.Obj("Group 2").GetComponent<UI_Group_Button>().GOList.Count);
        Play.Do("clickat 0 20", "frames 2", "press 1");
        Assert.True(a.selected && !b.selected);
        Play.Do("button Group 2");
        Assert.True(a.selected && b.selected);
        // Panning right for 2 seconds takes a off screen, so the next press of 2 has to bring the
        // camera back to the group.
        Play.Do("hold D", "wait 2", "release D");
        Assert.False(OnScreen(a));
        Play.Do("press 2");
        Assert.True(OnScreen(a) && OnScreen(b));
        // Pressing 3, an unassigned digit, must not disturb the selection; shift-4 then stores b
        // alone, and after clearing, 4 selects b and not a.
        Play.Do(At("clickat", b), "press 3", "hold LeftShift", "press 4", "release LeftShift", "clickat 0 20", "frames 2", "press 4");
        Assert.True(b.selected && !a.selected);
        Play.NoExceptions();
    }

    [Fact]
    public void U3_Worker_and_weapon_lists_select_their_unit()
    {
        Start();
        Play.Place("NPC", 10, -10);
        Play.Place("Catapult", -15, 10);
        ClickToSelect worker = Unit("NPC", 10, -10), catapult = Unit("Catapult", -15, 10);
        Assert.Equal("Job : Unemployed", Play.Obj("NPC Button(Clone)/Job").GetComponent<Text>().text);
        // The list entries are built for each placed unit; the weapon shows 0% damage when first
        // placed.
        Assert.Equal(" Damage \n0%", Play.Obj("Weapon Button(Clone)/Damage").GetComponent<Text>().text);
        Play.Do("button NPC Button(Clone)", "frames 2");
        Assert.True(worker.selected && worker.selectionRing.activeSelf && !catapult.selected);
        Play.Do("button Weapon Button(Clone)", "frames 2");
        Assert.True(catapult.selected && !worker.selected);
        // Picking a weapon from its list also makes it the manager's single selected object.
        Assert.Same(catapult.gameObject, Nm.GOSelected);
        Play.NoExceptions();
    }

    [Fact]
    public void U4_Selected_unit_menu_orders_reach_the_selected_worker_or_weapon()
    {
        Start();
        Play.Place("Construction Yard", 20, 0);
        Play.Place("NPC", 10, -10);
        Play.Place("Catapult", -15, 10);
        JobAssign worker = Unit("NPC", 10, -10).GetComponent<JobAssign>();
        // The worker is sent to the yard again on each pass, so both orders are checked starting
        // from the Weapon Builder job.
        foreach (string order in new[] { "Quit Job", "Retreat" })
        {
            Play.Do(At("clickat", worker), "clickat 20 0 right", "wait 0.3");
            Assert.Equal("Weapon Builder", worker.job);
            Play.Do("button " + order, "frames 2");
            Assert.Equal("Unemployed", worker.job);
        }
        CatapultScript catapult = Unit("Catapult", -15, 10).GetComponent<CatapultScript>();
        Weapon_Move move = catapult.GetComponent<Weapon_Move>();
        Play.Do("clickat -15 10", "button Continuous Fire", "wait 0.5");
        Assert.True(catapult.continuousFire);
        // An empty target is added by hand so that Stop has something to clear.
        catapult.targetLocations.Add(new CatapultScript.Targets());
        Play.Do("button Stop");
        Assert.Empty(catapult.targetLocations);
        Play.Do("button Move", "clickat -25 15 right", "wait 5");
        // Five seconds after a right-click move the catapult must be within 1.5 of the point.
        Assert.True((move.transform.position - new Vector3(-25, 0, 15)).magnitude < 1.5f);
        // After the ground click empties the selection, the button must still leave continuousFire
        // set.
        Play.Do("clickat 0 20", "button Continuous Fire");
        Assert.True(catapult.continuousFire);
        Play.NoExceptions();
    }

    [Fact]
    public void U5_Hints_play_in_turn_and_the_tracker_follows_the_tutorial()
    {
        Start();
        UI_Hint_Tracker tracker = UI_Hint_Tracker.singleton;
        Assert.False(Play.Shown("Hint Box"));
        Play.Place("Barracks", -45, 30);
        // A barracks at (-45, 30) is too far from the flag, and the refusal shows its hint.
        Play.Do("click right", "wait 1");
        Assert.True(Play.Shown("Hint Box"));
        Assert.Equal("Not Close Enough to a Flag", Play.Obj("Hint").GetComponent<Text>().text);
        // The refusal hint is gone 8 seconds after it appeared, and 2 seconds later the next hint
        // takes its place.
        Play.Do("wait 7");
        Assert.False(Play.Shown("Hint Box"));
        Play.Do("wait 2");
        Assert.True(Play.Shown("Hint Box"));
        Assert.Equal("Start with a Warehouse and Lumbermill", Play.Obj("Hint").GetComponent<Text>().text);
        Play.Place("Warehouse", 20, 0);
        Play.Do("button Build Menu");
        // Placing the warehouse and opening the build menu set their tracker flags, while the
        // lumber mill flag stays unset.
        Assert.True(tracker.builtWarehouse && tracker.buildMenuOpened && !tracker.builtLumberMill);
        Play.NoExceptions();
    }

    [Fact]
    public void U6_Hotkeys_open_the_menus_tech_tree_and_settings_unless_typing_in_chat()
    {
        Start();
        Animator menus = UI_Options.singleton._animator;
        Play.Do("press F");
        Assert.True(menus.GetBool("OpenBuild"));
        Assert.True(Play.Obj("Menu Open").GetComponent<AudioSource>().isPlaying);
        Play.Do("press G");
        // The menu bools behave as one choice: opening one menu clears the flag of the one before.
        Assert.True(menus.GetBool("OpenWorker") && !menus.GetBool("OpenBuild"));
        Play.Do("press V");
        Assert.True(menus.GetBool("OpenWeapon") && !menus.GetBool("OpenWorker"));
        Play.Do("press T");
        Assert.True(Play.Shown("Tech Tree Panel"));
        Play.Do("press T", "press F10");
        Assert.False(Play.Shown("Tech Tree Panel"));
        Assert.True(Play.Shown("Settings Window"));
        // Return opens chat, so F and T typed there must open neither the build menu nor the tech
        // tree.
        Play.Do("press F10", "press Return", "press F", "press T");
        Assert.False(Play.Shown("Settings Window") || Play.Shown("Tech Tree Panel") || menus.GetBool("OpenBuild"));
        UI_Key_Bindings keys = Play.Obj("Key Bindings").GetComponent<UI_Key_Bindings>();
        // The binding is put back right after the press, before the assertion, so F is bound again
        // even if the assertion fails.
        keys.ChangeKeyCode(KeyCode.F, KeyCode.H);
        Play.Do("press Escape", "press H");
        keys.ChangeKeyCode(KeyCode.H, KeyCode.F);
        Assert.True(menus.GetBool("OpenBuild"));
        Play.NoExceptions();
    }

    [Fact]
    public void U7_RTS_camera_moves_by_keys_screen_edge_and_wheel_turns_and_follows_its_settings()
    {
        Start();
        Play.Place("Construction Yard", 0, -10);
        Transform rig = GameObject.Find("PlayerCamera").transform, cam = Camera.main.transform;
        Vector3 p = rig.position;
        Play.Do("hold W", "wait 0.5", "release W");
        // Holding W for 0.5 seconds must move the rig more than 20 forward without any change in
        // height.
        Assert.True(rig.position.z > p.z + 20 && rig.position.y == p.y);
        Play.Do("hold E", "wait 0.2", "release E", "hold D", "wait 0.2", "release D");
        Assert.True(rig.position.y > p.y + 5 && rig.position.x > p.x + 5);
        p = rig.position;
        // Resting the mouse 2 pixels from the left edge for 0.3 seconds pans the rig more than 10
        // to the left.
        Play.Do("mouse 2 540", "wait 0.3", "mouse 960 540");
        Assert.True(rig.position.x < p.x - 10);
        // A middle-drag of 100 pixels to the right turns rig and camera by 20 degrees, that is 0.2
        // degrees a pixel.
        Play.Do("hold Mouse2", "mouse 1060 540", "release Mouse2");
        Assert.Equal(20f, rig.eulerAngles.y, 1);
        Assert.Equal(20f, cam.eulerAngles.y, 1);
        Play.Do("press F10", "slider Camera Angle 60", "slider Min Speed 20", "toggle Mouse Wheel Zoom on", "press F10");
        Assert.Equal(60f, cam.eulerAngles.x, 1);
        Assert.Equal(20f, rig.GetComponent<RTS_Camera_1>().minPanSpeed);
        p = rig.position;
        Play.Do("scroll 2");
        // With wheel zoom on, two notches lower the rig by 4, that is 2 for each notch.
        Assert.Equal(p.y - 4, rig.position.y, 2);
        Play.Do("doubleclick MiniMap 1790 124", "hold Q", "wait 1", "release Q");
        Assert.InRange(rig.position.y, 23f, 25f);   // its least height over the ground, under it the yard's roof
        Play.NoExceptions();
    }

    [Fact]
    public void U7_PvP_camera_moves_turns_zooms_and_looks_and_flies_through_the_camera_mode_zone()
    {
        // The Launchers map uses the PvP camera rig instead of the RTS one.
        Play.Boot();
        Play.Do("load Launchers", "frames 2");
        Transform rig = GameObject.Find("PlayerCamera").transform, cam = Camera.main.transform;
        Play.Do("hold W", "wait 2", "release W");
        // The assertion keeps 0 decimals, so after 2 seconds of W only a z that rounds to 10
        // passes; the camera then stands inside a CameraModeToggle collider.
        Assert.Equal(10f, rig.position.z, 0);
        Assert.Contains(Physics.OverlapSphere(cam.position, 0.1f), c => c.GetComponent<CameraModeToggle>() != null);
        Play.Do("hold E", "wait 1", "release E");
        Assert.InRange(rig.eulerAngles.y, 45f, 47f);
        Vector3 local = cam.localPosition;
        Play.Do("scroll -1", "wait 2");
        // One notch back moves the camera 2 up and 2 back in the rig's space once it settles.
        Near(local + new Vector3(0, 2, -2), cam.localPosition);
        float pitch = cam.eulerAngles.x;
        // Dragging with the right button from y 500 up to 460 must raise the downward pitch by
        // more than a degree.
        Play.Do("hold Mouse1", "mouse 960 500", "mouse 960 460", "release Mouse1");
        Assert.True(cam.eulerAngles.x > pitch + 1);
        Play.NoExceptions();
    }

    [Fact]
    public void U8_Minimap_double_click_moves_the_camera_and_billboards_follow_it()
    {
        Start();
        Play.Place("NPC", 10, -10);
        ClickToSelect worker = Unit("NPC", 10, -10);
        Transform rig = GameObject.Find("PlayerCamera").transform, cam = Camera.main.transform;
        Play.Do("mouseat 12 7");
        // The ground cursor follows the mouse at a height of 0.1, and its arrow points flat toward
        // the camera.
        Near(new Vector3(12, 0.1f, 7), Play.Obj("Mouse Cursor").transform.position);
        Transform arrow = Play.Obj("Cursor Arrow").transform;
        Assert.True(Vector3.Angle(arrow.forward, new Vector3(cam.position.x - 12, 0, cam.position.z - 7)) < 1);
        Play.Do(At("clickat", worker), "frames 2");
        Transform bar = worker.healthbar.transform;
        // The selected worker's health bar turns to face the camera.
        Assert.True(Vector3.Angle(bar.forward, cam.position - bar.position) < 1);
        Image fill = bar.GetComponent<UI_HealthBar_Text>().healthSlider;
        Assert.Equal(Color.green, fill.color);
        worker.GetComponent<NPCStats>().health = 20;
        Play.Do("frames 1");
        // Setting health to 20 must show a fill of 0.2 after one frame and turn the bar from green
        // to red.
        Assert.Equal(0.2f, fill.fillAmount, 3);
        Assert.Equal(Color.red, fill.color);
        Play.Do("hold Mouse2", "mouse 1060 540", "release Mouse2", "mouse 960 540");
        // The minimap's camera icon copies the rig's rotation after a turn.
        Assert.True(Quaternion.Angle(rig.rotation, Play.Obj("Camera Icon").transform.rotation) < 0.1f);
        Play.Do("doubleclick MiniMap 1850 190");
        // A double-click on the minimap at screen point (1850, 190) moves the rig to (100, 40,
        // 100).
        Near(new Vector3(100, 40, 100), rig.position);
        // the minimap camera draws into the image: the ground point it went to shows where the player clicked
        Near(new Vector3(1850, 190, 300), Play.Obj("MiniMap Camera").GetComponent<Camera>().WorldToScreenPoint(new Vector3(100, 0, 100)));
        Play.NoExceptions();
    }

    [Fact]
    public void U9_Build_menu_shows_flag_ranges_and_mine_outlines()
    {
        Start();
        // Single throws unless exactly one Flag_Area projector exists on the map.
        GameObject range = Object.FindObjectsOfType<Projector>().Single(p => p.name == "Flag_Area").gameObject;
        GameObject outline = Play.Obj("Mine Outline");
        Assert.False(outline.activeSelf);
        Play.Do("button Build Menu", "frames 2");
        Assert.True(range.activeInHierarchy && outline.activeSelf);
        // F closes the build menu that the button opened, and both overlays go with it; a second F
        // brings them back.
        Play.Do("press F", "frames 2");
        Assert.False(range.activeInHierarchy || outline.activeSelf);
        Play.Do("press F", "frames 2");
        Assert.True(range.activeInHierarchy && outline.activeSelf);
        Play.NoExceptions();
    }

    [Fact]
    public void U10_Launcher_prototype_click_picks_the_active_launcher_and_the_ground_clears_it()
    {
        Play.Boot();
        // On the Launchers map, a click on the launcher at (-10, 0) makes it active and shows its
        // Selected child.
        Play.Do("load Launchers", "frames 2", "clickat -10 0");
        LauncherControl control = Object.FindObjectOfType<LauncherControl>();
        Assert.Equal("Launcher", control.activeLauncher.name);
        Assert.True(Play.Shown("Launcher/Selected"));
        Play.Do("clickat 10 0");
        Assert.Equal("Launcher2", control.activeLauncher.name);
        Assert.True(Play.Shown("Launcher2/Selected") && !Play.Shown("Launcher/Selected"));
        // A drag that starts on Launcher2 and ends on the ground must keep it active; only a plain
        // ground click clears it.
        Play.Do("mouseat 10 0", "hold Mouse0", "mouseat 0 -20", "release Mouse0");
        Assert.Equal("Launcher2", control.activeLauncher.name);
        Play.Do("clickat 0 -20");
        Assert.Null(control.activeLauncher);
        Assert.False(Play.Shown("Launcher2/Selected"));
        // The ground click must reach the terrain, which logs "Hit Terrain".
        Assert.True(Play.Logged("Hit Terrain"));
    }
}
