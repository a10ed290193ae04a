// Walls (issue 11): wall mode, laying a wall node to node, the placeholder, levels, the brick pool, brick life,
// the end of the setup, and the older wall builders.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class WallTests
{
    static void Map()
    {
        Play.Boot();
        Play.Do("button Single Player", "button BP", "button Play", "frames 3");
    }

    static int Stone { get { return Enconomy_Manager.singleton.stone; } }
    static WallSync Wall { get { return Object.FindObjectOfType<WallSync>(); } }
    static List<GameObject> Course(float y) { return Wall.wallBricks.Where(b => b.activeInHierarchy && Mathf.Approximately(b.transform.position.y, y)).ToList(); }
    static GameObject BrickAt(float x, float y) { return Wall.wallBricks.Single(b => Vector3.Distance(b.transform.position, new Vector3(x, y, 5)) < 0.01f); }

    static void NoWallExceptions()
    {
        Assert.DoesNotContain(Debug.lines, l => l.StartsWith("Exception") && (l.Contains("Wall") || l.Contains("Brick")));
    }

    /// <summary>A 10 m segment from (5, 5) to (15, 5) (a half brick and five bricks), then a second course.</summary>
    static void TwoCourses()
    {
        Play.Do("button Build Wall", "clickat 5 5", "clickat 15 5", "click right", "clickat 9 5", "button Add Level", "frames 2");
    }

    [Fact]
    public void W1_Wall_button_starts_wall_mode_and_right_click_ends_it()
    {
        Map();
        Play.Do("button Build Wall", "mouseat 5 5");
        Assert.True(NotificationsManager.singleton.wallBuildMode);
        Assert.True(Play.Shown("Wall Cursor") && Play.Shown("Brick PlaceHolder"));
        Assert.Equal(new Vector3(5, 0, 5), Play.Obj("Wall Cursor").transform.position);
        Assert.NotNull(Wall);
        Play.Do("click right");
        Assert.False(NotificationsManager.singleton.wallBuildMode);
        Assert.False(Play.Shown("Wall Cursor") || Play.Shown("Brick PlaceHolder"));
        Play.Do("clickat 5 5");
        Assert.Null(Play.Obj("WallNode(Clone)"));
    }

    [Fact]
    public void W2_Lay_a_wall_node_to_node_near_the_flag_with_pool_bricks_paid_once()
    {
        Map();
        Play.Do("wait 3");
        List<Transform> pool = Play.Obj("Wall Manager").transform.Cast<Transform>().ToList();
        Play.Do("button Build Wall", "clickat 5 5", "clickat 15 5");
        Assert.Equal(95, Stone);
        Assert.Equal(new[] { 5f, 6.5f, 8.5f, 10.5f, 12.5f, 14.5f }, Wall.wallBricks.Select(b => b.transform.position.x));
        Assert.All(Wall.wallBricks, b =>
        {
            Assert.Contains(b.transform, pool);
            Assert.Same(Wall.transform, b.transform.parent);
            Assert.True(b.activeInHierarchy && b.GetComponent<Rigidbody>().isKinematic && b.GetComponent<BrickScript>().onGround);
            Assert.Equal(new Vector3(b.transform.position.x, 0, 5), b.transform.position);
        });
        Play.Do("clickat 15 11", "clickat 80 80", "frames 2");
        Assert.Equal(92, Stone);
        Assert.Equal(3, Object.FindObjectOfType<WallBuilder_3>().NodeList.Count);
        Assert.Equal(9, Wall.wallBricks.Count);
    }

    [Fact]
    public void W3_Placeholder_previews_the_segment_and_refuses_it_across_the_flag()
    {
        Map();
        Play.Do("button Build Wall", "clickat -5 0", "mouseat 5 0", "frames 2");
        Transform holder = Play.Obj("Brick PlaceHolder").transform;
        Assert.Equal(new Vector3(0.5f, 0, 0), holder.position);
        Assert.Equal(5f, holder.localScale.z);
        Assert.False(holder.GetComponent<WallPlacementFeedback>().canPlace);
        Play.Do("clickat 5 0");
        Assert.True(UI_Audio.singleton.error.isPlaying);
        Assert.Single(Object.FindObjectOfType<WallBuilder_3>().NodeList);
        Assert.Equal(100, Stone);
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
        Assert.DoesNotContain("Levels: Levels : 1", Play.Do("texts"));
        Play.Do("clickat 9 5");
        Assert.Contains("Levels: Levels : 1", Play.Do("texts"));
        Play.Do("button Add Level", "frames 2");
        Assert.Contains("Levels: Levels : 2", Play.Do("texts"));
        Assert.Equal(89, Stone);
        Assert.Equal(new[] { 5.5f, 7.5f, 9.5f, 11.5f, 13.5f, 15f }, Course(1).Select(b => b.transform.position.x));
        Play.Do("button Add Level", "frames 2");
        Assert.Contains("Levels: Levels : 3", Play.Do("texts"));
        Assert.Equal(83, Stone);
        Assert.Equal(6, Course(2).Count);
        Play.Do("clickat 30 30");
        Assert.DoesNotContain(Play.Do("texts"), t => t.StartsWith("Levels"));
    }

    [Fact]
    public void W5_Brick_pool_refills_and_a_segment_past_the_stone_is_refused()
    {
        Map();
        Transform pool = Play.Obj("Wall Manager").transform;
        int start = pool.childCount;
        Play.Do("wait 2");
        Assert.Equal(start + 8, pool.childCount);
        Enconomy_Manager.singleton.stone = 5;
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
        Assert.All(Course(1), b => Assert.False(b.GetComponent<Rigidbody>().isKinematic));
        GameObject top = BrickAt(5.5f, 1), under = BrickAt(5, 0);
        foreach (Rigidbody body in Wall.GetComponentsInChildren<Rigidbody>())
            body.AddExplosionForce(20, new Vector3(5.5f, 1, 7), 3, 0, ForceMode.Impulse);   // a blast beside the wall's end
        Play.Do("wait 1");
        Assert.True(top.transform.position.y < 0.6f && top.transform.position.z < 4);
        Assert.Equal(new Vector3(5, 0, 5), under.transform.position);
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
        Play.Do("button Add Level", "wait 15");
        Assert.Equal(new[] { 6, 6, 6 }, new[] { Course(0).Count, Course(1).Count, Course(2).Count });
        Assert.All(Wall.wallBricks, b => Assert.False(b.GetComponent<BrickScript>().needsCleanUp));
    }

    [Fact]
    public void W7_End_of_setup_hides_flag_ranges_and_setup_panel_and_stops_the_walls()
    {
        Map();
        Play.Do("button Flag", "clickat 30 0", "wait 1");
        TwoCourses();
        Flag_Area_Color[] flags = Object.FindObjectsOfType<Flag_Area_Color>();
        Assert.Equal(2, flags.Length);
        Assert.All(flags, f => Assert.True(f.rangeBubble.activeInHierarchy));
        Play.Do("button End Setup", "frames 2");
        Assert.All(flags, f => Assert.False(f.rangeBubble.activeInHierarchy));
        Assert.False(Play.Shown("Setup Panel"));
        Assert.False(Wall.GetComponent<WallHeight>().enabled);
        Assert.DoesNotContain(Play.Do("texts"), t => t.StartsWith("Levels"));
        NotificationsManager.singleton.ToggleWallBuild();
        Assert.False(NotificationsManager.singleton.wallBuildMode);
        NoWallExceptions();
    }
}
