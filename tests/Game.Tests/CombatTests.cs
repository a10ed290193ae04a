// Combat: siege fire, the weapon crew, weapon movement, projectile hits, ammo and bomb making, bomb delivery,
// archers, flags, effects and the prototypes.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class CombatTests
{
    /// <summary>The BP challenge map (own flag at the origin) with resources from the chat cheat.</summary>
    static void Start()
    {
        Play.Challenge();
        Play.Do("press Return", "type addall", "press Return");
    }

    /// <summary>
    /// Single() throws unless exactly one built object has this name, so every caller also asserts
    /// there is exactly one; passing true to GetComponentInChildren lets it find components on
    /// inactive children too.
    /// </summary>
    static T One<T>(string name) { return Play.Built(name).Single().GetComponentInChildren<T>(true); }
    /// <summary>
    /// Gives one entry per built NPC, in the order Play.Built returns them; an NPC without a T
    /// under it yields null, so callers that use Single() on the result expect one worker.
    /// </summary>
    static T[] Workers<T>() { return Play.Built("NPC").Select(n => n.GetComponentInChildren<T>(true)).ToArray(); }
    /// <summary>
    /// Distance on the ground plane only, with height dropped: points (3, 7, 4) and (0, 0, 0) are 5
    /// apart.
    /// </summary>
    static float Flat(Vector3 a, Vector3 b) { return new Vector2(a.x - b.x, a.z - b.z).magnitude; }
    /// <summary>A click on the ground just in front of a unit, where the camera's ray meets its body.</summary>
    static string ClickOn(Component unit) { return "clickat " + unit.transform.position.x + " " + (unit.transform.position.z + 0.3f); }
    /// <summary>
    /// Unity gives instantiated copies the "(Clone)" suffix; FindObjectsOfType skips inactive
    /// objects, so a hidden clone is not counted.
    /// </summary>
    static GameObject[] Clones(string name) { return Object.FindObjectsOfType<Transform>().Where(t => t.name == name + "(Clone)").Select(t => t.gameObject).ToArray(); }


    /// <summary>A weapon at (-5, -20), an AmmoDepot at (10, -30), a worker sent to crew the weapon; returns it loaded.</summary>
    static CatapultScript Crewed(string weapon)
    {
        Start();
        Play.Place("AmmoDepot", 10, -30);
        Play.Place(weapon, -5, -20);
        Play.Place("NPC", 0, -10);
        // Selects the worker where it stands, then right-clicks the weapon to give it the job;
        // nine seconds lets it walk to the depot, take a round and load.
        Play.Do("clickat 0 -10", "clickat -5 -20 right", "wait 9");
        return One<CatapultScript>(weapon);
    }

    /// <summary>A shot of the weapon's kind as FireProjectile launches it, at a point with a velocity.</summary>
    static AmmoScript Shoot(string prefab, Vector3 at, Vector3 velocity)
    {
        GameObject shot = PhotonNetwork.Instantiate(prefab, at, Quaternion.identity, 0);
        Rigidbody rb = shot.GetComponent<Rigidbody>();
        // The prefab may arrive kinematic; physics has to drive the body or the velocity set next
        // would have no effect.
        rb.isKinematic = false;
        rb.velocity = velocity;
        return shot.GetComponent<AmmoScript>();
    }

    /// <summary>Anna's Battle Map game, joined from the menu with resources from the cheat; the player's flag is at (30, 0).</summary>
    static PhotonPlayer JoinAnnasGame()
    {
        Play.Boot();
        PhotonPlayer anna = Play.JoinAnnasGame();
        // Return opens the chat box and the second Return sends the typed cheat, the same three
        // steps Start uses.
        Play.Do("press Return", "type addall", "press Return");
        return anna;
    }

    [Fact]
    public void C1_Selected_weapon_turns_and_fires_lofted_shots_at_single_queued_and_continuous_targets()
    {
        // Crewed leaves the catapult loaded with its crew beside it, so the first order can fire
        // at once.
        CatapultScript cat = Crewed("Catapult");
        Play.Place("WorkShop", 15, 5);
        BuildingStats target = One<BuildingStats>("WorkShop");
        // Select the weapon, then right-click the WorkShop as a single target; two frames let it
        // turn and start the firing animation.
        Play.Do("clickat -5 -20", "clickat 15 5 right", "frames 2");
        Vector3 to = target.transform.position - cat.transform.position;
        // The vertical part of the offset is dropped, so only the heading is compared and the
        // weapon's tilt does not count.
        Assert.InRange(Vector3.Angle(cat.transform.forward, new Vector3(to.x, 0, to.z)), 0, 5);
        Assert.True(cat.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Firing"));
        // A single target is used up by its shot, and the weapon stays unable to fire until the
        // crew reloads it.
        Assert.False(cat.isLoaded || cat.canFire);
        Assert.Empty(cat.targetLocations);
        Play.Do("wait 0.5");
        AmmoScript shot = Assert.Single(Object.FindObjectsOfType<AmmoScript>());
        float top = 0;
        // Unity's overloaded equality reports the shot as null once it has been destroyed on
        // impact; until then the loop records the highest point of its arc frame by frame.
        while (shot != null) { top = Mathf.Max(top, shot.transform.position.y); Engine.Frame(); }
        // A peak of 15 to 25 units shows a lofted arc rather than a flat shot.
        Assert.InRange(top, 15, 25);
        Assert.True(target.hitPoints < 100);
        Assert.True(Flat(Clones("Explosion").Single().transform.position, target.transform.position) < 5);

        // Holding LeftShift queues both right-clicks instead of replacing the target; Continuous
        // Fire then keeps cycling through the queue.
        Play.Do("hold LeftShift", "clickat 10 -5 right", "clickat -20 5 right", "release LeftShift", "button Continuous Fire");
        Assert.Equal(new[] { 10f, -20f }, cat.targetLocations.Select(t => Mathf.Round(t.position.x)));
        // Two markers for the queued targets plus the one left from the WorkShop shot.
        Assert.Equal(3, cat.targetMarkerList.Count(m => m.marker.activeSelf && m.projector.enabled));   // the fired one stays
        Assert.True(cat.continuousFire);
        Play.Do("wait 4");
        // After one continuous shot the target fired at moves from the front to the back of the
        // queue, so the order flips; a further shot restores it.
        Assert.Equal(new[] { -20f, 10f }, cat.targetLocations.Select(t => Mathf.Round(t.position.x)));
        Play.Do("wait 7");
        Assert.Equal(new[] { 10f, -20f }, cat.targetLocations.Select(t => Mathf.Round(t.position.x)));
        // C2 shows a fresh depot with 5 catapult rounds when only ballista ammo has been drawn, so
        // three catapult rounds have gone to this crew's reloads.
        Assert.Equal(2, One<AmmoDepot>("AmmoDepot").ammoCat);
        // A click on empty ground deselects the weapon, which hides the projectors but leaves the
        // markers active.
        Play.Do("clickat 40 -40", "frames 2");
        Assert.All(cat.targetMarkerList, m => Assert.False(m.projector.enabled));
        // Stop, given while the weapon is selected, clears the queue and deactivates every marker.
        Play.Do("clickat -5 -20", "button Stop");
        Assert.Empty(cat.targetLocations);
        Assert.All(cat.targetMarkerList, m => Assert.False(m.marker.activeSelf));
        Play.NoExceptions();
    }

    [Fact]
    public void C2_Crew_fetches_ammo_of_the_weapons_kind_carries_it_and_loads_the_weapon_after_each_shot()
    {
        // A ballista is used here so that ammo of the weapon's kind can be told apart from the
        // depot's catapult stock.
        CatapultScript ballista = Crewed("Ballista");
        AmmoDepot depot = One<AmmoDepot>("AmmoDepot");
        WeaponsReloadJobScript crew = Workers<WeaponsReloadJobScript>().Single();
        Assert.Equal("Weapons", Workers<JobAssign>().Single().job);
        Assert.True(crew.enabled);
        // The crew has already taken one ballista round for the first load, leaving 4, while the
        // catapult count is untouched.
        Assert.Equal(new[] { 5, 4 }, new[] { depot.ammoCat, depot.ammoBallista });
        // The depot's visual rounds follow the count: with 4 left, the fifth slot (index 4) is
        // hidden.
        Assert.False(depot.ammoBallistList[4].activeSelf);
        Assert.True(ballista.isLoaded && ballista.canFire && ballista.loadedAmmoGO.activeSelf);
        Assert.True(Flat(crew.transform.position, ballista.loadingPoint.transform.position) < 2);
        // The carried round is hidden again once it has been loaded into the weapon.
        Assert.False(crew.transform.Find("Ballista Ammo").gameObject.activeSelf);

        // One shot at (10, 0); three seconds later the crew is carrying the next round, taken from
        // the depot (4 to 3).
        Play.Do("clickat -5 -20", "clickat 10 0 right", "wait 3");
        Assert.False(ballista.isLoaded);
        Assert.True(crew.hasAmmo && crew.transform.Find("Ballista Ammo").gameObject.activeSelf);
        Assert.Equal(3, depot.ammoBallista);
        Play.Do("wait 4");
        Assert.True(ballista.isLoaded);
        // Reloading a ballista never draws catapult ammo.
        Assert.Equal(5, depot.ammoCat);
        Play.NoExceptions();
    }

    [Fact]
    public void C3_Move_order_drives_the_weapon_along_the_clicked_waypoints_and_it_takes_no_targets_meanwhile()
    {
        Start();
        Play.Place("Catapult", -5, -20);
        Weapon_Move move = One<Weapon_Move>("Catapult");
        CatapultScript cat = move.GetComponent<CatapultScript>();
        // Move puts the weapon into waiting for a destination without moving it.
        Play.Do("clickat -5 -20", "button Move");
        Assert.True(move.waiting && !move.moving);
        // While a move order is pending, the right-click is taken as the destination, not as a
        // target.
        Play.Do("clickat 10 0 right");
        Assert.Empty(cat.targetLocations);
        Assert.True(move.moving && !move.waiting);
        // A plain right-click during the drive adds neither a waypoint nor a target; the weapon
        // still ends near (10, 0) below.
        Play.Do("wait 2", "clickat -20 0 right");
        Assert.Empty(cat.targetLocations);
        Assert.Single(move.waypoints);
        Play.Do("wait 10");
        Assert.True(Flat(move.transform.position, new Vector3(10, 0, 0)) <= 1);
        Assert.False(move.moving);
        // With LeftShift held, each right-click queues a waypoint and the weapon keeps waiting for
        // more, although it has started moving.
        Play.Do("button Move", "hold LeftShift", "clickat 10 10 right", "clickat 0 10 right", "release LeftShift");
        Assert.True(move.waiting && move.moving);
        // A plain right-click adds the last waypoint and ends the waiting, giving three waypoints
        // in all.
        Play.Do("clickat -5 5 right");
        Assert.Equal(3, move.waypoints.Count);
        Assert.False(move.waiting);
        Play.Do("wait 14");
        Assert.True(Flat(move.transform.position, new Vector3(-5, 0, 5)) <= 1);
        Assert.False(move.moving || move.waiting);
        // Once the drive is over, a right-click is a target again.
        Play.Do("clickat 10 -10 right");
        Assert.Single(cat.targetLocations);
        // Deselecting while a move order is pending cancels the waiting.
        Play.Do("button Move", "clickat 40 -40", "frames 2");
        Assert.False(move.waiting);
        Play.NoExceptions();
    }

    [Fact]
    public void C4_A_shot_explodes_where_it_lands_hurting_buildings_workers_and_weapons_in_range_and_pushing_loose_bricks()
    {
        Start();
        Play.Place("Warehouse", 20, 0);
        Play.Place("Ballista", 21, -7);
        Play.Place("NPC", 25, -5);
        // Builds a wall from (5, 10) to (15, 10), ends the wall tool with a right-click and raises
        // the section at (9, 10) by one level.
        Play.Do("button Build Wall", "clickat 5 10", "clickat 15 10", "click right", "clickat 9 10", "button Add Level", "frames 2");
        // Dropped straight down at (22.5, 6, -4.5): ground distances are about 2.55 to the NPC at
        // (25, -5), 2.92 to the Ballista at (21, -7) and 5.15 to the Warehouse centre at (20, 0),
        // so all three are within reach.
        Shoot("Ammo_1", new Vector3(22.5f, 6, -4.5f), Vector3.down * 10);
        Play.Do("wait 1");
        // The Warehouse, farthest away, loses less than one hit point.
        Assert.InRange(One<BuildingStats>("Warehouse").hitPoints, 99, 99.99f);
        Assert.InRange(One<NPCStats>("NPC").health, 1, 99);
        // The knock-down is accepted from either the animator flag or the log line, whichever is
        // seen.
        Assert.True(One<NPCStats>("NPC").GetComponent<Animator>().GetBool("KnockedDown") || Play.Logged("Getting Knocked Down"));
        // Weapons carry NPCStats health like workers, so the blast hurts them the same way.
        Assert.InRange(One<NPCStats>("Ballista").health, 1, 99);
        Assert.Single(Clones("Explosion"));
        Assert.Empty(Object.FindObjectsOfType<AmmoScript>());
        // Counts hits so far, so that the next shot can be checked for adding exactly one.
        int hits = Debug.lines.Count(l => l.Contains("HitNPC"));
        // A single shot touching worker and ground at the same moment must register only one
        // worker hit.
        Shoot("Ammo_1", One<NPCStats>("NPC").transform.position + new Vector3(0.5f, 0.2f, 0), Vector3.down);   // at its feet: worker and ground at once
        Play.Do("wait 1");
        Assert.Equal(hits + 1, Debug.lines.Count(l => l.Contains("HitNPC")));

        // Positions are kept in wallBricks order, so before[i] belongs to the same brick as
        // wallBricks[i].
        List<Vector3> before = Object.FindObjectOfType<WallSync>().wallBricks.Select(b => b.transform.position).ToList();
        // A ballista round dropped onto the raised wall section at (10, 11).
        Shoot("Ballista_Ammo", new Vector3(10, 6, 11), Vector3.down * 10);
        Play.Do("wait 1");
        List<GameObject> bricks = Object.FindObjectOfType<WallSync>().wallBricks;
        // At least one raised brick (y of 1 or more) is thrown more than half a unit.
        Assert.Contains(bricks, b => b.transform.position.y >= 1 && Vector3.Distance(b.transform.position, before[bricks.IndexOf(b)]) > 0.5f);
        // Bricks of the bottom row, below 0.5, do not move at all.
        Assert.All(bricks.Where(b => before[bricks.IndexOf(b)].y < 0.5f), b => Assert.Equal(before[bricks.IndexOf(b)], b.transform.position));
        Play.Do("wait 3");
        Assert.Empty(Clones("Explosion"));
        // Kills the ballista outright; after a further 10.5 seconds no network view of it remains.
        One<NPCStats>("Ballista").DoDamage(100);
        Play.Do("wait 10.5");
        Assert.DoesNotContain(Play.Do("views"), v => v.Contains("Ballista"));
        Play.NoExceptions();
    }

    [Fact]
    public void C5_AmmoDepot_worker_turns_warehouse_stone_and_lumber_into_catapult_and_ballista_ammo()
    {
        Start();
        Play.Place("Warehouse", -15, -25);
        Play.Place("AmmoDepot", 10, -30);
        Play.Place("NPC", 5, -10);
        Enconomy_Manager store = Enconomy_Manager.singleton;
        int stone = store.stone, lumber = store.lumber;
        AmmoDepot depot = One<AmmoDepot>("AmmoDepot");
        // Starting both stocks at 1 makes each crafted round visible as a change of count.
        depot.ammoCat = depot.ammoBallista = 1;
        // Selects the worker and right-clicks the depot to give it the Ammo Depot job.
        Play.Do("clickat 5 -10", "clickat 10 -30 right", "wait 5");
        Assert.Equal("Ammo Depot", Workers<JobAssign>().Single().job);
        AmmoDepotJob worker = Workers<AmmoDepotJob>().Single();
        Assert.True(worker.hasLoad && worker.transform.Find("Lumber").gameObject.activeSelf);
        // Each trip draws 2 stone and 2 lumber from the warehouse into the worker's load.
        Assert.Equal(new[] { stone - 2, lumber - 2 }, new[] { store.stone, store.lumber });
        Play.Do("wait 5");
        // The first delivery turns the load into one catapult round (1 to 2); ballista stock is
        // unchanged.
        Assert.Equal(new[] { 2, 1 }, new[] { depot.ammoCat, depot.ammoBallista });
        // The visual rounds match the count: the first two are shown, the third is hidden.
        Assert.Equal(new[] { true, true, false }, depot.ammoCatList.Take(3).Select(a => a.activeSelf));
        Assert.False(worker.hasLoad);
        Play.Do("wait 7");
        // The next trip makes a ballista round, so the two kinds are made in turn.
        Assert.Equal(new[] { 2, 2 }, new[] { depot.ammoCat, depot.ammoBallista });
        // Clicking the depot opens its info panel; 1.1 seconds lets the text fill in.
        Play.Do("clickat 10 -30", "wait 1.1");
        Assert.Contains("Catapult Ammo : 2", Play.Obj("Building Info Text").GetComponent<UnityEngine.UI.Text>().text);
        Play.NoExceptions();
    }

    [Fact]
    public void C6_Archers_collect_arrows_move_as_a_group_find_enemies_and_shoot_arrows_that_stick_and_hurt()
    {
        JoinAnnasGame();
        Play.Place("Fletcher", 30, -25);
        Play.Place("NPC", 20, -10);
        Play.Place("NPC", 22, -10);
        // Button 3 on the selected Fletcher trains an archer from one of the placed NPCs; six
        // seconds covers collecting the bow.
        Play.Do("clickat 30 -25", "wait 0.3", "button Bldg Button 3", "wait 6");
        // Only one of the two NPCs has an enabled archer job at this point.
        Archer_Job first = Workers<Archer_Job>().Single(a => a.enabled);
        Assert.True(first.archerReady && first.bowGO.activeSelf);
        // Sends the first archer away to (20, -30) and trains again, so the other NPC becomes the
        // second archer.
        Play.Do(ClickOn(first), "clickat 20 -30 right", "clickat 30 -25", "wait 0.3", "button Bldg Button 3", "wait 6");
        Archer_Job second = Workers<Archer_Job>().Single(a => a != first);
        Assert.True(second.enabled && second.archerReady);
        Archer_Job[] archers = { first, second };
        // Selects both archers with LeftShift and sends them together to (10, -10).
        Play.Do(ClickOn(second), "hold LeftShift", ClickOn(first), "release LeftShift", "clickat 10 -10 right");
        Vector3[] slots = archers.Select(a => a.waypoints.Single()).ToArray();
        // The group is spread into slots one unit either side of the clicked x = 10.
        Assert.Equal(new[] { "(9.0, 0.0, -10.0)", "(11.0, 0.0, -10.0)" }, slots.OrderBy(p => p.x).Select(p => p.ToString()));
        Play.Do("wait 6");
        Assert.All(archers, a => Assert.InRange(Flat(a.transform.position, slots[System.Array.IndexOf(archers, a)]), 0, 1.05f));
        Assert.All(archers, a => Assert.Equal(Archer_Job.ArcherState.guard, a.archerState));

        // The enemy at (10, 10) is about 20 units from both archers, who stand at z = -10.
        Play.Do("spawn Anna NPC_Blue 10 10", "wait 0.5");
        NPCStats enemy = Object.FindObjectsOfType<NPCStats>().Single(s => !s.photonView.isMine);
        Assert.All(archers, a => Assert.Equal(new[] { enemy.gameObject }, a.GetComponentInChildren<Enemy_Detection>().targetList));
        Assert.All(archers, a => Assert.Equal(Archer_Job.ArcherState.attack, a.archerState));
        Play.Do("wait 4");
        // Arrows that hit are reparented to the enemy they hit.
        ArrowScript[] stuck = Clones("Arrow").Where(r => r.transform.parent == enemy.transform).Select(r => r.GetComponent<ArrowScript>()).ToArray();
        Assert.NotEmpty(stuck);
        // A stuck arrow is made kinematic and its script is turned off, so it stays put on the
        // target.
        Assert.All(stuck, r => Assert.True(r.GetComponent<Rigidbody>().isKinematic && !r.enabled));
        // Each stuck arrow costs 10 health: three arrows leave 70.
        Assert.Equal(100 - 10 * stuck.Length, enemy.health);
        // Once the enemy dies, it leaves both target lists and the archers go back to guard.
        enemy.DoDamage(100);
        Play.Do("wait 0.5");
        Assert.All(archers, a => Assert.Empty(a.GetComponentInChildren<Enemy_Detection>().targetList));
        Assert.All(archers, a => Assert.Equal(Archer_Job.ArcherState.guard, a.archerState));
        Play.Do("wait 6");
        // Stuck arrows are removed within six seconds.
        Assert.Empty(Clones("Arrow"));
        Play.NoExceptions();
    }

    [Fact]
    public void C7_BombDepot_worker_fetches_minerals_from_the_warehouse_and_makes_bombs()
    {
        Start();
        Play.Place("Warehouse", -15, -30);
        Play.Place("BombDepot", 0, -30);
        Play.Place("NPC", 5, -10);
        BombDepotScript depot = One<BombDepotScript>("BombDepot");
        // Starting from 2 bombs makes the one made here visible as 3.
        depot.numBombs = 2;
        int minerals = Enconomy_Manager.singleton.minerals;
        Play.Do("clickat 5 -10", "clickat 0 -30 right", "wait 5");
        BombDeliver_Apex maker = Workers<BombDeliver_Apex>().Single();
        Assert.Equal("Bomb Maker", maker.GetComponent<JobAssign>().job);
        Assert.Contains(maker.gameObject, depot.bdNpcs);
        // The bomb maker takes 2 minerals from the warehouse stock per trip.
        Assert.Equal(minerals - 2, Enconomy_Manager.singleton.minerals);
        Assert.True(maker.transform.Find("Minerals").gameObject.activeSelf);
        Play.Do("wait 3");
        // After delivery the depot holds the 2 minerals and the worker's visible load is gone.
        Assert.Equal(2f, depot.minerals);
        Assert.False(maker.gettingMinerals || maker.transform.Find("Minerals").gameObject.activeSelf);
        Play.Do("wait 10");
        // Ten seconds turn the minerals into one bomb; the shown bombs follow the count.
        Assert.Equal(3, depot.numBombs);
        Assert.Equal(3, depot.bombList.Count(b => b.activeSelf));
        Play.Do("clickat 0 -30", "wait 1.1");
        Assert.Contains("Bombs : 3", Play.Obj("Building Info Text").GetComponent<UnityEngine.UI.Text>().text);
        Play.NoExceptions();
    }

    [Fact]
    public void C8_Bomber_picks_up_a_bomb_marks_the_spot_with_the_drop_key_and_a_right_click_and_the_dropped_bomb_explodes()
    {
        Start();
        Play.Place("Warehouse", -15, -30);
        Play.Place("BombDepot", 0, -30);
        Play.Place("Flag", 20, -20);
        Play.Place("CampFire", 24, -15);
        Play.Place("NPC", 5, -10);
        // Button 3 on the selected BombDepot makes the placed NPC a Bomber, who collects a bomb.
        Play.Do("clickat 0 -30", "wait 0.3", "button Bldg Button 3", "wait 5");
        BombDeliver_Apex bomber = Workers<BombDeliver_Apex>().Single();
        Assert.Equal("Bomber", bomber.GetComponent<JobAssign>().job);
        Assert.True(bomber.hasBomb && bomber.transform.Find("Bomb").gameObject.activeSelf);
        // Four bombs are left at the depot after the bomber's pickup.
        Assert.Equal(4, One<BombDepotScript>("BombDepot").numBombs);
        // Selects the bomber through its unit button; B enters drop mode and shows the bomb
        // cursor.
        Play.Do("button NPC Button(Clone)", "press B");
        Assert.True(bomber.dropBomb && bomber.bombCurser.activeSelf && NotificationsManager.singleton.droppingBomb);
        // A right-click places the drop marker at (19, -18) and leaves drop mode.
        Play.Do("clickat 19 -18 right", "wait 0.2");
        BombTrigger marker = Object.FindObjectOfType<BombTrigger>();
        Assert.True(Flat(marker.transform.position, new Vector3(19, 0, -18)) < 0.01f);
        Assert.False(bomber.dropBomb || NotificationsManager.singleton.droppingBomb);
        Play.Do("wait 6");
        // On arrival the bomber removes the marker and leaves the bomb exactly at the marked spot.
        Assert.Null(Object.FindObjectOfType<BombTrigger>());
        BombScript bomb = Object.FindObjectOfType<BombScript>();
        Assert.True(Flat(bomb.transform.position, new Vector3(19, 0, -18)) < 0.01f);
        Assert.False(bomber.hasBomb);
        // The bomb explodes after its fuse; the CampFire at (24, -15) is about 5.83 units from
        // (19, -18) and is damaged.
        Play.Do("wait 2.5");
        Assert.Null(Object.FindObjectOfType<BombScript>());
        Assert.Single(Clones("Explosion"));
        Assert.True(One<BuildingStats>("CampFire").hitPoints < 100);
        Play.Do("wait 2");
        // The flag at (20, -20), about 2.24 units from the blast, is knocked over and lost,
        // leaving only the own flag at the origin.
        Assert.Single(Object.FindObjectsOfType<FlagRange>());
        Play.Do("wait 5");
        // Later the bomber has fetched a new bomb from the depot.
        Assert.True(bomber.hasBomb);
        Play.NoExceptions();
    }

    [Fact]
    public void C9_Flags_show_the_team_colour_and_range_stand_on_physics_grow_with_upgrades_and_are_lost_when_knocked_over()
    {
        Start();
        Play.Place("Flag", 30, -10);
        // The own flag stands at the origin, so x > 1 picks out the flag placed here.
        GameObject flag = Object.FindObjectsOfType<FlagRange>().Single(f => f.transform.position.x > 1).gameObject;
        Flag_Area_Color colors = flag.GetComponent<Flag_Area_Color>();
        // teamNumber counts from 1, so team 1 picks the red object and team 4 the purple one.
        GameObject mine = new[] { colors.redColor, colors.blueColor, colors.yellowColor, colors.purpleColor }[SP_Start.singleton.teamNumber - 1];
        // Only the object of the player's own colour is active.
        Assert.Equal(new[] { mine }, new[] { colors.redColor, colors.blueColor, colors.yellowColor, colors.purpleColor }.Where(c => c.activeSelf));
        Assert.Same(mine.transform.Find("Flag_Area").gameObject, colors.rangeBubble);
        FlagRange range = flag.GetComponent<FlagRange>();
        // The projector's orthographic size follows the flag range: 50 at first, 75 after the Flag
        // Range upgrade.
        Assert.Equal(50f, colors.rangeBubble.GetComponent<Projector>().orthographicSize);
        Assert.Contains(flag, AssetPlacement.singleton.myFlagList);
        Rigidbody pole = flag.transform.Find("Pole").GetComponent<Rigidbody>();
        // The pole stands on real physics, so a blast can knock it over.
        Assert.False(pole.isKinematic || flag.GetComponent<Flag_RB_Toggle>().enabled);
        Play.Do("button Tech Tree", "button Flag Range", "button Tech Tree", "wait 0.3");
        Assert.Equal(75f, range.flagRange);
        Assert.Equal(75f, colors.rangeBubble.GetComponent<Projector>().orthographicSize);
        // Opening the Build Menu shows the range bubble; closing it hides it again.
        Play.Do("button Build Menu", "frames 2");
        Assert.True(colors.rangeBubble.activeInHierarchy);
        Play.Do("button Build Menu", "frames 2");
        Assert.False(colors.rangeBubble.activeInHierarchy);

        // An explosion one unit from the flag throws the pole more than a unit from its upright
        // spot at (30, 1.5, -10).
        PhotonNetwork.Instantiate("Explosion", new Vector3(29, 1, -10), Quaternion.identity, 0);
        Play.Do("wait 1");
        Assert.True(Vector3.Distance(pole.position, new Vector3(30, 1.5f, -10)) > 1);
        Play.Do("wait 2");
        // Unity's overloaded equality reports the destroyed flag as null; only the own flag's
        // FlagRange remains.
        Assert.True(flag == null);
        Assert.Single(Object.FindObjectsOfType<FlagRange>());
        Play.NoExceptions();
    }

    static Rigidbody Loose(string name, Vector3 at)
    {
        // A plain body with a non-kinematic Rigidbody, so blasts can push it.
        return Scenes.Body(name, null, at, Vector3.one).AddComponent<Rigidbody>();
    }

    [Fact]
    public void C10_Blasts_push_loose_bodies_and_turn_hinges_the_fire_trap_light_glows_then_fades_and_effects_clean_up()
    {
        // the prototypes' blast corner: the dropped rock explodes where it lands (ExplosiveTest)
        Play.Boot();
        Play.Do("load Prototypes");
        Rigidbody crate = Play.Obj("Crate").GetComponent<Rigidbody>();
        HingeJoint hinge = Play.Obj("Gate").GetComponent<HingeJoint>();
        Vector3 was = crate.position;
        Play.Do("button Drop Rock", "wait 1");
        Rigidbody rock = Play.Obj("Rock").GetComponent<Rigidbody>();
        Assert.True(Vector3.Distance(crate.position, was) > 1);
        // A hinge turned by the blast has its axis square to both the vertical and the
        // rock-to-gate direction.
        Assert.True(Vector3.Angle(hinge.axis, Vector3.Cross(Vector3.up, hinge.transform.position - rock.position)) < 10);
        Play.NoExceptions();

        Start();
        Play.Place("Fire Trap", 15, -15);
        Light light = One<Light>("Fire Trap");
        Play.Do("wait 3");
        // The Fire Trap light is near full range at three seconds and has started fading, down to
        // between 1 and 8, at 8.5 seconds.
        Assert.InRange(light.range, 8, 10);
        Play.Do("wait 5.5");
        Assert.True(light.GetComponent<FireTrapLight>().startFade);
        Assert.InRange(light.range, 1, 8);

        crate = Loose("Crate", new Vector3(-10, 0.5f, -10));
        hinge = Scenes.Body("Gate", null, new Vector3(-12, 1, -10), Vector3.one).AddComponent<HingeJoint>();
        // The gate's own body is kinematic, so the blast can turn it on the hinge but not carry it
        // away.
        hinge.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        // Shot at (-11, 5, -11): the crate at (-10, -10) is about 1.41 units away; the gate lies
        // along (-1, 0, 1) from the shot, so its axis should be near up × (-1, 0, 1) = (1, 0, 1).
        AmmoScript shot = Shoot("Ammo_1", new Vector3(-11, 5, -11), Vector3.down * 10);
        // The trail is held before impact, as the shot itself is destroyed when it explodes.
        GameObject trail = shot.conTrail;
        Play.Do("wait 1.5");
        Assert.True(Flat(crate.position, new Vector3(-10, 0, -10)) > 1);
        Assert.True(Vector3.Angle(hinge.axis, Vector3.Cross(Vector3.up, new Vector3(-1, 0, 1))) < 10);
        // On impact the trail is detached and stops emitting so that its particles can fade; it is
        // destroyed later.
        Assert.True(trail.transform.parent == null && !trail.GetComponent<ParticleSystem>().enableEmission);
        Play.Do("wait 2");
        Assert.Empty(Clones("Explosion"));
        Play.Do("wait 7");
        Assert.True(trail == null);
        Play.NoExceptions();
    }

    [Fact]
    public void C11_Prototypes_fire_on_space_solve_trajectories_move_the_target_and_trade_bombs_at_the_depot()
    {
        Play.Boot();
        Play.Do("load Prototypes", "frames 1");
        GameObject launcher = Play.Obj("Launcher");
        Animator anim = launcher.GetComponent<Animator>();
        // The launcher stays in its Firing state while Space is held and goes back to Idle when it
        // is released.
        Play.Do("hold Space", "frames 2");
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Firing"));
        Play.Do("release Space", "frames 2");
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Idle"));

        TrajectoryCalculator calc = launcher.GetComponent<TrajectoryCalculator>();
        // Switching the toggle on and off runs the solver once, which stores the high-arc angle in
        // calc.angle.
        Play.Do("toggle Solve Trajectory on", "toggle Solve Trajectory off");
        // Passing false asks for the other, low-arc solution of the same shot.
        float low = calc.CalculateAngle(calc.xDist, calc.yDist, calc.velocity, false);
        Assert.True(calc.angle > Mathf.PI / 4 && low < Mathf.PI / 4);
        // With v² = 400 and g = 9.81 both angles give range 400 sin 2θ / 9.81 = 30, since sin 2θ =
        // 30 · 9.81 / 400 = 0.73575, one angle on each side of 45°.
        Assert.All(new[] { calc.angle, low }, a => Assert.Equal(30, 400 * Mathf.Sin(2 * a) / 9.81f, 2));

        // The target moves to the mouse point (10, 20), lifted to y = 0.1, and the launcher turns
        // to face it.
        Play.Do("mouseat 10 20", "button Move Target");
        Transform target = Play.Obj("Target").transform;
        Assert.True(Vector3.Distance(target.position, new Vector3(10, 0.1f, 20)) < 0.01f);
        Assert.InRange(Vector3.Angle(launcher.transform.forward, target.position - launcher.transform.position), 0, 0.1f);

        Rigidbody box = Play.Obj("Box").GetComponent<Rigidbody>();
        Play.Do("wait 2");
        // The box's centre of mass sits at its pivot.
        Assert.Equal(box.transform.position, box.worldCenterOfMass);
        Assert.True(Play.Logged("I'm working"));
        // The shuffled list holds 0 to 3, each once.
        Assert.Equal(new[] { 0, 1, 2, 3 }, Object.FindObjectOfType<RandomNumTest>().numberList.OrderBy(n => n));
        GameVariables.explodeDamMod = 2;
        // The field set here is read back through the ExlodeDamMod property.
        Assert.Equal(2, GameVariables.ExlodeDamMod);

        Play.Do("wait 3");
        // The prototype bomber has collected a bomb and the depot shows 4 left.
        Assert.True(Play.Obj("Bomber").GetComponent<BombDropping>().hasBomb);
        Assert.Equal(4, Play.Obj("Bomb Depot").GetComponent<BombDepotScript>().numBombs);

        Play.NoExceptions();
        Play.Do("load Main Menu");
        // Loading the main menu unloads the prototype scene, but the Dont Destroy object survives.
        Assert.NotNull(Play.Obj("Dont Destroy"));
        Assert.Null(Play.Obj("Launcher"));
    }

    // ---------- rules the jobs rest on ----------

    [Fact]
    public void Out_of_range_target_is_kept_but_not_fired_at()
    {
        CatapultScript cat = Crewed("Catapult");
        // Target at (-5, 30), 50 units from the weapon at (-5, -20), is out of reach: it is logged
        // and kept, and the weapon stays loaded and idle without firing.
        Play.Do("clickat -5 -20", "clickat -5 30 right", "wait 1");
        Assert.True(Play.Logged("Can't Hit Target"));
        Assert.True(cat.isLoaded && cat.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Idle"));
        Assert.Single(cat.targetLocations);
        Assert.Empty(Object.FindObjectsOfType<AmmoScript>());
    }

    [Fact]
    public void Crew_waits_at_an_empty_depot_follows_its_moved_weapon_and_quits_when_the_weapon_is_gone()
    {
        CatapultScript cat = Crewed("Catapult");
        AmmoDepot depot = One<AmmoDepot>("AmmoDepot");
        WeaponsReloadJobScript crew = Workers<WeaponsReloadJobScript>().Single();
        // With the depot empty, the crew goes there after the shot and waits at the loading point.
        depot.ammoCat = 0;
        Play.Do("clickat -5 -20", "clickat 10 0 right", "wait 8");
        Assert.True(crew.atDepot && !crew.hasAmmo);
        Assert.True(Flat(crew.transform.position, depot.loadingPoint.transform.position) < 2);
        // Restocking one round is noticed within 0.6 seconds, and the depot is back to 0.
        depot.ammoCat = 1;
        Play.Do("wait 0.6");
        Assert.True(crew.hasAmmo);
        Assert.Equal(0, depot.ammoCat);
        // The crew follows the weapon to its new place at (-12, -10) and loads it there.
        Play.Do("clickat -5 -20", "button Move", "clickat -12 -10 right", "wait 8");
        Assert.True(Flat(cat.transform.position, new Vector3(-12, 0, -10)) <= 1);
        Assert.True(cat.isLoaded && !crew.hasAmmo);
        // Once the weapon is destroyed, the crew becomes Unemployed, turns the job off and hides
        // any carried ammo.
        Object.Destroy(cat.gameObject);
        Play.Do("wait 0.6");
        Assert.Equal("Unemployed", crew.GetComponent<JobAssign>().job);
        Assert.False(crew.enabled || crew.transform.Find("Catapult Ammo").gameObject.activeSelf);
    }

    [Fact]
    public void Detection_keeps_living_enemy_workers_in_its_radius_only()
    {
        PhotonPlayer anna = JoinAnnasGame();
        Play.Place("NPC", 20, -10);
        Play.Place("NPC", 22, -10);
        Enemy_Detection eyes = Workers<Enemy_Detection>()[0];
        // With radius 10 around either placed worker, the dead NPC at (20, -2) and the enemy
        // Catapult at (14, -10) are both in range, yet neither is listed.
        eyes.GetComponent<SphereCollider>().radius = 10;
        GameObject dead = PhotonServer.Instantiate(anna, "NPC_Blue", new Vector3(20, 0, -2), Quaternion.identity);
        dead.GetComponentInChildren<NPCStats>().dead = true;
        PhotonServer.Instantiate(anna, "Catapult", new Vector3(14, 0, -10), Quaternion.identity);
        Play.Do("frames 2");
        Assert.Empty(eyes.targetList);
        // Enemy workers at x = 5 and x = 15: only the one at 15, 5 to 7 units away, falls inside
        // the radius.
        NPCStats[] enemies = new[] { 5, 15 }.Select(x => PhotonServer.Instantiate(anna, "NPC_Blue", new Vector3(x, 0, -10), Quaternion.identity)
            .GetComponentInChildren<NPCStats>()).ToArray();
        Play.Do("frames 2");
        Assert.Equal(new[] { enemies[1].gameObject }, eyes.targetList);
        // Moving the x = 5 enemy to x = 13 brings it into range, so both are now listed.
        enemies[0].transform.position = new Vector3(13, 0, -10);
        Play.Do("frames 2");
        Assert.Equal(2, eyes.targetList.Count);
        enemies[1].DoDamage(100);
        // One enemy has died and the other has moved out of range, so the list empties.
        enemies[0].transform.position = new Vector3(0, 0, -10);
        Play.Do("frames 2");
        Assert.Empty(eyes.targetList);
    }

    [Fact]
    public void Patrolling_archer_stops_to_shoot_enemies_and_lets_go_of_one_gone_mid_shot()
    {
        JoinAnnasGame();
        Play.Place("Fletcher", 30, -25);
        Play.Place("NPC", 20, -10);
        Play.Do("clickat 30 -25", "wait 0.3", "button Bldg Button 3", "wait 6");
        Archer_Job archer = Workers<Archer_Job>().Single();
        // P starts a patrol with no waypoints, and the enemy spawned at the archer's spot is
        // attacked at once.
        Play.Do(ClickOn(archer), "press P", "spawn Anna NPC_Blue 20 -10", "wait 0.5");
        Assert.Equal(Archer_Job.ArcherState.attack, archer.archerState);   // patrol with no waypoints yet
        // The enemy dies before the first arrow is loosed, and the archer lets go of the firing
        // flag.
        Object.FindObjectsOfType<NPCStats>().Single(s => !s.photonView.isMine).DoDamage(100);   // dies before the first arrow
        Play.Do("frames 2");
        Assert.False(archer.NPCAnim.GetBool("ArcherFire"));
        // Two waypoints are queued with LeftShift; the archer stops its nav agent to shoot the
        // second enemy.
        Play.Do("spawn Anna NPC_Blue 20 -12", "hold LeftShift", "clickat 10 -20 right", "clickat 20 -30 right", "release LeftShift", "wait 3");
        Assert.Equal(2, archer.waypoints.Count);
        Assert.True(archer.archerState == Archer_Job.ArcherState.attack && archer.navAgent.isStopped);
        Assert.True(Play.Logged("Launching Projectile"));
        // Progress within the current loop of Archer Fire, or 0 in any other state.
        System.Func<float> clip = () => archer.NPCAnim.GetCurrentAnimatorStateInfo(0).IsName("Archer Fire") ? archer.NPCAnim.GetCurrentAnimatorStateInfo(0).normalizedTime % 1 : 0;
        // Steps up to 200 frames until the clip reaches 0.485 to 0.495 of its loop.
        for (int i = 0; i < 200 && (clip() < 0.485f || clip() >= 0.495f); i++) Engine.Frame();
        Play.Do("leave Anna", "frames 5");   // Anna leaves just before the arrow is loosed
        Play.NoExceptions();
    }

    [Fact]
    public void Another_players_bomb_explodes_here_but_only_she_sends_its_explosion()
    {
        JoinAnnasGame();
        // The bomb Anna spawns explodes and is gone here within three seconds, but no Explosion
        // view is created on this side.
        Play.Do("spawn Anna Bomb 20 -10", "wait 3");
        Assert.Null(Object.FindObjectOfType<BombScript>());
        Assert.DoesNotContain(Play.Do("views"), v => v.Contains("Explosion"));
        Play.NoExceptions();
    }

    [Fact]
    public void Group_move_lays_the_selected_units_out_in_rows_around_the_point()
    {
        Start();
        Play.Place("Barracks", -20, 0);
        // Five NPCs placed in a row at x = -10, -7, -4, -1 and 2.
        for (int i = 0; i < 5; i++) Play.Place("NPC", -10 + 3 * i, -10);
        Play.Do("clickat -20 0", "wait 0.3");
        // Each press on the selected Barracks trains one swordsman, five in all.
        for (int i = 0; i < 5; i++) Play.Do("button Bldg Button 3", "wait 0.3");
        Swordsman[] swords = Workers<Swordsman>();
        Assert.All(swords, s => Assert.True(s.enabled && s.transform.Find("Sword").gameObject.activeSelf));
        foreach (Swordsman s in swords) s.selectScript.selected = true;   // as a drag box selects them
        Play.Do("clickat 10 10 right");
        Vector3[] slots = swords.Select(s => s.waypoints.Single()).ToArray();
        // Around the clicked (10, 10) the slots lie two units apart in rows at z = 11 and z = 9,
        // across x = 8, 10 and 12, with (12, 11) left empty; they are compared sorted as strings.
        Assert.Equal(new[] { "(10.0, 0.0, 11.0)", "(10.0, 0.0, 9.0)", "(12.0, 0.0, 9.0)", "(8.0, 0.0, 11.0)", "(8.0, 0.0, 9.0)" },
            slots.Select(p => p.ToString()).OrderBy(p => p));
        Play.Do("wait 10");
        // Each swordsman ends within 1.05 units of its own slot.
        Assert.All(swords, s => Assert.InRange(Flat(s.transform.position, slots[System.Array.IndexOf(swords, s)]), 0, 1.05f));
    }
}
