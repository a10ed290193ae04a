// Scene 11, the older wall builders on the challenge map in place of the Wall Manager: WallBuilder_2_0 (network bricks
// in wall segments, started by the Build Wall button), WallBuilder and WallBuilding (key B) and WallBuilder_PM (its own
// button), each on its own object; the Wall Builders buttons switch one on and the others off.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    public const int OldWalls = 11;

    static void BuildOldWalls()
    {
        BuildChallengeMap();
        Object.FindObjectOfType<WallBuilder_3>().gameObject.SetActive(false);
        GameObject terrain = new GameObject("Terrain");   // WallBuilder_2_0 takes the ground's layer from it, the others its heights
        terrain.layer = GroundLayer;
        terrain.AddComponent<Terrain>();

        WallBuilder_2_0 network = OldBuilder<WallBuilder_2_0>();
        network.gameObject.AddComponent<PhotonView>().viewID = 900;
        network.gameObject.AddComponent<WallBuilderEvents>();
        network.nm = Map.notifications;
        network.brickGO = OldBrick("BrickPreFab", b => { b.AddComponent<PhotonView>(); b.AddComponent<BrickRepair>(); b.AddComponent<BrickScript>(); });
        Engine.Prefab("WallSegment", s => { s.AddComponent<PhotonView>(); s.AddComponent<WallLayerScript>(); s.AddComponent<BrickStreaming>(); });

        WallBuilder dragged = OldBuilder<WallBuilder>();
        dragged.brick = OldBrick("Old Brick", b => { b.AddComponent<OverLap>().wallBuildScript = dragged; b.AddComponent<BrickSelection>(); });
        dragged.firstBrick = FirstBrick(dragged.transform);

        WallBuilder_PM pm = OldBuilder<WallBuilder_PM>();
        pm.brick = OldBrick("PM Brick", null);
        pm.firstBrick = FirstBrick(pm.transform);

        WallBuilding line = OldBuilder<WallBuilding>();
        line.gameObject.AddComponent<LineRenderer>();
        line.brick = OldBrick("Line Brick", b => b.layer = IgnoreRaycast);   // the line follows the ground

        Transform panel = Ui.Node("Wall Builders", Map.canvas).transform;
        MonoBehaviour[] builders = { network, dragged, pm, line };
        foreach (MonoBehaviour builder in builders)
        {
            Button button = Ui.Button(builder.name, panel);
            foreach (MonoBehaviour other in builders)
                button.onClick.AddPersistentListener(other.gameObject, "SetActive", other == builder);
            if (builder == pm) button.onClick.AddPersistentListener(pm, "StartWallMode");
        }
    }

    /// <summary>A builder on its own object, off until its button switches it on.</summary>
    static T OldBuilder<T>() where T : MonoBehaviour
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    /// <summary>A brick of the older builders: one unit wide and high, two long.</summary>
    static GameObject OldBrick(string name, System.Action<GameObject> more)
    {
        return Engine.Prefab(name, b =>
        {
            b.tag = "Brick";
            b.transform.localScale = new Vector3(1, 1, 2);
            b.AddComponent<MeshRenderer>();
            b.AddComponent<BoxCollider>();
            b.AddComponent<Rigidbody>().isKinematic = true;
            if (more != null) more(b);
        });
    }

    /// <summary>The see-through brick that shows where the next wall starts.</summary>
    static GameObject FirstBrick(Transform builder)
    {
        GameObject first = Body("Ghost Brick", builder, Vector3.zero, new Vector3(1, 1, 2));
        first.AddComponent<FirstBrickScript>();
        return first;
    }
}
