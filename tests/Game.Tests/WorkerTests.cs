/*
 * Drives workers the way a player does on the challenge map. Start loads a challenge and fills the
 * stores with the addall cheat. Hire places an NPC and assigns it with a click on the worker and a
 * right click on a workplace. Until polls a condition in quarter-second waits. The tests then
 * check jobs, carrying, deliveries, tree regrowth, animation, damage and death, team colours,
 * networked workers, patrols, upgrades and what happens when a mill or warehouse is missing. They
 * share the scene singletons and the static WareHouse drop-off events, which one test subscribes
 * to and then detaches again.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class WorkerTests
{
    // The challenge map (own flag at the origin) with resources from the "addall" cheat. The grove lies at x -50..-25,
    // z 38..53 (saplings at (-30, 53) and (-25, 53)), the quarry at (40, -35), a mine build point at (30, 25).
    static Enconomy_Manager Start(string challenge = "BP")
    {
        Play.Challenge(challenge);
        Play.Do("press Return", "type addall", "press Return");
        return Enconomy_Manager.singleton;
    }

    static T Nearest<T>(float x, float z) where T : Component
    {
        // Compares squared distances to (x, 0, z). First throws if no T exists in the scene.
        return Object.FindObjectsOfType<T>().OrderBy(c => (c.transform.position - new Vector3(x, 0, z)).sqrMagnitude).First();
    }
    static string Text(string name) { return Play.Obj(name).GetComponent<Text>().text; }
    /// <summary>
    /// Uses the full 3D distance to a point at height 0, so the object's own height counts against
    /// d.
    /// </summary>
    static bool Near(Component c, float x, float z, float d) { return (c.transform.position - new Vector3(x, 0, z)).magnitude <= d; }
    /// <summary>
    /// Checks only animator layer 0.
    /// </summary>
    static bool State(Component c, string name) { return c.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(name); }

    /// <summary>As a player: the worker is clicked (selected), then the workplace at "x z" right clicked.</summary>
    static void Assign(JobAssign worker, string at)
    {
        Vector3 p = worker.transform.position;
        // The worker is clicked at its own x and z to select it. The 0.3 s waits let the selection
        // and then the job assignment take effect.
        Play.Do("clickat " + p.x + " " + p.z, "wait 0.3", "clickat " + at + " right", "wait 0.3");
    }

    /// <summary>Places a worker at (x, z) and sends it to the workplace at "at".</summary>
    static JobAssign Hire(float x, float z, string at)
    {
        Play.Place("NPC", x, z);
        // Picks whichever worker is closest to the spot, so a test must not already have another
        // worker nearer to it.
        JobAssign worker = Nearest<JobAssign>(x, z);
        Assign(worker, at);
        return worker;
    }

    static bool Until(Func<bool> done, float seconds)
    {
        // At most one wait per quarter second: 15 s allows up to 60 waits. The final call to done
        // counts a condition first met on the last wait.
        for (float t = 0; t < seconds && !done(); t += 0.25f) Play.Do("wait 0.25");
        return done();
    }

    [Fact]
    public void N1_Right_clicking_a_workplace_puts_the_selected_worker_to_its_job_and_the_panel_counts_it()
    {
        Start();
        Play.Place("Warehouse", -5, 20);
        Play.Place("WorkShop", -25, 25);
        Play.Place("AmmoDepot", 20, 0);
        Play.Place("BombDepot", 20, 15);
        Play.Place("Fletcher", -20, 0);
        Play.Place("Construction Yard", -20, -20);
        Play.Place("Catapult", 10, -25);
        Play.Place("Mine", 26, 20);
        // Nine workplaces: grove, workshop, quarry, mine build point, ammo depot, bomb depot,
        // catapult, fletcher and construction yard.
        string[] at = { "-40 43", "-25 25", "40 -35", "30 25", "20 0", "20 15", "10 -25", "-20 0", "-20 -20" };
        // Workers go at x -12, -9, ... 12 along z -8. Sorting by x below pairs w[i] with at[i].
        for (int i = 0; i < at.Length; i++) Play.Place("NPC", -12 + 3 * i, -8);
        JobAssign[] w = Object.FindObjectsOfType<JobAssign>().OrderBy(j => j.transform.position.x).ToArray();
        for (int i = 0; i < at.Length; i++) Assign(w[i], at[i]);
        // The job names follow the order of at; the catapult gives the job "Weapons".
        Assert.Equal(new[] { "Lumber", "Lumber Mill", "Stone", "Miner", "Ammo Depot", "Bomb Maker", "Weapons", "Fletcher", "Weapon Builder" },
            w.Select(j => j.job));
        // Each job must switch on its own script, while the campfire script stays off for every
        // worker.
        Behaviour[] scripts = { w[0].lumberScript, w[1].workShopScript, w[2].stoneScript, w[3].mineralHavest, w[4].ammoJob,
            w[5].bombDeliverScript, w[6].weaponReloadJob, w[7].fletcherScript, w[8].cyScript };
        Assert.All(scripts, s => Assert.True(s.enabled));
        Assert.All(w, j => Assert.False(j.campfireScript.enabled));
        Assert.Equal(at.Length, NPCManager.singleton.npcJobList.Count(j => j.jobTitle != "Unemployed"));
        // The quarry's panel must count the one stone worker against a limit of one.
        Play.Do("clickat 40 -35", "wait 0.3");
        Assert.Equal("Quarry", Text("Building Name"));
        Assert.Contains("Workers: 1 / 1", Text("Building Info Text"));
    }

    [Fact]
    public void N2_Lumberjack_brings_lumber_to_the_mill_and_the_mill_worker_carries_it_to_the_warehouse()
    {
        Enconomy_Manager store = Start("Lumber");
        Play.Place("Warehouse", -5, 20);
        Play.Place("WorkShop", -25, 25);
        JobAssign cutter = Hire(-15, 10, "-40 43"), miller = Hire(-12, 10, "-25 25");
        WorkShop mill = Object.FindObjectOfType<WorkShop>();
        int lumber = store.lumber;
        Assert.Equal("Lumber", cutter.job);
        Assert.Equal("Lumber Mill", miller.job);
        // A lumberjack carries 2 lumber per trip.
        Assert.True(Until(() => cutter.lumberScript.load == 2, 15));
        Assert.True(Until(() => mill.lumber > 0 || miller.workShopScript.lumber > 0, 10));
        // By the time the mill has lumber, the cutter has handed over its whole load.
        Assert.Equal(0, cutter.lumberScript.load);
        Assert.True(Until(() => store.lumber > lumber, 10));
        Play.Do("frames 1");
        // The warehouse gains exactly the 2 lumber, and the mill worker is empty again.
        Assert.Equal(lumber + 2, store.lumber);
        Assert.Equal(0, miller.workShopScript.lumber);
        // The challenge counter counts the delivered lumber toward 30.
        Assert.Equal("Collected : 2 / 30", Text("Challenge Counter"));
        // At least three deliveries' worth (6) must arrive within 20 s.
        Assert.True(Until(() => store.lumber >= lumber + 6, 20));
    }

    [Fact]
    public void N3_Stone_worker_mines_the_quarry_and_carries_stone_to_the_warehouse()
    {
        Enconomy_Manager store = Start("Stone");
        Play.Place("Warehouse", 25, -25);
        int stone = store.stone;
        JobAssign worker = Hire(15, -15, "40 -35");
        Assert.Equal("Stone", worker.job);
        Assert.True(Until(() => worker.stoneScript.load > 0, 15));
        // Half a second lets the carried stone model appear.
        Play.Do("wait 0.5");
        Assert.True(worker.GetComponent<NPC_Carry>().stone.activeSelf);
        Assert.True(Until(() => store.stone > stone, 10));
        Play.Do("frames 1");
        // The counter must equal all stone gained since the hire, not just one trip.
        Assert.Equal("Collected : " + (store.stone - stone) + " / 30", Text("Challenge Counter"));
        Assert.Equal(0, worker.stoneScript.load);
    }

    [Fact]
    public void N4_Miner_loads_at_the_mine_and_carries_minerals_to_the_warehouse()
    {
        Enconomy_Manager store = Start("Minerals");
        Play.Place("Warehouse", 15, 5);
        Play.Place("Mine", 26, 20);
        int minerals = store.minerals;
        JobAssign miner = Hire(10, -5, "30 25");
        Assert.Equal("Miner", miner.job);
        Assert.True(Until(() => miner.mineralHavest.hasLoad, 15));
        Assert.True(miner.GetComponent<NPC_Carry>().minerals.activeSelf);
        Assert.True(Until(() => store.minerals > minerals, 10));
        Play.Do("frames 1");
        // A miner brings 2 minerals per trip.
        Assert.Equal(minerals + 2, store.minerals);
        Assert.Equal("Collected : 2 / 30", Text("Challenge Counter"));
        // The miner quits and is sent back to the mine. After the Mineral Carry upgrade, its next
        // load is 3.
        store.buildPoints = 1000;
        Play.Do("button Quit Job", "wait 1", "clickat 30 25 right", "wait 0.3");
        Play.Do("button Tech Tree", "button Mineral Carry", "button Tech Tree");
        Assert.True(Until(() => miner.mineralHavest.hasLoad, 15));
        Assert.Equal(3, miner.mineralHavest.mineralAmount);
    }

    [Fact]
    public void N5_Warehouse_shows_its_stock_and_a_destroyed_one_loses_a_share_while_workers_turn_to_the_next()
    {
        Enconomy_Manager store = Start("Stone");
        Play.Place("Warehouse", 25, -25);
        Play.Place("Warehouse", 5, -35);
        JobAssign worker = Hire(15, -15, "40 -35");
        int stone = store.stone;
        Assert.True(Until(() => store.stone > stone, 20));
        Play.Do("clickat 25 -25", "wait 0.3");
        // The warehouse panel shows the shared stone total followed by a line break.
        Assert.Contains("Stone : " + store.stone + "\n", Text("Building Info Text"));
        BuildingStats first = Nearest<WareHouse>(25, -25).GetComponent<BuildingStats>();
        int lumber = store.lumber, minerals = store.minerals;
        // Destroying one of the two warehouses takes a quarter of the lumber and minerals, rounded
        // down: 1000 would become 750.
        first.HitByExplosion(1000);
        Play.Do("wait 3.5");
        Assert.True(first == null);
        Assert.Equal(Mathf.FloorToInt(lumber * 0.75f), store.lumber);
        Assert.Equal(Mathf.FloorToInt(minerals * 0.75f), store.minerals);
        stone = store.stone;
        // The stone worker keeps its job and delivers to the remaining warehouse.
        Assert.True(Until(() => store.stone > stone, 25));
        Assert.Equal("Stone", worker.job);
    }

    [Fact]
    public void N6_A_cut_tree_shrinks_grows_back_and_registers_once_again()
    {
        Start();
        Play.Place("WorkShop", -25, 25);
        TreeScript tree = Nearest<TreeScript>(-30, 38), sapling = Nearest<TreeScript>(-25, 53);
        Tree_List trees = Tree_List.singleton;
        Assert.False(sapling.registered);
        // At the start, 22 trees are registered, and the saplings are not among them.
        Assert.Equal(22, trees.treeList.Count);
        Hire(-15, 10, "-30 38");
        // Once cut, a tree shrinks below a tenth of its scale and leaves the tree list.
        Assert.True(Until(() => tree.transform.localScale.x < 0.1f, 10));
        Play.Do("wait 0.5");
        Assert.False(tree.registered);
        Assert.DoesNotContain(tree.gameObject, trees.treeList);
        // When the tree has grown back it is registered again, at a scale between 0.75 and 0.8. By
        // then the sapling is registered too.
        Assert.True(Until(() => tree.registered, 20));
        Assert.True(sapling.registered);
        Assert.InRange(tree.transform.localScale.x, 0.75f, 0.8f);
        Assert.Contains(tree.gameObject, trees.treeList);
        // 24 info entries, each for a different tree, so a tree that registers again gets no
        // second entry.
        Assert.Equal(24, trees.treeInfoList.Count);
        Assert.Equal(24, trees.treeInfoList.Select(i => i.tree).Distinct().Count());
    }

    [Fact]
    public void N6_A_tree_grown_back_and_cut_again_shrinks_again()
    {
        Start();
        TreeScript tree = Nearest<TreeScript>(-45, 38);
        for (int cut = 0; cut < 2; cut++)
        {
            // Two cut and regrow cycles on the same tree. Each time the tree shrinks to between
            // 0.05 and 0.2, and growth ends with Tree_Growth disabled, full scale and the static
            // prefab shown.
            tree.HarvestTree();
            Play.Do("wait 1");
            Assert.InRange(tree.transform.localScale.x, 0.05f, 0.2f);
            Assert.False(tree.registered);
            Assert.True(Until(() => !tree.GetComponent<Tree_Growth>().enabled, 25));
            Assert.Equal(Vector3.one, tree.transform.localScale);
            Assert.True(tree.registered && tree.GetComponent<Tree_Growth>().staticPrefab.activeSelf);
        }
        // After two regrowths the info list still holds 24 entries.
        Assert.Equal(24, Tree_List.singleton.treeInfoList.Count);
    }

    [Fact]
    public void A_lumberjack_finding_every_tree_cut_waits_for_one_to_grow_back()
    {
        Start();
        Play.Place("WorkShop", -25, 25);
        JobAssign cutter = Hire(-15, 10, "-40 43");
        Assert.True(Until(() => cutter.lumberScript.load > 0, 15));
        // Every tree is cut while the lumberjack works. It delivers what it carries, finds no
        // registered tree, and must load again once a tree grows back.
        foreach (TreeScript tree in Object.FindObjectsOfType<TreeScript>()) tree.HarvestTree();
        Assert.True(Until(() => cutter.lumberScript.load == 0, 15));
        Play.Do("wait 2");
        Assert.DoesNotContain(Object.FindObjectsOfType<TreeScript>(), t => t.registered);
        Assert.True(Until(() => cutter.lumberScript.load > 0, 25));
        Play.NoExceptions();
    }

    [Fact]
    public void N7_Worker_body_follows_its_agent_runs_free_walks_loaded_shows_its_load_and_is_knocked_down()
    {
        Start();
        Play.Place("WorkShop", -25, 25);
        JobAssign worker = Hire(-15, 10, "-40 43");
        NPC_Carry carry = worker.GetComponent<NPC_Carry>();
        NavMeshAgent agent = worker.GetComponent<NPC_Follow>().navAgent;
        Play.Do("wait 1");
        // Walking out, the worker shows the axe but no lumber, with agent speed 5 and an animator
        // Speed above 4.
        Assert.True(carry.axe.activeSelf && !carry.lumber.activeSelf);
        Assert.Equal(5f, agent.speed);
        Assert.True(worker.GetComponent<Animator>().GetFloat("Speed") > 4f);
        // The body stays within 1.5 m of a point one metre below the agent.
        Assert.True((worker.transform.position - agent.transform.position + Vector3.up).magnitude < 1.5f);
        Assert.True(Until(() => worker.lumberScript.load > 0, 15));
        Play.Do("wait 0.6");
        // Loaded, it swaps the axe for the lumber, plays Heavy Carry and slows to 3.5.
        Assert.True(carry.lumber.activeSelf && !carry.axe.activeSelf);
        Assert.True(State(worker, "Heavy Carry"));
        Assert.Equal(3.5f, agent.speed);
        Assert.True(Until(() => worker.lumberScript.load == 0, 15));
        Play.Do("wait 1");
        Assert.False(State(worker, "Heavy Carry"));
        // The explosion stops the agent. The worker is knocked down, getting up after 0.5 s, and
        // idle and moving again after another second.
        worker.GetComponent<NPCStats>().HitByExplosion();
        Play.Do("frames 2");
        Assert.True(State(worker, "Knocked Down") && agent.isStopped);
        Play.Do("wait 0.5");
        Assert.True(State(worker, "Getting Up") && agent.isStopped);
        Play.Do("wait 1");
        Assert.True(State(worker, "Idle"));
        Assert.False(agent.isStopped);
    }

    [Fact]
    public void N8_Worker_is_hurt_knocked_down_and_dies_leaving_its_job_and_is_removed_after_ten_seconds()
    {
        Start();
        Play.Place("Warehouse", 25, -25);
        JobAssign worker = Hire(15, -15, "40 -35");
        NPCStats stats = worker.GetComponent<NPCStats>();
        NPC_Audio voice = worker.GetComponent<NPC_Audio>();
        BuildingStats quarry = GameObject.Find("Quarry").GetComponent<BuildingStats>();
        Assert.Equal(1, quarry.curWorkers);
        stats.DoDamage(30);
        // 30 damage leaves 70 health.
        Assert.Equal(70, stats.health);
        stats.HitByExplosion();
        // The explosion plays the injury clip.
        Assert.True(voice.audioSource.isPlaying && voice.audioSource.clip == voice.injury);
        Play.Do("wait 2");
        // 80 more damage kills the worker. It leaves its job, the quarry's worker count and the
        // NPC list, and its scripts are switched off.
        stats.DoDamage(80);
        Play.Do("frames 2");
        Assert.True(stats.dead && State(worker, "Dead"));
        Assert.Equal(voice.death, voice.audioSource.clip);
        Assert.Equal("Unemployed", worker.job);
        Assert.False(worker.stoneScript.enabled || worker.enabled || worker.GetComponent<ClickToSelect>().enabled);
        Assert.Equal(0, quarry.curWorkers);
        Assert.DoesNotContain(worker.gameObject, NPCManager.singleton.npcList);
        // The body is still there 9 s after death and gone by 10.5 s.
        Play.Do("wait 9");
        Assert.False(worker == null);
        Play.Do("wait 1.5");
        Assert.True(worker == null);
    }

    [Fact]
    public void N9_Workers_are_placed_and_painted_in_the_team_colour()
    {
        Start();
        Play.Place("NPC", 10, -10);
        int team = SP_Start.singleton.teamNumber;
        // TeamColors is indexed from 0 while team numbers start at 1.
        string color = Scenes.TeamColors[team - 1];
        Assert.Equal("NPC_" + color, NPC_Color_Selection.singleton.NPCToPlace.name);
        NPC_Colors colors = Object.FindObjectOfType<NPC_Colors>();
        Assert.Equal(team, colors.teamNumber);
        // The prefab name, every body material and the minimap icon all carry the team colour's
        // name.
        Assert.All(colors.npcBody.GetComponent<SkinnedMeshRenderer>().sharedMaterials, m => Assert.Equal(color + " NPC", m.name));
        Assert.Equal(color + " Icon", colors.miniMapIcon.GetComponent<MeshRenderer>().sharedMaterial.name);
    }

    [Fact]
    public void N10_Another_players_worker_is_culled_to_its_look()
    {
        Play.Boot();
        Play.JoinAnnasGame();
        // Spawns a blue worker owned by another player in the joined game.
        Play.Do("spawn Anna NPC_Blue 30 5", "frames 2");
        JobAssign remote = Object.FindObjectOfType<JobAssign>();
        Assert.False(remote.photonView.isMine);
        // The remote worker keeps only its animator and colours. Control, navigation, audio,
        // selection and button scripts are off.
        Assert.False(remote.enabled || remote.GetComponent<NPC_Follow>().enabled || remote.GetComponent<NPC_Follow>().navAgent.enabled);
        Assert.False(remote.GetComponent<ClickToSelect>().enabled || remote.GetComponent<NPC_Audio>().enabled);
        Assert.False(remote.GetComponent<Selection_Button_Assign>().enabled);
        Assert.True(remote.GetComponent<Animator>().enabled && remote.GetComponent<NPC_Colors>().enabled);
    }

    [Fact]
    public void N11_A_selected_unit_patrols_between_its_waypoints()
    {
        Enconomy_Manager store = Start();
        store.buildPoints = 1000;
        Play.Place("Barracks", 20, 0);
        Play.Place("NPC", 10, -10);
        // Swordsmen are researched, then the barracks' first button trains one. The unit must
        // reach (20, 5) within 8 s.
        Play.Do("button Tech Tree", "button Swordsmen", "button Tech Tree", "clickat 20 0", "wait 0.3", "button Bldg Button 1", "wait 0.3");
        Swordsman unit = Object.FindObjectOfType<Swordsman>();
        Assert.True(unit.enabled && Until(() => Near(unit, 20, 5, 1.5f), 8));
        // The unit's button selects it, and P starts patrol.
        Play.Do("button NPC Button(Clone)", "press P");
        Assert.True(unit.patrol);
        // The second waypoint is added with Shift held, so both markers stay.
        Play.Do("clickat 0 -15 right", "hold LeftShift", "clickat 15 -25 right", "release LeftShift", "frames 2");
        Assert.Equal(2, unit.waypoints.Count);
        Assert.All(unit.markerList, m => Assert.True(m.activeSelf));
        // The unit must reach both waypoints in turn on two laps.
        for (int lap = 0; lap < 2; lap++)
        {
            Assert.True(Until(() => Near(unit, 0, -15, 1.5f), 15));
            Assert.True(Until(() => Near(unit, 15, -25, 1.5f), 15));
        }
        Play.Do("press P");
        Assert.False(unit.patrol);
    }

    [Fact]
    public void N12_Older_movers_walk_their_ways_and_the_chopped_tree_falls()
    {
        Play.Boot();
        Play.Do("load Prototypes", "frames 1");
        GameObject bomber = Play.Obj("Bomber");
        NPC_Animation animation = bomber.GetComponent<NPC_Animation>();
        // In the Prototypes scene, the bomber starts out carrying a bomb and walking to the bomb
        // depot, with animator Speed 3.
        Assert.True(bomber.GetComponent<NPC_Carry>().bomb.activeSelf && bomber.GetComponent<NPC_Mecanim>().isCarrying);
        Assert.Equal(Play.Obj("Bomb Depot").transform.position, bomber.GetComponent<NavMeshAgent>().destination);
        Assert.Equal(NPC_Animation.MoveState.Walk, animation.moveState);
        Assert.Equal(3f, bomber.GetComponent<Animator>().GetFloat("Speed"));

        EnemyMovementTest mover = Play.Obj("Enemy").GetComponent<EnemyMovementTest>();
        // The enemy's destination must switch to wp2 and then back to wp1.
        Assert.True(Until(() => mover.navAgent.destination == mover.wp2.transform.position, 5));
        Assert.True(Until(() => mover.navAgent.destination == mover.wp1.transform.position, 6));
        Assert.NotNull(mover.GetComponent<EVROVIO.GroupPathing>());
        // Later the bomber stands at (-40, 27), idle with Speed 0.
        Assert.True(Near(bomber.transform, -40, 27, 1.5f));
        Assert.Equal(NPC_Animation.MoveState.Idle, animation.moveState);
        Assert.Equal(0f, bomber.GetComponent<Animator>().GetFloat("Speed"));

        ChopTreeDown chop = Play.Obj("Tree").GetComponent<ChopTreeDown>();
        Rigidbody trunk = chop.treeCol.GetComponent<Rigidbody>();
        // Chopping plays the tree sound, swaps the colliders and sets the trunk spinning as a
        // non-kinematic body.
        Play.Do("button Chop Tree", "frames 1");
        Assert.True(chop.treeAudio.isPlaying && !chop.parentCol.enabled && chop.treeCol.enabled && !chop.fallDown);
        Assert.False(trunk.isKinematic);
        Assert.NotEqual(Vector3.zero, trunk.angularVelocity);
        Play.NoExceptions();
    }

    [Fact]
    public void Wood_carry_upgrade_lets_lumberjacks_carry_more()
    {
        Enconomy_Manager store = Start();
        store.buildPoints = 1000;
        Play.Place("WorkShop", -25, 25);
        JobAssign cutter = Hire(-15, 10, "-40 43");
        // The cutter quits and is sent back to the grove. After the Wood Carry upgrade, its next
        // load is 3 instead of 2.
        Play.Do("button Quit Job", "wait 1", "clickat -40 43 right", "wait 0.3");
        Play.Do("button Tech Tree", "button Wood Carry", "button Tech Tree");
        Assert.True(Until(() => cutter.lumberScript.load > 0, 15));
        Assert.Equal(3, cutter.lumberScript.load);
    }

    [Fact]
    public void A_full_workplace_refuses_a_worker_until_the_mill_workers_upgrade_opens_a_place()
    {
        Enconomy_Manager store = Start();
        store.buildPoints = 1000;
        Play.Place("WorkShop", -25, 25);
        // The workshop takes one worker, so the second is refused and its mill script stays off.
        JobAssign first = Hire(-15, 10, "-25 25"), second = Hire(-12, 10, "-25 25");
        Assert.Equal("Lumber Mill", first.job);
        Assert.Equal("Unemployed", second.job);
        Assert.False(second.workShopScript.enabled);
        // The Lumber Mill Workers upgrade raises the limit to 2, both for this workshop and for
        // workshops built later.
        Play.Do("button Tech Tree", "button Lumber Mill Workers", "button Tech Tree");
        Assign(second, "-25 25");
        Assert.Equal("Lumber Mill", second.job);
        Play.Do("clickat -25 25", "wait 0.3");
        Assert.Contains("Workers: 2 / 2", Text("Building Info Text"));
        Play.Place("WorkShop", 20, 25);
        Assert.Equal(2, Nearest<WorkShop>(20, 25).GetComponent<BuildingStats>().maxWorkers);
    }

    [Fact]
    public void Workers_without_a_mill_or_warehouse_are_let_go_and_a_mill_worker_waits_for_a_warehouse()
    {
        Enconomy_Manager store = Start();
        JobAssign cutter = Hire(-15, 10, "-40 43");
        Play.Do("wait 1");
        // With no mill, the lumberjack is let go and the hint names the missing mill.
        Assert.Equal("No Lumber Mill Built", Text("Hint"));
        Assert.Equal("Unemployed", cutter.job);
        Assert.False(cutter.lumberScript.enabled);
        JobAssign digger = Hire(15, -15, "40 -35");
        // The quarry worker is let go once it finds no warehouse, and the quarry's count drops to
        // 0.
        Assert.True(Until(() => Text("Hint") == "No Warehouse Built", 10));
        Assert.Equal("Unemployed", digger.job);
        Assert.Equal(0, GameObject.Find("Quarry").GetComponent<BuildingStats>().curWorkers);
        Play.Place("WorkShop", -25, 25);
        JobAssign miller = Hire(-12, 10, "-25 25");
        WorkShop mill = Object.FindObjectOfType<WorkShop>();
        // The mill keeps its 5 lumber while there is no warehouse. Once one is placed, all 5
        // arrive and the mill is empty.
        mill.lumber = 5;
        Play.Do("wait 5");
        Assert.Equal("Lumber Mill", miller.job);
        Assert.Equal(5, mill.lumber);
        Play.Place("Warehouse", -5, 20);
        int lumber = store.lumber;
        Assert.True(Until(() => store.lumber == lumber + 5, 15));
        Assert.Equal(0, mill.lumber);
    }

    [Fact]
    public void Online_an_ammo_worker_with_only_another_players_warehouse_or_depot_is_let_go()
    {
        Play.Boot();
        // Hints are switched on so the missing-warehouse hint can be read.
        Play.Do("button Settings", "toggle Show Hints on", "button Close");
        Play.JoinAnnasGame();
        // The other player's warehouse does not count: the ammo worker is let go.
        Play.Do("press Return", "type addall", "press Return", "spawn Anna Warehouse 0 20");
        Play.Place("AmmoDepot", 30, -25);
        JobAssign worker = Hire(20, -10, "30 -25");
        Assert.Equal("Unemployed", worker.job);
        Assert.Equal("No Warehouse Built", Text("Hint"));
        Assert.Equal(0, Nearest<AmmoDepot>(30, -25).GetComponent<BuildingStats>().curWorkers);
        // Placing an own warehouse does not call the worker back; it stays where it was until
        // reassigned.
        Play.Place("Warehouse", 20, -30);
        Play.Do("wait 3");
        Assert.True(Near(worker, 20, -10, 1));
        Assign(worker, "30 -25");
        Assert.Equal("Ammo Depot", worker.job);
        // The other player's depot is no refuge: when the own depot is destroyed, the worker is
        // let go.
        Play.Do("spawn Anna AmmoDepot 0 -20", "wait 1");
        Nearest<AmmoDepot>(30, -25).GetComponent<BuildingStats>().HitByExplosion(1000);
        Play.Do("wait 4");
        Assert.Equal("Unemployed", worker.job);
        Play.NoExceptions();
    }

    [Fact]
    public void Workers_go_on_while_a_build_menu_ghost_is_out()
    {
        Start();
        Play.Place("WorkShop", -25, 25);
        Play.Place("Mine", 26, 20);
        Play.Place("BombDepot", 20, 0);
        Play.Place("Catapult", -5, -20);
        Play.Place("NPC", -20, -5);
        Hire(-15, 10, "-40 43");
        Hire(-12, 10, "-25 25");
        Hire(0, -10, "-5 -20");
        // a warehouse and an AmmoDepot placed slowly, while the mill worker and the crew wait for them
        Play.Do("button Warehouse", "mouseat 0 15", "wait 1", "clickat 5 10", "button AmmoDepot", "mouseat 5 -35", "wait 1", "clickat 10 -30");
        Hire(15, -15, "40 -35");
        Hire(10, -5, "30 25");
        Hire(18, -8, "20 0");
        Hire(5, -15, "10 -30");
        Play.Do("wait 5");
        int lumber = 0, stone = 0, minerals = 0;
        // Counters hooked to the static drop-off events record every delivery during the ghost
        // phase below.
        WareHouse.Lumber onLumber = n => lumber += n;
        WareHouse.Stone onStone = n => stone += n;
        WareHouse.Minerals onMinerals = n => minerals += n;
        WareHouse.dropOffLumber += onLumber;
        WareHouse.dropOffStone += onStone;
        WareHouse.dropOffMinerals += onMinerals;
        AmmoDepot depot = Object.FindObjectOfType<AmmoDepot>();
        BombDepotScript bombs = Object.FindObjectOfType<BombDepotScript>();
        int ammo = depot.ammoCat + depot.ammoBallista, made = bombs.numBombs;
        // a further warehouse by Ctrl+click (its ghost stays out), then a campfire's ghost by the unemployed worker
        Play.Do("hold LeftControl", "button Warehouse", "clickat -30 -5", "wait 1", "release LeftControl", "click right");
        Play.Do("button CampFire", "mouseat -25 -10", "wait 1", "press Escape", "wait 30");
        // The handlers are removed before the assertions, so a failing assertion cannot leave them
        // attached to the static events for later tests.
        WareHouse.dropOffLumber -= onLumber;
        WareHouse.dropOffStone -= onStone;
        WareHouse.dropOffMinerals -= onMinerals;
        // During those 30 s, every chain must still have worked: all three resources delivered,
        // the catapult loaded, and ammo and bombs made.
        Assert.True(lumber > 0 && stone > 0 && minerals > 0);
        Assert.True(Object.FindObjectOfType<CatapultScript>().isLoaded);
        Assert.True(depot.ammoCat + depot.ammoBallista > ammo);
        Assert.True(bombs.numBombs > made);
        Play.NoExceptions();
    }
}
