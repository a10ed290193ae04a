// Walls: wall mode, laying a wall node to node, the placeholder, levels, the brick pool, brick life,
// the end of the setup, and the older wall builders.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class WallTests
{
    /// <summary>
    /// Every wall test that lays walls on the live map starts here. W3 expects 100 stone while only
    /// a first node is down, so each cost below is counted from 100.
    /// </summary>
    static void Map()
    {
        Play.Challenge();
    }

    /// <summary>
    /// Reads the economy singleton's field at each use, so every assertion sees the count after the
    /// latest payment.
    /// </summary>
    static int Stone { get { return Enconomy_Manager.singleton.stone; } }
    /// <summary>
    /// Searched afresh at each use. It is null until a segment is paid for, and W5 relies on that
    /// when a refused segment leaves no wall.
    /// </summary>
    static WallSync Wall { get { return Object.FindObjectOfType<WallSync>(); } }
    /// <summary>
    /// Keeps only active bricks whose height matches y, so Course(0) is the ground course and
    /// Course(1) the next. Bricks sent back to the pool drop out, and the order follows wallBricks.
    /// </summary>
    static List<GameObject> Course(float y) { return Wall.wallBricks.Where(b => b.activeInHierarchy && Mathf.Approximately(b.transform.position.y, y)).ToList(); }
    /// <summary>
    /// Single throws if no brick or more than one brick lies within 1 cm. The z of 5 matches the
    /// segments laid from (5, 5) to (15, 5).
    /// </summary>
    static GameObject BrickAt(float x, float y) { return Wall.wallBricks.Single(b => Vector3.Distance(b.transform.position, new Vector3(x, y, 5)) < 0.01f); }

    /// <summary>
    /// Allows 1 mm of difference and puts both vectors in the failure message.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 0.001f, expected + " != " + actual); }

    static void NoWallExceptions()
    {
        // Only logged exceptions that mention Wall or Brick fail the test; any other exception in
        // the log is ignored here.
        Assert.DoesNotContain(Debug.lines, l => l.StartsWith("Exception") && (l.Contains("Wall") || l.Contains("Brick")));
    }

    /// <summary>A 10 m segment from (5, 5) to (15, 5) (a half brick and five bricks), then a second course.</summary>
    static void TwoCourses()
    {
        // After this, stone is 89: 100 less 5 for the ground course and 6 for the second. The
        // right click leaves wall mode, and the click at (9, 5) opens the wall's panel so Add
        // Level can be pressed.
        Play.Do("button Build Wall", "clickat 5 5", "clickat 15 5", "click right", "clickat 9 5", "button Add Level", "frames 2");
    }

    [Fact]
    public void W1_Wall_button_starts_wall_mode_and_right_click_ends_it()
    {
        Map();
        Play.Do("button Build Wall", "mouseat 5 5");
        Assert.True(NotificationsManager.singleton.wallBuildMode);
        Assert.True(Play.Shown("Wall Cursor") && Play.Shown("Brick PlaceHolder"));
        // The cursor sits on the ground (y 0) under the mouse point (5, 5).
        Assert.Equal(new Vector3(5, 0, 5), Play.Obj("Wall Cursor").transform.position);
        Assert.NotNull(Wall);
        Play.Do("click right");
        Assert.False(NotificationsManager.singleton.wallBuildMode);
        Assert.False(Play.Shown("Wall Cursor") || Play.Shown("Brick PlaceHolder"));
        // With wall mode off, a click on the ground must not create a node.
        Play.Do("clickat 5 5");
        Assert.Null(Play.Obj("WallNode(Clone)"));
    }

    [Fact]
    public void W2_Lay_a_wall_node_to_node_near_the_flag_with_pool_bricks_paid_once()
    {
        Map();
        // The pool refills over time (W5 counts eight new bricks in 2 s), so waiting first gives
        // the segment enough pool bricks to draw from.
        Play.Do("wait 3");
        List<Transform> pool = Play.Obj("Wall Manager").transform.Cast<Transform>().ToList();
        Play.Do("button Build Wall", "clickat 5 5", "clickat 15 5");
        // The first node is free, and the 10 m segment costs 5 stone: 100 to 95.
        Assert.Equal(95, Stone);
        // A half brick sits at the start, x 5. Full bricks follow with centres 2 m apart, from 6.5
        // to 14.5.
        Assert.Equal(new[] { 5f, 6.5f, 8.5f, 10.5f, 12.5f, 14.5f }, Wall.wallBricks.Select(b => b.transform.position.x));
        Assert.All(Wall.wallBricks, b =>
        {
            // Each brick must be one of the pool children captured before laying, now parented to
            // the wall, kinematic and on the ground.
            Assert.Contains(b.transform, pool);
            Assert.Same(Wall.transform, b.transform.parent);
            Assert.True(b.activeInHierarchy && b.GetComponent<Rigidbody>().isKinematic && b.GetComponent<BrickScript>().onGround);
            Assert.Equal(new Vector3(b.transform.position.x, 0, 5), b.transform.position);
        });
        // The 6 m segment from (15, 5) to (15, 11) costs 3 (95 to 92) and adds three bricks,
        // making nine. The click at (80, 80) adds no node, so NodeList stays at 3.
        Play.Do("clickat 15 11", "clickat 80 80", "frames 2");
        Assert.Equal(92, Stone);
        Assert.Equal(3, Object.FindObjectOfType<WallBuilder_3>().NodeList.Count);
        Assert.Equal(9, Wall.wallBricks.Count);
    }

    [Fact]
    public void W3_Placeholder_previews_the_segment_and_refuses_it_across_the_flag()
    {
        Map();
        // The first node at (-5, 0) with the mouse at (5, 0) makes a segment that runs across the
        // own flag at the origin.
        Play.Do("button Build Wall", "clickat -5 0", "mouseat 5 0", "frames 2");
        Transform holder = Play.Obj("Brick PlaceHolder").transform;
        Assert.Equal(new Vector3(0.5f, 0, 0), holder.position);
        Assert.Equal(5f, holder.localScale.z);
        Assert.False(holder.GetComponent<WallPlacementFeedback>().canPlace);
        // The refused click plays the error sound, lays no second node and charges nothing.
        Play.Do("clickat 5 0");
        Assert.True(UI_Audio.singleton.error.isPlaying);
        Assert.Single(Object.FindObjectOfType<WallBuilder_3>().NodeList);
        Assert.Equal(100, Stone);
        // A segment from (-5, 0) to (-5, 10) stays clear of the flag, so it is allowed and costs
        // 5.
        Play.Do("mouseat -5 10", "frames 2");
        Assert.True(holder.GetComponent<WallPlacementFeedback>().canPlace);
        Play.Do("clickat -5 10");
        Assert.Equal(95, Stone);
    }

    [Fact]
    public void W4_Wall_panel_adds_levels_a_course_at_a_time()
    {
        Map();
        Play.Do("button Build Wall", "clickat 5 5", "clickat 15 5", "click right");
        // The Levels panel only appears after the finished wall is clicked.
        Assert.DoesNotContain("Levels: Levels : 1", Play.Do("texts"));
        Play.Do("clickat 9 5");
        Assert.Contains("Levels: Levels : 1", Play.Do("texts"));
        Play.Do("button Add Level", "frames 2");
        Assert.Contains("Levels: Levels : 2", Play.Do("texts"));
        // The second course costs 6 stone: 95 to 89.
        Assert.Equal(89, Stone);
        // The second course is offset by half a brick against the ground course: centres 5.5 to
        // 13.5, then an end piece at 15.
        Assert.Equal(new[] { 5.5f, 7.5f, 9.5f, 11.5f, 13.5f, 15f }, Course(1).Select(b => b.transform.position.x));
        Play.Do("button Add Level", "frames 2");
        Assert.Contains("Levels: Levels : 3", Play.Do("texts"));
        // 89 - 6 = 83 for the third course.
        Assert.Equal(83, Stone);
        Assert.Equal(6, Course(2).Count);
        // A click away from the wall hides the panel.
        Play.Do("clickat 30 30");
        Assert.DoesNotContain(Play.Do("texts"), t => t.StartsWith("Levels"));
    }

    [Fact]
    public void Levels_stop_at_the_wall_maximum_and_when_stone_runs_short()
    {
        Map();
        TwoCourses();
        // With 6 stone, Add Level is refused: the level stays at 2 and nothing is charged.
        Enconomy_Manager.singleton.stone = 6;
        Play.Do("button Add Level", "frames 2");
        Assert.Contains("Levels: Levels : 2", Play.Do("texts"));
        Assert.Equal(6, Stone);
        Enconomy_Manager.singleton.stone = 100;
        // Six presses, but the count stops at level 6. Only four courses are charged at 6 stone
        // each, so 100 - 24 = 76.
        for (int i = 0; i < 6; i++) Play.Do("button Add Level", "frames 2");
        Assert.Contains("Levels: Levels : 6", Play.Do("texts"));
        Assert.Equal(100 - 4 * 6, Stone);
        // Course(5) is the sixth course, at height 5, with its full six bricks.
        Assert.Equal(6, Course(5).Count);
    }

    [Fact]
    public void W5_Brick_pool_refills_and_a_segment_past_the_stone_is_refused()
    {
        Map();
        Transform pool = Play.Obj("Wall Manager").transform;
        int start = pool.childCount;
        Play.Do("wait 2");
        // Two seconds add eight bricks to the pool.
        Assert.Equal(start + 8, pool.childCount);
        Enconomy_Manager.singleton.stone = 5;
        // The segment costs 5 (see W2), yet with exactly 5 stone it is refused. No wall is
        // created, stone is unchanged and wall mode ends.
        Play.Do("button Build Wall", "clickat 5 5", "clickat 15 5", "frames 2");
        Assert.Contains("Hint: Not Enough Bricks", Play.Do("texts"));
        Assert.Equal(5, Stone);
        Assert.Null(Wall);
        Assert.False(NotificationsManager.singleton.wallBuildMode);
    }

    [Fact]
    public void W6_Upper_course_settles_and_a_knocked_off_brick_returns_to_the_pool()
    {
        Map();
        TwoCourses();
        // The new upper course starts non-kinematic, so it can still settle.
        Assert.All(Course(1), b => Assert.False(b.GetComponent<Rigidbody>().isKinematic));
        GameObject top = BrickAt(5.5f, 1), under = BrickAt(5, 0);
        foreach (Rigidbody body in Wall.GetComponentsInChildren<Rigidbody>())
            body.AddExplosionForce(20, new Vector3(5.5f, 1, 7), 3, 0, ForceMode.Impulse);   // a blast beside the wall's end
        Play.Do("wait 1");
        // The thrown top brick must end below 0.6 m and pushed past z 4.
        Assert.True(top.transform.position.y < 0.6f && top.transform.position.z < 4);
        // The ground brick under it has not moved yet.
        Assert.Equal(new Vector3(5, 0, 5), under.transform.position);
        // After six more seconds, both the thrown brick and the brick under it are inactive, back
        // under Wall Manager and out of wallBricks. The rest of the upper course is kinematic.
        Play.Do("wait 6");
        Assert.All(new[] { top, under }, b =>
        {
            Assert.False(b.activeSelf);
            Assert.Equal("Wall Manager", b.transform.parent.name);
            Assert.DoesNotContain(b, Wall.wallBricks);
        });
        Assert.Equal(5, Course(1).Count);
        Assert.All(Course(1), b => Assert.True(b.GetComponent<Rigidbody>().isKinematic));
        Assert.Equal(5, Course(0).Count);
    }

    [Fact]
    public void Settled_courses_stay_whole()
    {
        Map();
        TwoCourses();
        // A third course is added and then left for 15 s. All three courses must keep six bricks,
        // and no brick may be flagged for clean-up.
        Play.Do("button Add Level", "wait 15");
        Assert.Equal(new[] { 6, 6, 6 }, new[] { Course(0).Count, Course(1).Count, Course(2).Count });
        Assert.All(Wall.wallBricks, b => Assert.False(b.GetComponent<BrickScript>().needsCleanUp));
    }

    [Fact]
    public void W7_End_of_setup_hides_flag_ranges_and_setup_panel_and_stops_the_walls()
    {
        Map();
        // A second flag at (30, 0), so two range bubbles are checked.
        Play.Do("button Flag", "clickat 30 0", "wait 1");
        TwoCourses();
        Flag_Area_Color[] flags = Object.FindObjectsOfType<Flag_Area_Color>();
        Assert.Equal(2, flags.Length);
        Assert.All(flags, f => Assert.True(f.rangeBubble.activeInHierarchy));
        // End Setup hides the bubbles and the setup panel, disables the wall's WallHeight and
        // closes the Levels panel.
        Play.Do("button End Setup", "frames 2");
        Assert.All(flags, f => Assert.False(f.rangeBubble.activeInHierarchy));
        Assert.False(Play.Shown("Setup Panel"));
        Assert.False(Wall.GetComponent<WallHeight>().enabled);
        Assert.DoesNotContain(Play.Do("texts"), t => t.StartsWith("Levels"));
        // Toggling wall build directly after setup must leave wall mode off.
        NotificationsManager.singleton.ToggleWallBuild();
        Assert.False(NotificationsManager.singleton.wallBuildMode);
        NoWallExceptions();
    }

    // ---------- W8: the older wall builders, in the Old Walls scene, each switched on by its button ----------

    static T OldWalls<T>() where T : MonoBehaviour
    {
        // Boots the game, loads the Old Walls scene and presses the button named after T, then
        // returns the first T found.
        Play.Boot();
        Play.Do("load Old Walls", "button " + typeof(T).Name);
        return Object.FindObjectOfType<T>();
    }

    [Fact]
    public void W8_WallBuilder_2_0_drags_a_segment_of_network_bricks_in_wall_mode()
    {
        WallBuilder_2_0 builder = OldWalls<WallBuilder_2_0>();
        // A drag from (5, 5) to (13, 5) in wall mode builds one segment. Releasing the button
        // turns build mode off in both the builder and the notifications manager.
        Play.Do("button Build Wall", "mouseat 5 5", "hold Mouse0", "mouseat 13 5", "release Mouse0", "frames 2");
        Assert.True(Play.Logged("Starting Wall Build") && Play.Logged("Turning Off Build Mode"));
        Assert.False(builder.buildMode || NotificationsManager.singleton.wallBuildMode);
        WallLayerScript segment = Play.Obj("Segment_0").GetComponent<WallLayerScript>();
        BrickRepair[] bricks = segment.GetComponentsInChildren<BrickRepair>();
        Assert.Equal(5, bricks.Length);
        Assert.Equal(new[] { 0, 1, 2, 3, 4 }, bricks.Select(b => b.brickID));
        // Each brick must be kinematic and carry a network view id above 1000.
        Assert.All(bricks, b => Assert.True(b.GetComponent<Rigidbody>().isKinematic && b.gameObject.GetPhotonView().viewID > 1000));
        // The first brick's centre is at (6.05, 0.525, 5), within 1 mm.
        Near(new Vector3(6.05f, 0.525f, 5), bricks[0].transform.position);
        Assert.Equal(5, segment.brickPositionList.Count);
        // Reporting a moved brick flags its index in the segment and marks that brick to be picked
        // up.
        bricks[2].BrickMoved();
        Assert.True(segment.brickMoved[2] && bricks[2].pickMeUp);
        Play.Do("button End Setup");
        // End Setup records one streaming entry per brick of the segment: five.
        Assert.Equal(5, segment.GetComponent<BrickStreaming>().ChildData.Count);
        NoWallExceptions();
    }

    [Fact]
    public void W8_WallBuilder_lays_dragged_courses_drops_crossing_bricks_and_BrickSelection_marks_bricks()
    {
        WallBuilder builder = OldWalls<WallBuilder>();
        // B enters build mode, and the First Brick preview follows the mouse at height 0.525.
        Play.Do("press B", "mouseat 5 5", "frames 2");
        Transform first = Play.Obj("First Brick").transform;
        Near(new Vector3(5, 0.525f, 5), first.position);
        Play.Do("hold Mouse0", "mouseat 13 5", "release Mouse0", "frames 2");
        Assert.False(builder.buildMode);
        // After the drag, the preview is parked at y -1000.
        Assert.Equal(-1000f, first.position.y);
        Transform course = Play.Obj("Layer_0").transform;
        // The 8 m drag gives four bricks 2.1 m apart. The x values are rounded to 0.1: 5, 7.1,
        // 9.2, 11.3.
        Assert.Equal(new[] { 5f, 7.1f, 9.2f, 11.3f }, course.Cast<Transform>().Select(b => Mathf.Round(b.position.x * 10) / 10));
        Assert.All(course.Cast<Transform>(), b =>
        {
            Assert.True(b.GetComponent<OverLap>().onGround && b.gameObject.layer == 0 && !b.GetComponent<Collider>().isTrigger);
            Assert.InRange(b.position.y, 0.5f, 0.53f);   // dropped onto the ground
        });
        // A plain click selects only the clicked brick and turns it red.
        Play.Do("clickat 7.1 5");
        BrickSelection[] marks = course.GetComponentsInChildren<BrickSelection>();
        Assert.Equal(new[] { false, true, false, false }, marks.Select(m => m.selected));
        Assert.Equal(Color.red, marks[1].GetComponent<Renderer>().material.GetColor("_Color"));
        // A Shift+click on the last brick leaves all four selected, including the ones in between.
        Play.Do("hold LeftShift", "clickat 11.3 5", "release LeftShift");
        Assert.All(marks, m => Assert.True(m.selected));
        // a second course across the first: the bricks that overlap go (OverLap)
        Play.Do("press B", "mouseat 9.2 1", "hold Mouse0", "mouseat 9.2 9", "frames 2", "release Mouse0", "frames 2");
        Assert.Equal(new[] { 5f, 7.1f, 11.3f }, course.Cast<Transform>().Select(b => Mathf.Round(b.position.x * 10) / 10));
        // The crossing removes both overlapping bricks: 9.2 from Layer_0 and 5.2 from Layer_1,
        // leaving z 1, 3.1 and 7.3.
        Assert.Equal(new[] { 1f, 3.1f, 7.3f }, Play.Obj("Layer_1").transform.Cast<Transform>().Select(b => Mathf.Round(b.position.z * 10) / 10));
        NoWallExceptions();
    }

    [Fact]
    public void W8_WallBuilder_PM_lays_a_course_from_its_button()
    {
        OldWalls<WallBuilder_PM>();
        // No B press is needed: the scene's button already puts WallBuilder_PM in build mode. The
        // drag matches the one in the test above and also gives four bricks.
        Play.Do("mouseat 5 5", "hold Mouse0", "mouseat 13 5", "release Mouse0", "frames 2");
        Assert.False(WallBuilder_PM.buildMode);
        Assert.Equal(4, Play.Obj("Layer_0").transform.childCount);
        Assert.Equal(-1000f, Play.Obj("First Brick").transform.position.y);
        NoWallExceptions();
    }

    [Fact]
    public void W8_WallBuilding_draws_its_line_and_lays_bricks_to_the_mouse()
    {
        WallBuilding builder = OldWalls<WallBuilding>();
        Play.Do("press B", "clickat 5 5", "mouseat 13 5", "frames 2");
        // From (5, 5) to the mouse at (13, 5) the builder holds eight brick positions, and the
        // first of them sits at the mouse end.
        Assert.Equal(8, builder.brickPos.Count);
        Near(new Vector3(13, 0, 5), builder.brickPos[0].position);
        Play.Do("clickat 13 5", "mouseat 13 9", "frames 2");
        LineRenderer line = builder.GetComponent<LineRenderer>();
        // After the corner click the line has three points: start, corner and mouse.
        Assert.Equal(3, line.positionCount);
        Near(new Vector3(13, 0, 5), line.GetPosition(1));
        Near(new Vector3(13, 0, 9), line.GetPosition(2));
        Near(new Vector3(13, 0, 9), builder.brickPos[0].position);
        // shortened before the click: the bricks no longer needed go, the first segment's eight stay where they were
        Play.Do("mouseat 13 7", "frames 2", "clickat 13 7", "frames 2");
        GameObject[] bricks = Object.FindObjectsOfType<Transform>().Where(t => t.name == "Line Brick(Clone)").Select(t => t.gameObject).ToArray();
        Assert.Equal(10, bricks.Length);
        Assert.Equal(8, bricks.Count(b => Mathf.Abs(b.transform.position.z - 5) < 0.01f));
        // build mode off and on again: a new wall starts at the next click
        Play.Do("press B", "press B", "clickat 20 5", "mouseat 24 5", "frames 2");
        Assert.Equal(4, builder.brickPos.Count);
        NoWallExceptions();
    }

    [Fact]
    public void W8_WallParent_AddNode_draws_the_wall_line_through_the_nodes()
    {
        Map();
        // Three nodes are laid, then the finished wall is clicked and its Draw Line button
        // pressed.
        Play.Do("button Build Wall", "clickat 5 5", "clickat 15 5", "clickat 15 11", "click right", "clickat 9 5", "button Draw Line");
        LineRenderer line = Wall.GetComponent<LineRenderer>();
        Assert.Equal(3, line.positionCount);
        // The line passes through the nodes at ground height, in the order they were laid.
        Assert.Equal(new[] { new Vector3(5, 0, 5), new Vector3(15, 0, 5), new Vector3(15, 0, 11) }, Enumerable.Range(0, 3).Select(line.GetPosition));
    }
}
