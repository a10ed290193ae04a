/*
 * Exercises building placement, worker assignment, recruiting, damage, the tech tree and build
 * point income end to end. Each test calls Start, which loads the challenge map and enters the
 * addall cheat. The test then drives the game with scripted input through Play and asserts on
 * singleton managers, built objects and the text of named UI objects. Place and Near take x and z
 * ground coordinates, for example Place at (-27, 30) yields a warehouse within 0.01 of that spot.
 * "wait" and "frames" steps let timed game logic run before each check.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BuildingTests
{
    /// <summary>The BP challenge map (own flag at the origin, range 50) with resources to spare: the "addall" cheat typed in chat.</summary>
    static Enconomy_Manager Start()
    {
        Play.Challenge();
        Play.Do("press Return", "type addall", "press Return");
        return Enconomy_Manager.singleton;
    }

    static string Text(string name) { return Play.Obj(name).GetComponent<Text>().text; }
    static string Info { get { return Text("Building Info Text"); } }
    static string Hint { get { return Text("Hint"); } }
    /// <summary>
    /// Measures the full 3D distance to (x, 0, z), so an object's height above the ground also
    /// counts toward d.
    /// </summary>
    static bool Near(Component c, float x, float z, float d) { return (c.transform.position - new Vector3(x, 0, z)).magnitude <= d; }
    static bool Near(GameObject g, float x, float z, float d) { return Near(g.transform, x, z, d); }
    /// <summary>
    /// Every JobAssign in the scene, employed or not; tests count and filter NPCs by their job
    /// string.
    /// </summary>
    static JobAssign[] Workers { get { return Object.FindObjectsOfType<JobAssign>(); } }

    [Fact]
    public void B1_Build_menu_places_buildings_workers_weapons_and_flags_near_an_own_flag_only()
    {
        Enconomy_Manager store = Start();
        System.Collections.Generic.List<string> added = new System.Collections.Generic.List<string>();
        // Kept in a variable so the finally block removes exactly this handler from the static
        // event, which would otherwise keep appending to this list during later tests.
        RegisterBuild.BuildingAdded registered = added.Add;
        RegisterBuild.addedBuilding += registered;
        try
        {
            // (-45, 30) lies about 54.1 from the own flag at the origin, beyond its range of 50,
            // so nothing is built and the hint shows after a second; (-27, 30) lies about 40.4
            // away and is accepted.
            Play.Place("Barracks", -45, 30);
            Assert.Empty(Play.Built("Barracks"));
            Play.Do("wait 1");
            Assert.Equal("Not Close Enough to a Flag", Hint);
            Play.Do("click right");
            Play.Place("Warehouse", -27, 30);
            GameObject warehouse = Play.Built("Warehouse").Single();
            Assert.True(Near(warehouse, -27, 30, 0.01f));
            Assert.NotEqual(0, warehouse.GetComponent<PhotonView>().viewID);
            // The cheat's stock is expected to hold 600 lumber, of which the warehouse takes 30.
            Assert.Equal(600 - 30, store.lumber);
            Assert.Contains(warehouse, UI_BuildingManager.singleton.buildingList);
            string[] assets = { "WorkShop", "AmmoDepot", "BombDepot", "Fletcher", "Barracks", "Construction Yard", "CampFire",
                "Fire Trap", "Plague Trap", "Catapult", "Ballista", "NPC", "Flag" };
            // Five per row, 18 apart from x -36, rows 20 apart from z -14: items 0 to 4 sit at z
            // -14, 5 to 9 at z 6, 10 to 12 at z 26 (item 12 at (0, 26)); the farthest, item 10 at
            // (-36, 26), is about 44.4 from the flag, inside range.
            for (int i = 0; i < assets.Length; i++) Play.Place(assets[i], -36 + (i % 5) * 18, -14 + (i / 5) * 20);
            // addedBuilding is expected to fire once per placement, in placement order, starting
            // with the warehouse.
            Assert.Equal(new[] { "Warehouse" }.Concat(assets), added);
            // The first nine assets run up to Plague Trap and must each register their
            // BuildingStats; Catapult, Ballista, NPC and Flag are checked in their own lists
            // below.
            Assert.All(assets.Take(9), a => Assert.Contains(Play.Built(a).Single().GetComponent<BuildingStats>(), Stats_Manager.singleton.buildingStatsList));
            Assert.Equal("NPC", Assert.Single(NPCManager.singleton.npcList).name);
            Assert.Equal("Job : Unemployed", Text("NPC Button(Clone)/Job"));
            Assert.Equal(new[] { "Catapult", "Ballista" }, UI_WeaponManager.singleton.weaponList.Select(w => w.name));
            Assert.Equal(2, Object.FindObjectsOfType<UI_Menu_Select>().Count(b => b.GO.tag == "Weapon"));
            // Two flags: the map's own one at the origin plus the one placed last.
            Assert.Equal(2, Stats_Manager.singleton.flagStatsList.Count);
        }
        finally { RegisterBuild.addedBuilding -= registered; }
    }

    [Fact]
    public void B2_Ctrl_click_places_again_right_click_cancels_and_shift_wheel_rotates()
    {
        Start();
        // Holding LeftControl keeps the CampFire ghost after each click, so three clicks give
        // three campfires; the ghost stays active until the right click.
        Play.Do("button CampFire", "hold LeftControl", "clickat 10 10", "clickat 15 10", "clickat 20 10", "release LeftControl", "wait 0.3");
        Assert.Equal(3, Play.Built("CampFire").Length);
        Assert.True(AssetPlacement.singleton.campFire.activeSelf);
        Play.Do("click right");
        Assert.False(AssetPlacement.singleton.campFire.activeSelf);
        Play.Do("button Warehouse", "mouseat 20 0", "hold LeftShift", "scroll -1", "scroll -1", "release LeftShift");
        // The ghost is expected at 20 degrees about y after the two shift-scroll steps; the third
        // argument compares to one decimal place.
        Assert.Equal(20f, AssetPlacement.singleton.warehouse.transform.eulerAngles.y, 1);
        Play.Do("clickat 20 0", "wait 0.3");
        Assert.Equal(20f, Play.Built("Warehouse").Single().transform.eulerAngles.y, 1);
        // Escape is expected to cancel the placement, so the following click builds nothing.
        Play.Do("button Warehouse", "press Escape", "clickat -20 0");
        Assert.Single(Play.Built("Warehouse"));
        // placement works again once the placement manager is switched off and on
        AssetPlacement.singleton.enabled = false;
        AssetPlacement.singleton.enabled = true;
        Play.Place("Warehouse", -20, 0);
        Assert.Equal(2, Play.Built("Warehouse").Length);
    }

    [Fact]
    public void B3_Ghost_turns_red_and_is_refused_where_it_overlaps_something()
    {
        Start();
        Play.Place("Warehouse", 20, 0);
        PlacementFeedback ghost = AssetPlacement.singleton.warehouse.GetComponent<PlacementFeedback>();
        // (24, 2) is about 4.5 from the placed warehouse at (20, 0), close enough for the ghost to
        // overlap it; two frames let the ghost update before its renderers are read.
        Play.Do("button Warehouse", "mouseat 24 2", "frames 2");
        Assert.True(ghost.redMR.enabled);
        Assert.False(ghost.orgMR.enabled);
        Play.Do("clickat 24 2", "wait 0.3");
        Assert.Single(Play.Built("Warehouse"));
        // A click at the origin, where the own flag stands, is refused as well.
        Play.Do("clickat 0 0", "wait 0.3");
        Assert.Single(Play.Built("Warehouse"));
        Play.Do("mouseat 20 7.5", "frames 2");
        Assert.False(ghost.redMR.enabled);   // only the placed warehouse's Ignore Raycast zone is met
        Play.Do("mouseat 20 25", "frames 2");
        Assert.False(ghost.redMR.enabled);
        Play.Do("clickat 20 25", "wait 0.3");
        Assert.Equal(2, Play.Built("Warehouse").Length);
    }

    [Fact]
    public void B4_Mines_snap_to_the_build_points_shown_with_the_build_menu()
    {
        Start();
        GameObject[] points = GameObject.FindGameObjectsWithTag("BuildPt");
        // The map carries three BuildPt markers whose mine outlines stay hidden until the build
        // menu opens.
        Assert.Equal(3, points.Length);
        Assert.DoesNotContain(points, p => p.transform.Find("Mine Outline").gameObject.activeSelf);
        Play.Do("button Build Menu", "frames 2");
        Assert.All(points, p => Assert.True(p.transform.Find("Mine Outline").gameObject.activeSelf));
        Play.Place("Mine", 0, -30);
        Assert.Empty(Play.Built("Mine"));
        Play.Do("wait 1");
        Assert.Equal("Mines can only be placed at specific points", Hint);
        // (26, 20) is about 6.4 from the point at (30, 25); the mine snaps onto it, and that point
        // then drops out of both the tag search and buildPtList, 3 becoming 2.
        Play.Do("clickat 26 20", "wait 0.3");
        GameObject mine = Assert.Single(Play.Built("Mine"));
        Assert.Equal(new Vector3(30, 0, 25), mine.transform.position);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("BuildPt").Length);
        Assert.Equal(2, AssetPlacement.singleton.buildPtList.Count);
        // Pressing Build Menu again hides the outlines of the remaining points.
        Play.Do("button Build Menu", "frames 2");
        Assert.DoesNotContain(GameObject.FindGameObjectsWithTag("BuildPt"), p => p.transform.Find("Mine Outline").gameObject.activeSelf);
    }

    [Fact]
    public void B5_Selecting_a_building_shows_its_panel()
    {
        Start();
        Play.Place("Warehouse", 20, 0);
        Play.Place("WorkShop", -20, 0);
        Assert.False(Play.Shown("Selected Building Menu"));
        Play.Do("clickat 20 0", "wait 0.3");
        Assert.True(Play.Shown("Selected Building Menu"));
        Assert.Equal("Warehouse", Text("Building Name"));
        Assert.Equal("Warehouse", Play.Obj("Building Image").GetComponent<Image>().sprite.name);
        // Compared character for character, so the space after "0%" and the blank line are part of
        // the expected format.
        Assert.Equal("Damage : 0% \n\nLumber : 540\nStone : 570\nMinerals : 600\n", Info);
        Assert.False(Play.Shown("Bldg Button 1") || Play.Shown("Bldg Button 3"));
        Play.Do("clickat -20 0", "wait 0.3");
        // The WorkShop is expected to show as "Lumber Mill" with one worker slot and both worker
        // buttons.
        Assert.Equal("Lumber Mill", Text("Building Name"));
        Assert.StartsWith("Damage : 0% \n\nWorkers: 0 / 1\n", Info);
        Assert.Equal("Add Worker", Text("Bldg Button 1 Text"));
        Assert.Equal("Remove Worker", Text("Bldg Button 2 Text"));
        Assert.True(Play.Shown("Self Destruct"));
        // Clicking empty ground at (0, -30) deselects and hides the panel.
        Play.Do("clickat 0 -30", "wait 0.3");
        Assert.False(Play.Shown("Selected Building Menu"));
    }

    [Fact]
    public void B6_Panel_adds_the_nearest_unemployed_worker_and_lets_it_go()
    {
        Start();
        Play.Place("Construction Yard", 20, 0);
        Play.Place("NPC", -30, 0);
        Play.Place("NPC", 10, -10);
        Play.Place("NPC", -35, 0);
        Play.Place("Warehouse", -20, 20);
        // the yard added to the selection while another building's self destruct waits unconfirmed: still one worker a click
        Play.Do("clickat -20 20", "wait 0.3", "button Self Destruct", "hold LeftShift", "clickat 20 0", "release LeftShift");
        // Add Worker should take the nearest unemployed NPC: (10, -10) is about 14.1 from the yard
        // at (20, 0), against 50 for (-30, 0) and 55 for (-35, 0).
        Play.Do("wait 0.3", "button Bldg Button 1", "wait 0.3");
        JobAssign near = Workers.Single(w => w.job != "Unemployed");
        Assert.Equal("Weapon Builder", near.job);
        Assert.True(near.cyScript.enabled);
        Assert.False(near.campfireScript.enabled);
        Assert.Contains("Workers: 1 / 2", Info);
        Assert.Same(near.gameObject, NPCManager.singleton.npcJobList.Single(j => j.workPlace != null).npc);
        // Two more presses fill both slots, so of the three NPCs exactly one stays unemployed.
        Play.Do("button Bldg Button 1", "wait 0.3", "button Bldg Button 1", "wait 0.3");
        Assert.Equal(2, Play.Built("Construction Yard").Single().GetComponent<BuildingStats>().curWorkers);
        Assert.Single(Workers, w => w.job == "Unemployed");
        // Two Remove Worker presses free both workers, and the first worker's campfire behaviour
        // is switched back on.
        Play.Do("button Bldg Button 2", "wait 0.3", "button Bldg Button 2", "wait 0.3");
        Assert.All(Workers, w => Assert.Equal("Unemployed", w.job));
        Assert.Contains("Workers: 0 / 2", Info);
        Assert.True(near.campfireScript.enabled);
        Assert.False(near.cyScript.enabled);
    }

    [Fact]
    public void B7_Fletcher_Barracks_and_BombDepot_recruit_archers_swordsmen_and_bombers()
    {
        Start();
        Play.Place("Warehouse", -25, -25);
        Play.Place("Fletcher", 20, 0);
        Play.Place("Barracks", -20, 0);
        Play.Place("BombDepot", 0, 25);
        for (int i = 0; i < 3; i++) Play.Place("NPC", -5 + 5 * i, -10);
        Play.Do("clickat 20 0", "wait 0.3");
        Assert.Equal("Recruit Archer", Text("Bldg Button 3 Text"));
        // The archer is recruited at the Fletcher, then the swordsman at the Barracks, each after
        // selecting that building.
        Play.Do("button Bldg Button 3", "wait 0.3", "clickat -20 0", "wait 0.3", "button Bldg Button 3", "wait 0.3");
        Play.Do("clickat 0 25", "wait 0.3", "button Bldg Button 3", "wait 1");
        // Sorted so the order of FindObjectsOfType does not affect the check; each building
        // recruits one NPC.
        Assert.Equal(new[] { "Archer", "Bomber", "Swordman" }, Workers.Select(w => w.job).OrderBy(j => j));
        JobAssign archer = Workers.Single(w => w.job == "Archer"), sword = Workers.Single(w => w.job == "Swordman");
        Assert.True(archer.archerScript.enabled && archer.transform.Find("Bow").gameObject.activeSelf);
        Assert.True(sword.swordScript.enabled && sword.transform.Find("Sword").gameObject.activeSelf);
        Assert.True(Workers.Single(w => w.job == "Bomber").bombDeliverScript.delivering);
        Play.Do("wait 10");
        // After ten seconds the swordsman should stand within 2.5 of (-20, 5), five units along z
        // from the barracks.
        Assert.True(Near(sword, -20, 5, 2.5f));
    }

    [Fact]
    public void B8_Damage_shows_smoke_and_self_destruct_drains_the_building_until_it_is_removed()
    {
        Start();
        Play.Place("Warehouse", 20, 0);
        BuildingStats warehouse = Play.Built("Warehouse").Single().GetComponent<BuildingStats>();
        warehouse.HitByExplosion(450);
        Play.Do("wait 1");
        // The assertions tie 450 explosion damage to 45 hit points lost: 55 remain, and the panel
        // reports 45%.
        Assert.Equal(55, warehouse.hitPoints);
        FireControl fire = warehouse.GetComponentInChildren<FireControl>();
        Assert.True(fire.smoke1.activeSelf);
        Assert.False(fire.smoke2.activeSelf);
        Play.Do("clickat 20 0", "wait 0.3");
        Assert.StartsWith("Damage : 45%", Info);
        Play.Do("button Self Destruct");
        Assert.True(Play.Shown("Really Destruct"));
        Play.Do("button Really Destruct", "wait 3");
        // Self destruct drains the warehouse from 55 to 15 in three seconds, to zero or below
        // after 2.5 more, yet it stays built until a further three seconds pass.
        Assert.Equal(15, warehouse.hitPoints);
        Assert.True(fire.smoke7.activeSelf);
        Play.Do("wait 2.5");
        Assert.True(warehouse.hitPoints <= 0);
        Assert.Single(Play.Built("Warehouse"));
        Play.Do("wait 3");
        Assert.Empty(Play.Built("Warehouse"));
        // Null entries are filtered out before the search.
        Assert.DoesNotContain(warehouse, Stats_Manager.singleton.buildingStatsList.Where(b => b != null));
    }

    [Fact]
    public void B8_A_building_left_without_an_own_flag_destructs_selected_or_not()
    {
        Start();
        Play.Place("Fire Trap", 20, 0);
        Play.Place("Fire Trap", -20, 0);
        BuildingStats[] traps = Play.Built("Fire Trap").Select(t => t.GetComponent<BuildingStats>()).ToArray();
        Play.Do("clickat 20 0", "wait 0.3");
        Object.Destroy(Object.FindObjectOfType<FlagRange>().gameObject);
        Play.Do("wait 2.5");
        // With the only FlagRange destroyed, both traps lose hit points at the same rate, the
        // selected one at (20, 0) and the other alike, ending between 70 and 80 after 2.5 seconds.
        Assert.All(traps, trap => Assert.InRange(trap.hitPoints, 70, 80));
    }

    [Fact]
    public void B9_Construction_Yard_builds_queued_catapults_and_ballistas_and_sends_them_to_its_move_point()
    {
        Start();
        Play.Place("Construction Yard", 20, 0);
        // Buying Catapults and Ballistas in the tech tree unlocks the yard's third and fourth
        // buttons; a press with no workers only gives the hint.
        Play.Do("button Tech Tree", "button Catapults", "button Ballistas", "button Tech Tree");
        Play.Do("clickat 20 0", "wait 0.3", "button Bldg Button 3", "wait 1");
        Assert.Equal("No Workers Assigned to Construction Yard", Hint);
        Play.Place("NPC", 10, -10);
        Play.Place("NPC", 12, -10);
        Play.Do("clickat 20 0", "button Bldg Button 1", "wait 0.3", "button Bldg Button 1", "wait 0.3");
        Play.Do("button Bldg Button 3", "wait 0.3", "button Bldg Button 4", "wait 5");
        ConstructionYard yard = Object.FindObjectOfType<ConstructionYard>();
        // Five seconds in, the catapult is still being built with one ballista queued and none
        // started.
        Assert.True(yard.buildingCat && yard.balToBuild == 1 && !yard.buildingBal);
        Assert.Empty(UI_WeaponManager.singleton.weaponList);
        Play.Do("wait 6");
        GameObject catapult = Assert.Single(UI_WeaponManager.singleton.weaponList);
        Assert.Equal("Catapult", catapult.name);
        Assert.True(yard.buildingBal);
        // By about 25 seconds both weapons exist, each within 1.5 of (20, 15), 15 along z from the
        // yard, and the queues are empty.
        Play.Do("wait 14");
        Assert.Equal(new[] { "Catapult", "Ballista" }, UI_WeaponManager.singleton.weaponList.Select(w => w.name));
        Assert.All(UI_WeaponManager.singleton.weaponList, w => Assert.True(Near(w, 20, 15, 1.5f)));
        Assert.Equal(0, yard.catToBuild + yard.balToBuild);
        Assert.All(Workers, w => Assert.Equal("Weapon Builder", w.job));
        // another building's third button, once the yard is no longer selected, queues nothing at the yard
        Play.Place("Barracks", -20, 0);
        Play.Do("clickat -20 0", "wait 0.3", "button Bldg Button 3", "wait 0.3");
        Assert.Equal(0, yard.catToBuild);
    }

    [Fact]
    public void B10_Tech_tree_spends_growing_BP_on_unlocked_upgrades_that_reach_buildings_flags_and_units()
    {
        Enconomy_Manager store = Start();
        Play.Place("Barracks", 20, 0);
        Play.Place("NPC", 10, -10);
        store.buildPoints = 1000;
        Play.Do("button Tech Tree");
        Assert.True(Play.Shown("Tech Tree Panel"));
        // Ballistas and Worker Run are still locked, so nothing is spent and Ballistas shows the
        // canNotPurchase colour.
        Play.Do("button Ballistas", "button Worker Run", "wait 0.2");
        Assert.Equal(1000, store.buildPoints);
        Assert.Equal(UpgradeNode.canNotPurchase, Play.Obj("Ballistas").GetComponent<Image>().color);
        Play.Do("button Swordsmen", "button Flag Range", "button BP Rate", "button Worker Walk", "wait 0.2");
        // Each purchase raises the next price, 100, 125, 155, 195 and then 245 shown as the next
        // cost, leaving 1000 - 575 = 425 BP.
        Assert.Equal(1000 - 100 - 125 - 155 - 195, store.buildPoints);
        Assert.Equal("245 BP", Text("Upgrade Cost"));
        Assert.Equal(UpgradeNode.isPurchased, Play.Obj("Flag Range").GetComponent<Image>().color);
        Assert.Equal(UpgradeNode.canPurchase, Play.Obj("Worker Run").GetComponent<Image>().color);
        Assert.True(Play.Built("Barracks").Single().GetComponent<BuildingStats>().canRecruit1);
        // Flag Range is expected to take the flag's range to 75, BP Rate the flag's rate to 6, and
        // Worker Walk the carry speed to 4.2 (compared to three decimals).
        Assert.Equal(75, Object.FindObjectOfType<FlagRange>().flagRange);
        Assert.Equal(6, Object.FindObjectOfType<Flag_BP>().BPtsPerTime);
        Assert.Equal(4.2f, Play.Built("NPC").Single().GetComponent<NPCStats>().carrySpeed, 3);
        store.buildPoints = 200;
        // With 200 BP, pressing Flag Range again and Worker Run at 245 both spend nothing; the
        // last press closes the panel.
        Play.Do("button Flag Range", "button Worker Run", "button Tech Tree");
        Assert.Equal(200, store.buildPoints);
        Assert.False(Play.Obj("Worker Run").GetComponent<UpgradeNode>().thisPurchased);
        UpgradeNode root = Play.Obj("Wood Carry").GetComponent<UpgradeNode>();
        // Called directly on the node rather than through its button, so it works while the panel
        // is hidden.
        root.PurchaseUpgrade();
        Assert.True(root.thisPurchased);
        Assert.False(Play.Shown("Tech Tree Panel"));
        Play.Do("clickat 20 0", "wait 0.3");
        Assert.Equal("Recruit Swordsman", Text("Bldg Button 1 Text"));
        Play.Do("button Bldg Button 1", "wait 0.3");
        Assert.Equal("Swordman", Workers.Single().job);
        Play.Place("NPC", 12, -10);
        store.buildPoints = 1000;
        // Swordsmen Squads makes Bldg Button 4 recruit; deselecting and reselecting the barracks
        // refreshes its buttons before the press takes the second NPC.
        Play.Do("button Tech Tree", "button Swordsmen Squads", "button Tech Tree", "clickat 0 -30", "clickat 20 0", "wait 0.3", "button Bldg Button 4", "wait 0.3");
        Assert.Equal(new[] { "Swordman", "Swordman" }, Workers.Select(w => w.job));
    }

    [Fact]
    public void B11_Flags_pay_build_points_over_time()
    {
        Enconomy_Manager store = Start();
        Play.Place("Flag", 40, 0);
        float bp = store.buildPoints;
        Play.Do("wait 10");
        // A second flag at (40, 0) is accepted, and ten seconds are expected to add exactly 10 BP
        // in all.
        Assert.Equal(bp + 10, store.buildPoints);
    }

    [Fact]
    public void B11_Hitting_a_target_pays_build_points()
    {
        Enconomy_Manager store = Start();
        float bp = store.buildPoints;
        // a ballista bolt dropped onto the map's practice target
        PhotonNetwork.Instantiate("Ballista_Ammo", new Vector3(15, 5, 45), Quaternion.identity, 0).GetComponent<Rigidbody>().isKinematic = false;
        Play.Do("wait 1");
        Assert.Equal(bp + 10, store.buildPoints);
        PhotonNetwork.Instantiate("Ballista_Ammo", new Vector3(25, 5, 45), Quaternion.identity, 0).GetComponent<Rigidbody>().isKinematic = false;
        Play.Do("wait 1");
        Assert.Equal(bp + 20, store.buildPoints);
    }

    [Fact]
    public void Placement_is_refused_when_unaffordable_and_for_a_flag_too_close_to_a_flag()
    {
        Enconomy_Manager store = Start();
        store.lumber = 5;
        // 5 lumber falls short of the warehouse's 30, so the ghost closes and nothing is built.
        Play.Do("button Warehouse", "clickat 20 0", "wait 0.3");
        Assert.False(AssetPlacement.singleton.warehouse.activeSelf);
        Assert.Empty(Play.Built("Warehouse"));
        store.lumber = 100;
        // A flag 20 from the origin flag is refused and costs nothing, while B11 accepts one 40
        // away, so the minimum spacing lies between those distances.
        Play.Place("Flag", 20, 0);
        Assert.Single(Object.FindObjectsOfType<FlagRange>());
        Assert.Equal(100, store.lumber);
        Play.Do("wait 1");
        Assert.Equal("Flags can't be too close to other flags", Hint);
    }

    [Fact]
    public void B12_Unemployed_workers_idle_around_an_own_campfire()
    {
        Start();
        Play.Place("NPC", -20, -20);
        JobAssign worker = Workers.Single();
        // Without a campfire the worker stays within 0.5 of where it was placed.
        Play.Do("wait 5");
        Assert.True(Near(worker, -20, -20, 0.5f));
        Play.Place("CampFire", 20, 10);
        Play.Do("wait 32");
        Assert.True(worker.campfireScript.enabled);
        // The campfire at (20, 10) is 50 from the worker; after 32 seconds it is expected within
        // 11 of the fire.
        Assert.True(Near(worker, 20, 10, 11));
    }
}
