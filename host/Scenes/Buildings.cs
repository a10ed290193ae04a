// Building: the building and siege weapon prefabs AssetPlacement spawns with their ghosts and build menu
// buttons, the mine build points, the building panel, the tech tree, and the managers and lists placed units join.
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The order matters. The worker prefabs are stored in colors before ap.worker reads Team1_NPC,
    /// and the two weapon prefabs are built before both the Construction Yard and their own build
    /// buttons use them.
    /// </summary>
    static partial void AddBuildings()
    {
        // One patrol marker is shared by all four team worker prefabs.
        GameObject marker = PatrolMarker();
        NPC_Color_Selection colors = Map.colors;
        colors.Team1_NPC = WorkerPrefab(0, marker);
        colors.Team2_NPC = WorkerPrefab(1, marker);
        colors.Team3_NPC = WorkerPrefab(2, marker);
        colors.Team4_NPC = WorkerPrefab(3, marker);
        colors.Team1_Icon = TeamMaterial(0, "Icon");
        colors.Team2_Icon = TeamMaterial(1, "Icon");
        colors.Team3_Icon = TeamMaterial(2, "Icon");
        colors.Team4_Icon = TeamMaterial(3, "Icon");
        // Each weapon prefab is made once, so the Construction Yard's catPrefab and balPrefab and
        // the build buttons all refer to the same object.
        GameObject catapult = WeaponPrefab("Catapult"), ballista = WeaponPrefab("Ballista");

        AssetPlacement ap = Map.placement;
        // The worker build button uses team 1's worker prefab.
        ap.worker = BuildButton("NPC", colors.Team1_NPC);
        ap.warehouse = BuildButton("Warehouse", Warehouse());
        ap.lumberMill = BuildButton("WorkShop", LumberMill());
        ap.mine = BuildButton("Mine", Mine());
        ap.ammoDepot = BuildButton("AmmoDepot", AmmoDepot());
        ap.bombDepot = BuildButton("BombDepot", BombDepot());
        ap.fletcher = BuildButton("Fletcher", Fletcher());
        // The barracks takes no workers, but its recruit text enables recruiting; the setup
        // callback then gives tooltips 1 and 4 the same text.
        ap.barracks = BuildButton("Barracks", Building("Barracks", "Untagged", new Vector3(6f, 4f, 6f), buildingType.barracks, 0,
            "Recruit Swordsman", (b, s) => s.toolTip1 = s.toolTip4 = "Recruit Swordsman"));
        ap.constructionYard = BuildButton("Construction Yard", ConstructionYard(catapult, ballista));
        ap.campFire = BuildButton("CampFire", CampFire());
        Vector3 trap = new Vector3(2f, 0.5f, 2f);
        ap.fireTrap = BuildButton("Fire Trap", Building("Fire Trap", "Untagged", trap, buildingType.other, 0, null, FireTrap));
        // The plague trap gets only the common building parts, because its setup is null.
        ap.plagueTrap = BuildButton("Plague Trap", Building("Plague Trap", "Untagged", trap, buildingType.other, 0, null, null));
        ap.catapult = BuildButton("Catapult", catapult);
        ap.ballista = BuildButton("Ballista", ballista);

        // Three mine build points stand at fixed places on the ground plane.
        foreach (Vector3 at in new[] { new Vector3(30f, 0f, 25f), new Vector3(-35f, 0f, -20f), new Vector3(90f, 0f, 70f) })
        {
            GameObject point = new GameObject("Mine Build Point");
            point.tag = "BuildPt";
            point.transform.position = at;
            GameObject outline = Prop("Mine Outline", point.transform, true);
            // The outline is a flat 8 by 8 square, larger than the Mine's 6 by 6 footprint.
            outline.transform.localScale = new Vector3(8f, 0.1f, 8f);
            point.AddComponent<QM_BuildPts>().mineOutline = outline;
        }

        new GameObject("NPC Manager").AddComponent<NPCManager>();
        new GameObject("Building Manager").AddComponent<UI_BuildingManager>();
        new GameObject("Weapon Manager").AddComponent<UI_WeaponManager>();
        // Each list gets its own button prefab, created through UnitButton.
        ap.NPCList = UnitList("Worker List", UI_List.ListType.NPC, UnitButton("NPC Button"));
        ap.WeaponsList = UnitList("Weapon List", UI_List.ListType.Weapons, UnitButton("Weapon Button"));
        // The panel's widgets are added under the building-info object that the notifications
        // setup already created.
        BuildingPanel(Map.notifications.BldgInfo.GetComponent<UI_Bldg_Hooks>());
        TechTree();
        BuildMenuToggle();
    }

    /// <summary>
    /// A sprite that carries only a name.
    /// </summary>
    static Sprite Icon(string name) { return new Sprite { name = name }; }

    static GameObject Point(string name, Transform parent, Vector3 localPosition, string tag = "Untagged")
    {
        GameObject go = new GameObject(name);
        go.tag = tag;
        // Passing false keeps the local transform, so localPosition below is measured from the
        // parent; for example, (0, 0, 4) is 4 units in front of the building.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    /// <summary>A placeholder body standing on the ground (a solid box, kinematic) and its larger trigger zone, an
    /// Ignore Raycast child where the workers it receives are met.</summary>
    static void SolidWithZone(GameObject go, Vector3 size, Vector3 zoneSize)
    {
        go.AddComponent<MeshRenderer>();
        BoxCollider solid = go.AddComponent<BoxCollider>();
        // Raising the center by half the height puts the bottom of the box on the ground: with
        // size.y = 4, the center is at y = 2 and the box spans y = 0 to 4.
        solid.center = new Vector3(0f, size.y / 2f, 0f);
        solid.size = size;
        // Kinematic, so physics contacts do not move the body.
        go.AddComponent<Rigidbody>().isKinematic = true;
        GameObject zone = Point("Zone", go.transform, Vector3.zero);
        // The Ignore Raycast layer keeps default raycasts, such as clicks, hitting the solid box
        // instead of the larger zone.
        zone.layer = IgnoreRaycast;
        BoxCollider trigger = zone.AddComponent<BoxCollider>();
        trigger.isTrigger = true;
        trigger.center = solid.center;
        trigger.size = zoneSize;
    }

    static Inventory Item(string name) { return new Inventory { itemName = name }; }

    /// <summary>A building: a solid box with its trigger zone (an Ignore Raycast child, for the workers it receives),
    /// PhotonView, BuildingStats, RegisterBuild and the smoke FireControl shows by damage.</summary>
    static GameObject Building(string name, string tag, Vector3 size, buildingType type, int maxWorkers, string recruit,
        Action<GameObject, BuildingStats> setup)
    {
        return Engine.Prefab(name, b =>
        {
            b.tag = tag;
            // The zone is 6 units wider in x and z: a 6×4×6 building gets a 12×4×12 zone, a 3-unit
            // margin on each side, at the same height.
            SolidWithZone(b, size, size + new Vector3(6f, 0f, 6f));
            b.AddComponent<PhotonView>();
            BuildingStats stats = b.AddComponent<BuildingStats>();
            stats.thisType = type;
            stats.maxWorkers = maxWorkers;
            // Both flags are derived: hasWorkers from maxWorkers > 0, and canRecruit from whether
            // recruit text is given; that text also becomes toolTip3.
            stats.hasWorkers = maxWorkers > 0;
            stats.canRecruit = recruit != null;
            stats.toolTip3 = recruit;
            stats.buildingImage = Icon(name);
            stats.button1Image = Icon("Add Worker");
            stats.button2Image = Icon("Remove Worker");
            stats.button3Image = Icon("Recruit");
            stats.button4Image = Icon("Build");
            b.AddComponent<RegisterBuild>();
            // The smoke point sits on top of the box, at y = size.y.
            GameObject fire = Point("Fire", b.transform, new Vector3(0f, size.y, 0f));
            FireControl smoke = fire.AddComponent<FireControl>();
            GameObject[] puffs = new GameObject[8];
            // Eight props named Smoke 1 to Smoke 8 are assigned to smoke1 to smoke8 in that order.
            for (int i = 0; i < 8; i++) puffs[i] = Prop("Smoke " + (i + 1), fire.transform);
            smoke.smoke1 = puffs[0]; smoke.smoke2 = puffs[1]; smoke.smoke3 = puffs[2]; smoke.smoke4 = puffs[3];
            smoke.smoke5 = puffs[4]; smoke.smoke6 = puffs[5]; smoke.smoke7 = puffs[6]; smoke.smoke8 = puffs[7];
            // The setup runs last, so it can override the defaults above; the Construction Yard
            // replaces toolTip3 this way.
            if (setup != null) setup(b, stats);
        });
    }

    static GameObject Warehouse()
    {
        return Building("Warehouse", "WareHouse", new Vector3(8f, 4f, 6f), buildingType.other, 0, null, (b, s) =>
        {
            WareHouse store = b.AddComponent<WareHouse>();
            // The warehouse is 6 deep, so its front face is at z = 3; a drop-off point at z = 4
            // lies 1 unit outside the box but inside the zone, which reaches z = 6.
            store.dropOff = Point("Drop Off", b.transform, new Vector3(0f, 0f, 4f));
            store.inventoryList.AddRange(new[] { Item("Lumber"), Item("Stone"), Item("Minerals") });
        });
    }

    static GameObject LumberMill()
    {
        // The method LumberMill builds the "WorkShop" prefab, which has one worker slot and lumber
        // stock.
        return Building("WorkShop", "WorkShop", new Vector3(6f, 4f, 6f), buildingType.other, 1, null,
            (b, s) => b.AddComponent<WorkShop>().inventoryList.Add(Item("Lumber")));
    }

    static GameObject Mine()
    {
        return Building("Mine", "Mine", new Vector3(6f, 3f, 6f), buildingType.other, 1, null,
            (b, s) => b.AddComponent<MineScript>().loadingPoint = Point("Loading Point", b.transform, new Vector3(0f, 0f, 4f)));
    }

    static GameObject AmmoDepot()
    {
        // This tag contains a space, unlike the BombDepot tag below.
        return Building("AmmoDepot", "Ammo Depot", new Vector3(6f, 3f, 6f), buildingType.other, 2, null, (b, s) =>
        {
            AmmoDepot depot = b.AddComponent<AmmoDepot>();
            depot.loadingPoint = Point("Loading Point", b.transform, new Vector3(0f, 0f, 4f));
            // Five props of each ammo type are made, numbered 1 to 5.
            for (int i = 0; i < 5; i++)
            {
                depot.ammoCatList.Add(Prop("Catapult Ammo " + (i + 1), b.transform, true));
                depot.ammoBallistList.Add(Prop("Ballista Ammo " + (i + 1), b.transform, true));
            }
            depot.inventoryList.AddRange(new[] { Item("Catapult Ammo"), Item("Ballista Ammo") });
        });
    }

    static GameObject BombDepot()
    {
        return Building("BombDepot", "BombDepot", new Vector3(6f, 3f, 6f), buildingType.other, 1, "Recruit Bomber", (b, s) =>
        {
            BombDepotScript depot = b.AddComponent<BombDepotScript>();
            for (int i = 0; i < 5; i++) Prop("Bomb", b.transform, true);
            // All five props share the name "Bomb"; Transform.Find returns the first child with
            // that name, so bombPrefab is one of the five.
            depot.bombPrefab = b.transform.Find("Bomb").gameObject;
            depot.pickUpPoint = Point("Pick Up Point", b.transform, new Vector3(0f, 0f, 4f));
            depot.bombMakingPoint = Point("Bomb Making Point", b.transform, new Vector3(4f, 0f, 0f));
            depot.inventoryList.AddRange(new[] { Item("Bombs"), Item("Minerals") });
        });
    }

    static GameObject Fletcher()
    {
        return Building("Fletcher", "Fletcher", new Vector3(6f, 3f, 6f), buildingType.fletcher, 1, "Recruit Archer", (b, s) =>
        {
            // The three WanderPt-tagged points lie to the front and the front sides of the
            // building.
            b.AddComponent<Fletcher_Building>().arrowPickUp = Point("Arrow Pick Up", b.transform, new Vector3(0f, 0f, 4f));
            Point("Wander Point 1", b.transform, new Vector3(5f, 0f, 5f), "WanderPt");
            Point("Wander Point 2", b.transform, new Vector3(-5f, 0f, 5f), "WanderPt");
            Point("Wander Point 3", b.transform, new Vector3(0f, 0f, 7f), "WanderPt");
        });
    }

    static GameObject ConstructionYard(GameObject catapult, GameObject ballista)
    {
        return Building("Construction Yard", "Untagged", new Vector3(10f, 3f, 10f), buildingType.constructionYard, 2, null, (b, s) =>
        {
            // canRecruit was already set to false from the null recruit text, so filling toolTip3
            // here changes only the label.
            s.toolTip3 = "Build Catapult";
            s.toolTip4 = "Build Ballista";
            ConstructionYard yard = b.AddComponent<ConstructionYard>();
            yard.buildPoint = Point("Build Point", b.transform, new Vector3(0f, 0f, 7f));
            // The yard is 10 deep, so its zone reaches z = 8; the build point at z = 7 is inside
            // the zone and the move point at z = 15 is outside it.
            yard.movePoint = Point("Move Point", b.transform, new Vector3(0f, 0f, 15f)).transform;
            // Job points sit at x = -4, 0 and 4, at z = 6.
            for (int i = 0; i < 3; i++) yard.jobPointGO.Add(Point("Job Point " + (i + 1), b.transform, new Vector3(4f * i - 4f, 0f, 6f)));
            yard.catPrefab = catapult;
            yard.balPrefab = ballista;
            Animator animator = b.AddComponent<Animator>();
            // Idle loops; each build state lasts 3 seconds, is entered from Idle by the trigger of
            // the same name, returns to Idle and carries its behaviour object.
            animator.AddState("Idle", 1f).Looping();
            animator.AddState("BuildCatapult", 3f).EnteredBy("BuildCatapult").From("Idle").Then("Idle").Add(new BuildCatapult());
            animator.AddState("BuildBallista", 3f).EnteredBy("BuildBallista").From("Idle").Then("Idle").Add(new BuildBallista());
        });
    }

    static GameObject CampFire()
    {
        return Building("CampFire", "CampFire", new Vector3(2f, 1f, 2f), buildingType.other, 0, null, (b, s) =>
        {
            CampFire fire = b.AddComponent<CampFire>();
            for (int i = 0; i < 4; i++)
                fire.wanderPts.Add(Point("Wander Point " + (i + 1), b.transform, Quaternion.Euler(0f, 90f * i, 0f) * new Vector3(0f, 0f, 6f)));
        });
    }

    static void FireTrap(GameObject trap, BuildingStats stats)
    {
        GameObject light = Point("Fire Light", trap.transform, Vector3.up);
        // The light starts with range 0.
        light.AddComponent<Light>().range = 0f;
        light.AddComponent<FireTrapLight>();
    }

    /// <summary>A siege weapon: it drives on its own NavMeshAgent (Weapon_Move), is loaded and fires (CatapultScript).</summary>
    static GameObject WeaponPrefab(string name)
    {
        return Engine.Prefab(name, w =>
        {
            w.tag = "Weapon";
            w.AddComponent<MeshRenderer>();
            BoxCollider box = w.AddComponent<BoxCollider>();
            // Center y = 1 with height 2 puts the bottom of the box on the ground.
            box.center = Vector3.up;
            box.size = new Vector3(2f, 2f, 3f);
            w.AddComponent<Rigidbody>().isKinematic = true;
            w.AddComponent<PhotonView>();
            NavMeshAgent agent = w.AddComponent<NavMeshAgent>();
            agent.speed = 2f;
            // Only Idle is added here; the combat setup later adds the Firing state to the
            // Catapult and Ballista prefabs.
            w.AddComponent<Animator>().AddState("Idle", 1f).Looping();
            NPCStats stats = w.AddComponent<NPCStats>();
            stats.WeaponGO = Prop("Arm", w.transform, true);
            stats.brokenMesh = Prop("Broken", w.transform);
            // The same ClickToSelect is also stored in stats.clickToSelect.
            ClickToSelect select = stats.clickToSelect = w.AddComponent<ClickToSelect>();
            select.selectionRing = Prop("Selection Ring", w.transform);
            select.healthbar = HealthBar(w.transform, stats);
            select.rend = w.GetComponent<MeshRenderer>();
            CatapultScript cat = w.AddComponent<CatapultScript>();
            cat.loadingPoint = Point("Loading Point", w.transform, new Vector3(0f, 0f, -2.5f));
            cat.launchLocation = Point("Launch Location", w.transform, new Vector3(0f, 2.5f, 1f));
            // The loaded ammo is a child of the arm, so it moves with the arm.
            cat.loadedAmmoGO = Prop("Loaded Ammo", stats.WeaponGO.transform);
            w.AddComponent<Weapon_Move>();
            w.AddComponent<Selection_Button_Assign>();
            w.AddComponent<RegisterBuild>();
            w.AddComponent<LaunchProjectile>().catapultScript = cat;
        });
    }

    /// <summary>A unit button of the worker or weapon list (UI_Menu_Select), made by UI_List for each unit placed.</summary>
    static GameObject UnitButton(string name)
    {
        return Engine.Prefab(name, b =>
        {
            b.AddComponent<Image>();
            UI_Menu_Select select = b.AddComponent<UI_Menu_Select>();
            // The persistent listener makes each button instance call MenuSelect on its own
            // UI_Menu_Select.
            b.AddComponent<Button>().onClick.AddPersistentListener(select, "MenuSelect");
            select.buttonImage = Ui.Image("Icon", b.transform);
            select.npcJob = Ui.Text("Job", b.transform);
            select.npcHealth = Ui.Text("Health", b.transform);
            select.weaponDamage = Ui.Text("Damage", b.transform);
            select.catapult = Icon("Catapult");
            select.ballista = Icon("Ballista");
        });
    }

    static UI_List UnitList(string name, UI_List.ListType type, GameObject button)
    {
        UI_List list = Ui.Node(name, Map.canvas).AddComponent<UI_List>();
        list.listType = type;
        // Both prefab fields get the same button, whichever type the list shows.
        list.NPCButton = list.WeaponsButton = button;
        return list;
    }

    /// <summary>The selected building's panel: name, image, info (damage, workers, inventory), four action buttons, self-destruct.</summary>
    static void BuildingPanel(UI_Bldg_Hooks hooks)
    {
        Transform menu = hooks.selectedBuildingMenu.transform;
        hooks.bldgName = Ui.Text("Building Name", menu);
        hooks.buildingImage = Ui.Image("Building Image", menu);
        hooks.bldgInfo = Ui.Text("Building Info Text", menu);
        hooks.bldgInventory = Ui.Text("Building Inventory", menu);
        GameObject[] buttons = new GameObject[4];
        Image[] icons = new Image[4];
        Text[] tips = new Text[4];
        for (int i = 0; i < 4; i++)
        {
            // Button i is wired to hooks' Button{i}Action; its label is the first Text among its
            // children, found even if inactive, and starts empty.
            Button b = Ui.Button("Bldg Button " + (i + 1), menu, hooks, "Button" + (i + 1) + "Action");
            buttons[i] = b.gameObject;
            tips[i] = b.GetComponentInChildren<Text>(true);
            tips[i].text = "";
            icons[i] = Ui.Image("Icon", b.transform);
        }
        hooks.button1 = buttons[0]; hooks.but1Icon = icons[0]; hooks.but1ToolTip = tips[0];
        hooks.button2 = buttons[1]; hooks.but2Icon = icons[1]; hooks.but2ToolTip = tips[1];
        hooks.button3 = buttons[2]; hooks.but3Icon = icons[2]; hooks.but3ToolTip = tips[2];
        hooks.button4 = buttons[3]; hooks.but4Icon = icons[3]; hooks.but4ToolTip = tips[3];
        hooks.destructButton = Ui.Button("Self Destruct", menu, hooks, "ToggleDestruct").gameObject;
        hooks.reallyButton = Ui.Button("Really Destruct", menu, hooks, "Destruct").gameObject;
        // The confirm button stays hidden until ToggleDestruct runs.
        hooks.reallyButton.SetActive(false);
    }

    /// <summary>The tech tree: each node's button picks the node (and the building type it unlocks for), then buys it.</summary>
    static void TechTree()
    {
        GameObject upgrades = new GameObject("Upgrades");
        UpgradeManager manager = upgrades.AddComponent<UpgradeManager>();
        UI_TechTree tree = upgrades.AddComponent<UI_TechTree>();
        GameObject panel = tree.techTree = Ui.Node("Tech Tree Panel", Map.canvas, false);
        Ui.Button("Tech Tree", Map.hud, tree, "ToggleTechTree");
        manager.costText = Ui.Text("Upgrade Cost", panel.transform, manager.cost + " BP");
        // The parameters are: name, hint, building index (-1 for none), manager method, optional
        // argument, and the nodes this one follows (only the first of these sets the position and
        // the line).
        Func<string, string, int, string, object, UpgradeNode[], UpgradeNode> node = (name, hint, building, method, arg, after) =>
        {
            Button b = Ui.Button(name, panel.transform);
            // a column a node, a row lower than the node before it, with its line to that node
            b.transform.position = new Vector3(60f * panel.transform.childCount, after.Length == 0 ? 600f : after[0].transform.position.y - 120f, 0f);
            if (after.Length > 0) BuildTechTreeLine(b.gameObject, after[0].gameObject);
            UpgradeNode n = b.gameObject.AddComponent<UpgradeNode>();
            n.updgradeName = name;
            n.hint = hint;
            n.toolTip = Ui.Text(name + " Tip", b.transform);
            n.nodeList.AddRange(after);
            n.solidCircle = Icon("Solid Circle");
            n.dashedCircle = Icon("Dashed Circle");
            // Listeners are added in this order: SetUpgrade with the node, then
            // SetBuildingToUpgrade when building ≥ 0, then the node's own method.
            b.onClick.AddPersistentListener(manager, "SetUpgrade", n);
            if (building >= 0) b.onClick.AddPersistentListener(manager, "SetBuildingToUpgrade", building);
            // A null argument adds the method as a call without an argument.
            if (arg == null) b.onClick.AddPersistentListener(manager, method);
            else b.onClick.AddPersistentListener(manager, method, arg);
            return n;
        };
        UpgradeNode[] none = new UpgradeNode[0];
        UpgradeNode catapults = node("Catapults", "Build catapults at the Construction Yard", 2, "AddWeapon", 3, none);
        node("Ballistas", "Build ballistas at the Construction Yard", 2, "AddWeapon", 4, new[] { catapults });
        UpgradeNode siege = node("Siege Range", "Siege weapons shoot further", -1, "UpgradeSeigeRange", null, new[] { catapults });
        node("Siege Accuracy", "Siege weapons shoot straighter", -1, "UpgradeSeigeAccuracy", null, new[] { siege });
        UpgradeNode swords = node("Swordsmen", "Recruit swordsmen at the Barracks", 0, "AddUnit", 1, none);
        node("Melee Armor", "Swordsmen take less damage", -1, "UpgradeMeleeArmor", null, new[] { swords });
        node("Swordsmen Squads", "Recruit swordsmen from a fourth button at the Barracks", 0, "AddUnit", 4, new[] { swords });
        node("Melee Weapons", "Swordsmen hit harder", -1, "UpgradeMeleeWeapon", null, new[] { swords });
        // Nodes with no predecessor start a new root at y = 600 and get no line.
        UpgradeNode range = node("Ranged Distance", "Archers shoot further", -1, "UpgradeRangedDistance", null, none);
        node("Ranged Armor", "Archers take less damage", -1, "UpgradeRangedArmor", null, none);
        node("Ranged Reload", "Archers reload faster", -1, "UpgradeRangedReload", null, new[] { range });
        UpgradeNode walk = node("Worker Walk", "Workers walk faster with a load", -1, "UpgradeNPCWalk", null, none);
        node("Worker Run", "Workers run faster", -1, "UpgradeNPCRun", null, new[] { walk });
        node("Wood Carry", "Workers carry more lumber", -1, "UpgradeWoodCarry", null, none);
        node("Stone Carry", "Workers carry more stone", -1, "UpgradeStoneCarry", null, none);
        node("Mineral Carry", "Workers carry more minerals", -1, "UpgradeMineralCarry", null, none);
        node("Mine Workers", "One more worker a mine", -1, "IncreaseMineWorkers", null, none);
        node("Quarry Workers", "One more worker a quarry", -1, "IncreaseQuarryWorkers", null, none);
        UpgradeNode mill = node("Lumber Mill Workers", "One more worker a lumber mill", -1, "IncreaseLumberWorkers", null, none);
        node("Lumber Rate", "Lumber mills work faster", -1, "IncreaseLumberRate", null, new[] { mill });
        UpgradeNode flags = node("Flag Range", "Flags claim more ground", -1, "IncreaseFlagRange", null, none);
        node("BP Rate", "Flags pay more build points", -1, "IncreaseBPRate", null, new[] { flags });
    }

    /// <summary>The menu bar's Build Menu button opens the build menu (UI_Options' animator), which UI_BuildMenu_Toggle
    /// reports to the flags (range bubbles) and the mine build points (outlines).</summary>
    static void BuildMenuToggle()
    {
        // The UI_Options singleton must already exist; the toggle shares its animator instead of
        // having its own.
        UI_Options options = UI_Options.singleton;
        UI_BuildMenu_Toggle toggle = options.gameObject.AddComponent<UI_BuildMenu_Toggle>();
        toggle._animator = options._animator;
        toggle.flagToggle = options.gameObject.AddComponent<Flag_Area_Toggle>();
        // The flag toggle gets the same AssetPlacement that the build buttons were assigned to.
        toggle.flagToggle.apScript = Map.placement;
    }
}
