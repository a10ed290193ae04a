// The game map: what every match needs (camera, ground, managers, HUD), as scene 4 (the single-player challenge map).
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public static partial class Scenes
{
    /// <summary>
    /// Scene number of this map; BuildGameMap passes it to BuildMapInfo together with the title
    /// "Challenge Map".
    /// </summary>
    public const int ChallengeMap = 4;
    /// <summary>
    /// Layer index that BuildGameMap names "Terrain" and puts the ground on. The camera and
    /// AssetPlacement take it as the bit mask 1 &lt;&lt; 8 = 256, so their raycasts consider only
    /// objects on this layer.
    /// </summary>
    public const int GroundLayer = 8;

    /// <summary>The objects of the map being built, for the builders of each part.</summary>
    public static class Map
    {
        /// <summary>
        /// These fields are filled step by step while BuildGameMap runs: canvas right after the
        /// camera, hud in BuildStats, and buildMenu and placement in BuildManagers. A builder that
        /// reads a field before its step finds null, so the call order in BuildGameMap matters.
        /// </summary>
        public static Transform canvas, hud, buildMenu;
        public static GameObject ground, flagPrefab;
        public static NotificationsManager notifications;
        public static AssetPlacement placement;
        public static NPC_Color_Selection colors;
        public static RTS_Camera_1 cameraScript;
        public static SP_Start spStart;
    }

    /// <summary>
    /// These are partial methods without a body here. If no part of Scenes implements one, C# drops
    /// its call, so BuildGameMap still builds the rest of the map.
    /// </summary>
    static partial void AddBuildings();
    static partial void AddWorkers();
    static partial void AddCombat();
    static partial void AddWalls();
    static partial void AddInterface();

    /// <summary>
    /// The shared map is built first, because the code below reads Map.flagPrefab and the Challenge
    /// UI that BuildGameMap creates.
    /// </summary>
    static void BuildChallengeMap()
    {
        BuildGameMap();
        GameObject sp = new GameObject("Single Player Start");
        // The object stays inactive until its fields are set, so SP_Start's Awake and OnEnable run
        // only at the SetActive(true) below, with spawn point, flag and toggle list in place.
        sp.SetActive(false);
        SP_Start start = Map.spStart = sp.AddComponent<SP_Start>();
        start.spawnPoint = new GameObject("Spawn Point");
        start.flagPreFab = Map.flagPrefab;
        // Both nodes are direct children of the canvas made in BuildHud. Transform.Find returns
        // null for a missing name, and .gameObject would then throw. Each node is hidden now and
        // listed in toggleOn.
        foreach (string name in new[] { "Challenge", "Challenge Counter" })
        {
            GameObject ui = Map.canvas.Find(name).gameObject;
            ui.SetActive(false);
            start.toggleOn.Add(ui);
        }
        sp.SetActive(true);
    }

    static void BuildGameMap()
    {
        LayerMask.SetLayerName(GroundLayer, "Terrain");
        // The ground is tagged and put on GroundLayer so that raycasts masked with 1 <<
        // GroundLayer find it.
        Map.ground = Ground("Merged Landscape", 400);
        Map.ground.tag = "Terrain";
        Map.ground.layer = GroundLayer;

        // the rig RTS_Camera_1 moves and turns, with the camera it tilts as a child
        GameObject rig = new GameObject("PlayerCamera");
        // The rig starts 40 up and 40 back. LookAt works in world space, so it aims the camera
        // child at the world origin whatever its local offset.
        rig.transform.position = new Vector3(0, 40, -40);
        GameObject cam = MainCamera(rig.transform);
        cam.transform.LookAt(Vector3.zero);
        Map.cameraScript = rig.AddComponent<RTS_Camera_1>();
        Map.cameraScript.cameraGO = cam;
        // This is the same 256 mask that the placement manager gets in BuildManagers.
        Map.cameraScript.terrainLayer = 1 << GroundLayer;
        Map.cameraScript.avoidRange = 20;

        // The canvas must exist before every builder below, because each one parents its UI to
        // Map.canvas.
        Map.canvas = Ui.Node("Canvas", null).transform;
        Ui.Node("EventSystem", null).AddComponent<EventSystem>();
        Map.flagPrefab = FlagPrefab();
        // It takes the camera script, so it must follow the rig setup above.
        BuildSettingsWindow(Map.canvas, Map.cameraScript);
        BuildMenuBar(Map.canvas);
        BuildMapInfo(Map.canvas, "Challenge Map", 1, ChallengeMap);
        BuildCameraIcon(cam.transform);
        // The order from here on matters: BuildStats makes Map.hud, BuildHud makes the "Challenge"
        // node that BuildChallengeMap finds, and BuildManagers makes the placement manager, build
        // menu, groups and chat that the Add steps read. AddInterface, for one, looks up "Groups"
        // and "Chat" under the canvas.
        BuildStats();
        BuildHud();
        BuildManagers();
        AddBuildings();
        AddWorkers();
        AddCombat();
        AddWalls();
        AddInterface();
    }

    static void BuildStats()
    {
        GameObject stats = new GameObject("Stats");
        Enconomy_Manager store = stats.AddComponent<Enconomy_Manager>();
        // The HUD node is created here, not in BuildHud; the four resource texts go under it.
        Map.hud = Ui.Node("HUD", Map.canvas).transform;
        store.buildPtsUI = Ui.Text("Build Points", Map.hud);
        store.lumberPts = Ui.Text("Lumber", Map.hud);
        store.stonePts = Ui.Text("Stone", Map.hud);
        store.mineralPts = Ui.Text("Minerals", Map.hud);
        // Price writes into the price entries that Build_Costs holds, taking arguments in the
        // order lumber, stone, minerals, build points, cap. For bombDepot that gives 30 lumber, 30
        // stone, 20 minerals, 0 build points, and every cap 100.
        Build_Costs costs = stats.AddComponent<Build_Costs>();
        Price(costs.npc, 10, 0, 0, 0, 40);
        Price(costs.flag, 20, 10, 0, 0, 100);
        Price(costs.warehouse, 30, 20, 0, 0, 100);
        Price(costs.workShop, 30, 10, 0, 0, 100);
        Price(costs.mine, 20, 20, 0, 0, 100);
        Price(costs.quarry, 20, 0, 0, 0, 100);
        Price(costs.ammoDepot, 30, 30, 0, 0, 100);
        Price(costs.bombDepot, 30, 30, 20, 0, 100);
        Price(costs.fletcher, 40, 10, 0, 10, 100);
        Price(costs.barracks, 40, 40, 0, 10, 100);
        Price(costs.constructionYard, 50, 50, 10, 20, 100);
        Price(costs.campfire, 10, 5, 0, 0, 50);
        Price(costs.fireTrap, 10, 10, 10, 0, 50);
        Price(costs.plagueTrap, 10, 10, 10, 0, 50);
        Price(costs.catapult, 40, 20, 10, 20, 100);
        Price(costs.ballista, 40, 10, 20, 20, 100);
        // Small goods get small caps: ammo costs 2 lumber and 2 stone with every cap 2, and brick
        // costs only 1 stone with every cap 1.
        Price(costs.ammo, 2, 2, 0, 0, 2);
        Price(costs.bomb, 0, 0, 5, 0, 5);
        Price(costs.brick, 0, 1, 0, 0, 1);
        stats.AddComponent<Stats_Manager>();
        // The cheats and the three Steam components sit on their own root objects.
        new GameObject("Cheats").AddComponent<CheatManager>();
        GameObject steam = new GameObject("Steam");
        steam.AddComponent<SteamStatsAndAchievements>();
        steam.AddComponent<Steam_UserInfo>();
        steam.AddComponent<Steam_LeaderBoards>();
    }

    /// <summary>A price as the designer set it: lumber, stone, minerals, build points, and the most each may grow to.</summary>
    static void Price(prices p, int lumber, int stone, int minerals, int bp, int max)
    {
        p.lumber = lumber;
        p.stone = stone;
        p.minerals = minerals;
        p.bp = bp;
        // Each cap is at least the starting price. Mathf.Max(10, 40) gives the npc a lumber cap of
        // 40, while a price of 50 with a cap of 40 would make the cap 50.
        p.lumberMax = Mathf.Max(lumber, max);
        p.stoneMax = Mathf.Max(stone, max);
        p.mineralsMax = Mathf.Max(minerals, max);
        p.bpMax = Mathf.Max(bp, max);
    }

    static void BuildHud()
    {
        Transform c = Map.canvas;
        // BuildChallengeMap finds this node by name directly under the canvas and hides it, so its
        // name and parent must stay as they are.
        UI_Challenge challenge = Ui.Node("Challenge", c).AddComponent<UI_Challenge>();
        challenge.timer = Ui.Text("Challenge Timer", challenge.transform, "0:00");
        challenge.toolTip = Ui.Text("Challenge Tip", challenge.transform);
        challenge.normalSilder = Ui.Slider("Normal Time", challenge.transform, 0, 1, 1);
        challenge.silverSlider = Ui.Slider("Silver Time", challenge.transform, 0, 1, 1);
        challenge.goldSlider = Ui.Slider("Gold Time", challenge.transform, 0, 1, 1);
        // This text is not kept in a field; BuildChallengeMap finds it under the canvas by this
        // exact name.
        Ui.Text("Challenge Counter", c);
        Ui.Text("Steam Update Text", Ui.Node("Steam Updates", c).AddComponent<SteamStatsUpdateUI>().transform);

        GameObject panel = Ui.Node("Single Player Win Lose", c);
        UI_SP_Win_Lose winLose = panel.AddComponent<UI_SP_Win_Lose>();
        Ui.Text("Completed", panel.transform, "Challenge Complete!");
        winLose.completedTime = Ui.Text("Completed Time", panel.transform);
        winLose.bestTime = Ui.Text("Best Time", panel.transform);
        winLose.normalTrophy = Ui.Image("Trophy", panel.transform).gameObject;
        winLose.silverTrophy = Ui.Image("Silver Trophy", panel.transform).gameObject;
        winLose.goldTrophy = Ui.Image("Gold Trophy", panel.transform).gameObject;
        // All three trophies start hidden.
        winLose.normalTrophy.SetActive(false);
        winLose.silverTrophy.SetActive(false);
        winLose.goldTrophy.SetActive(false);
        // The buttons bind to UI_SP_Win_Lose methods by name, so KeepPlaying and BackToMenu must
        // keep these names.
        Ui.Button("Keep Playing", panel.transform, winLose, "KeepPlaying");
        Ui.Button("Back To Menu", panel.transform, winLose, "BackToMenu");

        GameObject hints = Ui.Node("Hints", c);
        UI_Hint_Fade fade = hints.AddComponent<UI_Hint_Fade>();
        fade.hintBox = Ui.Node("Hint Box", hints.transform);
        // The object is switched off so that UI_HintPopUp, added next, does not run Awake or
        // OnEnable until its hintText is assigned.
        hints.SetActive(false);
        UI_HintPopUp popUp = hints.AddComponent<UI_HintPopUp>();
        popUp.hintText = Ui.Text("Hint", fade.hintBox.transform);
        hints.SetActive(true);

    }

    static void BuildManagers()
    {
        // Both manager objects stay inactive until the end of this method, so NotificationsManager
        // and AssetPlacement start with every field wired. The events object is switched on first.
        GameObject events = new GameObject("Event Handler");
        events.SetActive(false);
        NotificationsManager nm = Map.notifications = events.AddComponent<NotificationsManager>();
        nm.layersToMiss = Physics.DefaultRaycastLayers;   // what a click may hit: all but Ignore Raycast
        nm.selectionBox = Ui.Node("Selection Box", Map.canvas, false).GetComponent<RectTransform>();
        nm.BldgInfo = Ui.Node("Building Info", Map.canvas);
        UI_Bldg_Hooks hooks = nm.BldgInfo.AddComponent<UI_Bldg_Hooks>();
        hooks.selectedBuildingMenu = Ui.Node("Selected Building Menu", nm.BldgInfo.transform, false);
        Transform groups = Ui.Node("Groups", Map.canvas).transform;
        // There are ten groups, numbered 0 to 9, each linked back to nm. NotificationsManager
        // holds them as ten separate fields, filled from this array below. AddInterface later adds
        // an Image and a Button to every child of Groups.
        GameObject[] buttons = new GameObject[10];
        for (int i = 0; i < 10; i++)
        {
            UI_Group_Button group = Ui.Node("Group " + i, groups).AddComponent<UI_Group_Button>();
            group.nM = nm;
            group.childImage = Ui.Image("Icon", group.transform);
            buttons[i] = group.gameObject;
        }
        nm.button0 = buttons[0]; nm.button1 = buttons[1]; nm.button2 = buttons[2]; nm.button3 = buttons[3]; nm.button4 = buttons[4];
        nm.button5 = buttons[5]; nm.button6 = buttons[6]; nm.button7 = buttons[7]; nm.button8 = buttons[8]; nm.button9 = buttons[9];
        // BuildChat writes the chat input into nm and into Map.cameraScript, so the camera script
        // must already exist.
        BuildChat(nm);

        GameObject placementManager = new GameObject("Placement Manager");
        placementManager.SetActive(false);
        // A single AssetPlacement is known both as Map.placement and as nm.apScript.
        Map.placement = nm.apScript = placementManager.AddComponent<AssetPlacement>();
        // Placement raycasts hit only GroundLayer (mask 256).
        Map.placement.layerMask = 1 << GroundLayer;
        Map.colors = placementManager.AddComponent<NPC_Color_Selection>();
        Map.colors.genericFlag = Map.flagPrefab;
        Map.colors.teamIDScript = new GameObject("Teams").AddComponent<TeamID>();
        Map.buildMenu = Ui.Node("Build Menu", Map.canvas).transform;
        // BuildButton parents to Map.buildMenu and binds to Map.placement, so both must be set
        // above. The ghost it returns becomes placement.flag.
        Map.placement.flag = BuildButton("Flag", Map.flagPrefab);
        events.SetActive(true);
        placementManager.SetActive(true);
    }

    /// <summary>A build menu button for an asset (its UI_CostChecker names its price) and the ghost AssetPlacement moves.</summary>
    public static GameObject BuildButton(string priceName, GameObject prefab)
    {
        // the ghost: the prefab's look, and a footprint trigger (an Ignore Raycast child) that turns it red on overlaps
        GameObject ghost = Object.Instantiate(prefab);
        ghost.name = prefab.name;
        // This strips every component except Transforms and Renderers, including the prefab's own
        // colliders and scripts. DestroyImmediate removes them at once rather than at frame end,
        // so the lookups and additions below see the stripped object.
        foreach (Component c in ghost.GetComponentsInChildren<Component>(true))
            if (!(c is Transform) && !(c is Renderer)) Object.DestroyImmediate(c);
        // it keeps only the tags AssetPlacement reads, so no script takes it for a placed building
        foreach (Transform t in ghost.GetComponentsInChildren<Transform>(true))
            if (t != ghost.transform || (t.tag != "NPC" && t.tag != "Flag" && t.tag != "Mine")) t.tag = "Untagged";
        // A kinematic Rigidbody lets the ghost's trigger report overlaps while physics never moves
        // it.
        ghost.AddComponent<Rigidbody>().isKinematic = true;
        GameObject child = new GameObject("Footprint");
        child.layer = IgnoreRaycast;
        child.transform.SetParent(ghost.transform, false);
        // The footprint size is read from the prefab, because the ghost's own BoxCollider was
        // destroyed above. Without one, the fallback is a 1×2×1 box centred at (0, 1, 0), reaching
        // from the pivot up to a height of 2.
        BoxCollider footprint = prefab.GetComponent<BoxCollider>(), trigger = child.AddComponent<BoxCollider>();
        trigger.center = footprint != null ? footprint.center : Vector3.up;
        trigger.size = footprint != null ? footprint.size : new Vector3(1f, 2f, 1f);
        Collider_Toggle toggle = ghost.AddComponent<Collider_Toggle>();
        toggle.isLocal = true;
        toggle.exceptCollider = trigger;
        PlacementFeedback feedback = ghost.AddComponent<PlacementFeedback>();
        // The mask is 1 << IgnoreRaycast, which is the footprint child's own layer.
        feedback.ignoreLayer = 1 << IgnoreRaycast;
        feedback.orgMR = ghost.GetComponent<MeshRenderer>() ?? ghost.AddComponent<MeshRenderer>();
        feedback.redMR = new GameObject("Red").AddComponent<MeshRenderer>();
        feedback.redMR.transform.SetParent(ghost.transform, false);
        // The red renderer is a child at the ghost's origin and starts disabled.
        feedback.redMR.enabled = false;
        // The ghost stays inactive until PlaceAsset receives it from the button below.
        ghost.SetActive(false);

        Button button = Ui.Button(priceName, Map.buildMenu, Map.placement, "PlaceAsset", ghost);
        UI_CostChecker cost = button.gameObject.AddComponent<UI_CostChecker>();
        cost.costText = Ui.Text(priceName + " Cost", button.transform);
        // Each click makes two more calls after PlaceAsset, in the order they are added: the
        // placement manager stores this button's UI_CostChecker, then the checker's Clicked runs.
        button.onClick.AddPersistentListener(Map.placement, "StoreLastCost", cost);
        button.onClick.AddPersistentListener(cost, "Clicked");
        // The method returns the ghost, not the button.
        return ghost;
    }

    static void BuildChat(NotificationsManager nm)
    {
        GameObject chat = Ui.Node("Chat", Map.canvas);
        // The chat stays inactive while its components are wired and is activated at the end.
        chat.SetActive(false);
        // This is a fixed PhotonView ID of 1, so no other scene view here may use 1.
        chat.AddComponent<PhotonView>().viewID = 1;
        UI_EVROVIO_Chat script = chat.AddComponent<UI_EVROVIO_Chat>();
        chat.AddComponent<Animator>().AddState("Closed", 1f).Looping();
        chat.GetComponent<Animator>().AddState("Open", 1f).While("Open").Looping();
        // One InputField is shared as the chat script's input, NotificationsManager.ChatInput and
        // the camera's chatInput. AddInterface also hands nm.ChatInput to PVPCameraMotion.
        script.inputField = nm.ChatInput = Map.cameraScript.chatInput = Ui.Node("Chat Input", chat.transform).AddComponent<InputField>();
        // With MultiLineNewline, Enter adds a new line instead of ending the edit.
        script.inputField.lineType = InputField.LineType.MultiLineNewline;
        script.messageContainer = Ui.Node("Messages", chat.transform);
        script.scrollRect = chat.AddComponent<ScrollRect>();
        script.messagePrefab = Engine.Prefab("Chat Message", go => go.AddComponent<Text>());
        chat.SetActive(true);
    }
}
