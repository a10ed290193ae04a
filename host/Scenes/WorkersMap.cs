// Workers: what the workers find on the map: the "TreeManager" with its grove (trees grow, register, are cut
// and grow back), the quarry the stone workers mine, the group mover and the "Patrol" input setting units read.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>Scene view IDs of the map's trees (from 600) and of the quarry.</summary>
    public const int FirstTreeView = 600, QuarryView = 599;

    static partial void AddWorkers()
    {
        // P triggers the "Patrol" button that units read.
        Input.SetButton("Patrol", KeyCode.P);
        new GameObject("Group Move Manager").AddComponent<GroupMoveManager>();
        Transform trees = new GameObject("TreeManager").AddComponent<Tree_List>().transform;
        // 24 trees in a 6 × 4 grid, 5 apart: x from -50 to -25, z from 38 to 53. The last two (i
        // 22 and 23) start at 0.3 and grow. Their view IDs run 600 to 623, just above QuarryView
        // 599.
        for (int i = 0; i < 24; i++)
            Tree(trees, new Vector3(-50f + 5f * (i % 6), 0f, 38f + 5f * (i / 6)), i < 22 ? 1f : 0.3f, FirstTreeView + i);
        Quarry(new Vector3(40f, 0f, -35f));
    }

    /// <summary>A tree (tag "Tree", a scene PhotonView for its ResizeTree RPC): trunk collider, the growing and the
    /// grown model Tree_Growth switches, and a scale (1 is grown; smaller ones grow, registering past 0.75).</summary>
    static void Tree(Transform manager, Vector3 at, float scale, int viewID)
    {
        GameObject tree = new GameObject("Tree");
        tree.tag = "Tree";
        tree.transform.SetParent(manager, false);
        tree.transform.position = at;
        // The same scale goes to the transform and to Tree_Growth.
        tree.transform.localScale = Vector3.one * scale;
        BoxCollider trunk = tree.AddComponent<BoxCollider>();
        // A trunk 6 high from the ground up (center 3), scaled with the tree.
        trunk.center = new Vector3(0f, 3f, 0f);
        trunk.size = new Vector3(1.5f, 6f, 1.5f);
        tree.AddComponent<PhotonView>().viewID = viewID;
        tree.AddComponent<TreeScript>();
        Tree_Growth growth = tree.AddComponent<Tree_Growth>();
        growth.growthRate = 100f;
        growth.maxLumber = 4;
        growth.scale = scale;
        growth.growingPrefab = Prop("Growing Tree", tree.transform);
        growth.staticPrefab = Prop("Grown Tree", tree.transform, true);
    }

    /// <summary>The quarry: a rock pit the stone workers are sent to (BuildingStats counts them), its trigger zone (where
    /// QuarryScript hands out stone) and the gathering points inside it.</summary>
    static void Quarry(Vector3 at)
    {
        GameObject quarry = new GameObject("Quarry");
        quarry.transform.position = at;
        SolidWithZone(quarry, new Vector3(8f, 2f, 8f), new Vector3(14f, 2f, 14f));
        // Three points at x -4, 0 and 4, z 5.
        for (int i = 0; i < 3; i++) Point("Gathering Point", quarry.transform, new Vector3(4f * i - 4f, 0f, 5f));
        // 599 sits just below the trees' IDs; the two ranges must not overlap.
        quarry.AddComponent<PhotonView>().viewID = QuarryView;
        BuildingStats stats = quarry.AddComponent<BuildingStats>();
        stats.buildingImage = Icon("Quarry");
        stats.button1Image = Icon("Add Worker");
        stats.button2Image = Icon("Remove Worker");
        quarry.AddComponent<QuarryScript>();
    }
}
