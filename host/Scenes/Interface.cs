// Selection, camera and in-game UI: on the game map the rig's group mover (PVPCameraMotion),
// the control group buttons, the selected-unit menu, the tutorial tracker, the hotkeys, the minimap and its camera
// marker, the mouse cursor, the units' health bars; and scene 10, the launcher prototype seen through the PvP camera.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    public const int Launchers = 10;

    static partial void AddInterface()
    {
        GameObject rig = Map.cameraScript.gameObject, cam = Map.cameraScript.cameraGO;
        // RTS_Camera_1 drives the view: PVPCameraMotion stays off, UI_Group_Button moves the rig to a group with it
        PvpCamera(rig, cam, Map.notifications.ChatInput, Object.FindObjectOfType<UI_CameraSpeed>()).enabled = false;

        Sprite npc = Icon("NPC"), catapult = Icon("Catapult"), ballista = Icon("Ballista");
        // This walks the ten buttons BuildManagers made. A child without a UI_Group_Button throws
        // here.
        foreach (Transform b in Map.canvas.Find("Groups"))
        {
            UI_Group_Button group = b.GetComponent<UI_Group_Button>();
            group.NPCSprite = npc;
            group.CataSprite = catapult;
            group.BallistSprite = ballista;
            b.gameObject.AddComponent<Image>();
            b.gameObject.AddComponent<Button>().onClick.AddPersistentListener(group, "GroupButtonClick");
        }

        UI_Selected_Menu menu = Ui.Node("Selected Menu", Map.canvas).AddComponent<UI_Selected_Menu>();
        foreach (string order in new[] { "Quit Job", "Retreat", "Continuous Fire", "Move", "Stop" })
            Ui.Button(order, menu.transform, menu, order.Replace(" ", ""));

        new GameObject("Hint Tracker").AddComponent<UI_Hint_Tracker>();

        UI_HotKey_Manager keys = new GameObject("Hot Keys").AddComponent<UI_HotKey_Manager>();
        keys.buildMenu = Map.buildMenu.gameObject;
        // NPCList and WeaponsList must already be set on the placement manager, or these lines
        // throw.
        keys.workerMenu = Map.placement.NPCList.gameObject;
        keys.weaponMenu = Map.placement.WeaponsList.gameObject;
        // "Chat" is the node BuildChat made.
        keys.ChatWindow = Map.canvas.Find("Chat").gameObject;
        keys.optionsScript = UI_Options.singleton;

        // the minimap: a camera looking down on the whole ground, its image (double-click moves the rig there),
        // and the camera marker turned the way the player's camera looks
        GameObject mapCam = new GameObject("MiniMap Camera");
        // The camera looks straight down from 300 up. An orthographic size of 200 shows 400 units
        // top to bottom, matching the 400 passed for the ground. The viewport is square, so the
        // view is 400 by 400.
        mapCam.transform.position = new Vector3(0, 300, 0);
        mapCam.transform.rotation = Quaternion.Euler(90, 0, 0);
        Camera view = mapCam.AddComponent<Camera>();
        view.orthographic = true;
        view.orthographicSize = 200;
        // These are viewport fractions of a 1920×1080 layout: a 240-pixel square, 10 pixels from
        // the bottom and from the right edge (1670 + 240 = 1910).
        view.rect = new Rect(1670f / 1920f, 10f / 1080f, 240f / 1920f, 240f / 1080f);
        // It is drawn over cameras of lower depth.
        view.depth = 1;
        Image map = Ui.Image("MiniMap", Map.canvas);
        // This is the centre of that square: 1670 + 120 and 10 + 120.
        map.transform.position = new Vector3(1790, 130, 0);
        map.GetComponent<RectTransform>().sizeDelta = new Vector2(240, 240);
        UI_MiniMap_Camera mover = map.gameObject.AddComponent<UI_MiniMap_Camera>();
        mover.terrainLayer = 1 << GroundLayer;
        mover.camToMove = rig;
        // This is the rig's starting height.
        mover.height = 40;
        cam.transform.Find("Camera Icon").gameObject.AddComponent<UI_MiniMap>().playerCamera = rig;

        GameObject cursor = Prop("Mouse Cursor", null, true);
        cursor.AddComponent<GOFollowMouse>().yOffset = 0.1f;
        Prop("Cursor Arrow", cursor.transform, true).AddComponent<FaceCamera>();
    }

    static PVPCameraMotion PvpCamera(GameObject rig, GameObject cam, InputField chat, UI_CameraSpeed speeds)
    {
        PVPCameraMotion motion = rig.AddComponent<PVPCameraMotion>();
        motion.pvpCamera = cam.GetComponent<Camera>();
        motion.initialCameraPostion = rig;
        motion.ChatInput = chat;
        motion.cameraPrefsScripts = speeds;
        return motion;
    }

    /// <summary>A unit's health bar, shown while it is selected (ClickToSelect): it turns to the camera and fills by health.</summary>
    public static GameObject HealthBar(Transform unit, NPCStats stats)
    {
        // The bar starts hidden, three units above the unit's pivot.
        GameObject bar = Ui.Node("Health Bar", unit, false);
        bar.transform.localPosition = new Vector3(0, 3, 0);
        bar.AddComponent<Canvas>().renderMode = RenderMode.WorldSpace;
        bar.AddComponent<UI_Health_LookAt>();
        UI_HealthBar_Text health = bar.AddComponent<UI_HealthBar_Text>();
        health.healthSlider = Ui.Image("Health Fill", bar.transform);
        health.goodColor = Color.green;
        health.badColor = Color.red;
        health.npcStats = stats;
        return bar;
    }

    /// <summary>Scene 10, the launcher prototype: a click on a launcher makes it the active one (MouseSelection, Selectable,
    /// LauncherControl), a click on the ground clears it; the PvP camera (PVPCameraMotion) looks on, and flies through a
    /// CameraModeToggle zone.</summary>
    static void BuildLaunchers()
    {
        Ground("Terrain", 200);
        LauncherControl control = new GameObject("Launcher Control").AddComponent<LauncherControl>();
        control.gameObject.AddComponent<MouseSelection>().launcherControl = control;
        foreach (string name in new[] { "Launcher", "Launcher2" })
        {
            // One launcher sits at x −10 and the other at x 10.
            GameObject launcher = Body(name, null, new Vector3(name == "Launcher" ? -10 : 10, 1, 0), new Vector3(2, 2, 3));
            launcher.tag = "Catapult";
            launcher.AddComponent<Selectable>().launcherControl = control;
            Prop("Selected", launcher.transform);
        }

        GameObject rig = new GameObject("PlayerCamera");
        rig.transform.position = new Vector3(0, 0, -10);
        GameObject cam = MainCamera(rig.transform);
        // In the world the camera sits at (0, 15, −25) and looks 45 degrees down at the rig.
        cam.transform.localPosition = new Vector3(0, 15, -15);
        cam.transform.LookAt(rig.transform);
        // Ignore Raycast keeps the camera's collider out of selection clicks. The collider and the
        // kinematic Rigidbody let it set off the zone's trigger.
        cam.layer = IgnoreRaycast;
        cam.AddComponent<SphereCollider>();
        cam.AddComponent<Rigidbody>().isKinematic = true;
        GameObject zone = Point("Camera Mode Zone", null, new Vector3(0, 15, 0));
        zone.layer = IgnoreRaycast;
        BoxCollider trigger = zone.AddComponent<BoxCollider>();
        trigger.isTrigger = true;
        // The zone spans x −20 to 20, y 10 to 20 and z −10 to 10, so the camera starts outside it.
        trigger.size = new Vector3(40, 10, 20);
        zone.AddComponent<CameraModeToggle>().cam = cam;

        Transform ui = Ui.Node("Canvas", null).transform;
        UI_CameraSpeed speeds = new GameObject("Camera Speed").AddComponent<UI_CameraSpeed>();
        speeds.useMSW = Ui.Toggle("Mouse Wheel Zoom", ui, false);
        // The slider arguments are minimum, maximum and starting value.
        speeds.minSpeed = Ui.Slider("Min Speed", ui, 10, 100, 50);
        speeds.maxSpeed = Ui.Slider("Max Speed", ui, 100, 500, 250);
        speeds.acceleration = Ui.Slider("Acceleration", ui, 1, 20, 5);
        speeds.freeCamRot = Ui.Toggle("Free Rotation", ui, false);
        speeds.camRotAngle = Ui.Slider("Camera Angle", ui, 45, 90, 45);
        // This chat input exists only to fill PVPCameraMotion's field.
        PVPCameraMotion motion = PvpCamera(rig, cam, Ui.Node("Chat Input", ui).AddComponent<InputField>(), speeds);
        motion.moveSpeed = 10;
        motion.horzRotSpeed = 45;
        motion.vertRotSpeed = 20;
    }
}
