// Walls on the game map: the "Wall Manager" (WallBuilder_3, BrickManager and its brick prefabs), the wall parent
// prefab (WallSync, WallHeight and its panel), the wall node, cursor and brick placeholder, and the setup panel
// with the wall button and the end of the setup.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Unity's built-in Ignore Raycast layer.
    /// </summary>
    public const int IgnoreRaycast = 2;

    static partial void AddWalls()
    {
        // Full bricks are 2 long; the half brick is 1.
        GameObject[] bricks = { BrickPrefab("Brick_1", 2f), BrickPrefab("Brick_2", 2f), BrickPrefab("Brick_3", 2f) };
        GameObject half = BrickPrefab("HalfBrick", 1f);

        // the placeholder first, so that its overlap is known before the builder reads it in a frame
        GameObject holder = new GameObject("Brick PlaceHolder");
        // On Ignore Raycast, so the placeholder never blocks the raycasts that place it.
        holder.layer = IgnoreRaycast;
        // Parked at y = -100, out of sight, until the builder moves it.
        holder.transform.position = new Vector3(0, -100, 0);
        BoxCollider area = holder.AddComponent<BoxCollider>();
        area.isTrigger = true;
        area.size = new Vector3(0.9f, 0.9f, 1.9f);   // a brick's shape, a little inside its faces: z scale n spans n bricks
        Rigidbody holderBody = holder.AddComponent<Rigidbody>();
        // Trigger events need a rigidbody; a kinematic one lets the placeholder be moved by its
        // transform without physics pushing it.
        holderBody.isKinematic = true;
        holder.AddComponent<WallPlacementFeedback>();
        Marker("Preview", holder.transform, new Vector3(1, 1, 2));

        GameObject manager = new GameObject("Wall Manager");
        // Kept inactive while its fields are filled, so BrickManager's and WallBuilder_3's Awake
        // run only after every reference is set.
        manager.SetActive(false);
        BrickManager pool = manager.AddComponent<BrickManager>();
        pool.brick1 = bricks[0];
        pool.brick2 = bricks[1];
        pool.brick3 = bricks[2];
        pool.halfBrick = half;
        WallBuilder_3 builder = manager.AddComponent<WallBuilder_3>();
        builder.nm = Map.notifications;
        builder.assetPlaceScrit = Map.placement;
        builder.brickPrefab_1 = bricks[0];
        builder.brickPrefab_2 = bricks[1];
        builder.brickPrefab_3 = bricks[2];
        builder.halfBrickPrefab = half;
        builder.brickPlaceHolder = holder;
        builder.phRigidBody = holderBody;
        // The cursor has no parent; it is 0.4 × 2 × 0.4.
        builder.wallCursor = Marker("Wall Cursor", null, new Vector3(0.4f, 2f, 0.4f));
        builder.wallNode = Engine.Prefab("WallNode", node => node.AddComponent<MeshRenderer>());
        // Same brick prefabs as the builder, so walls built and walls raised use one set of
        // bricks.
        builder.wallParentPrefab = WallParentPrefab(bricks, half);
        manager.SetActive(true);

        GameObject setup = Ui.Node("Game Setup", Map.canvas);
        // Inactive until ToggleGameSetup's fields are set.
        setup.SetActive(false);
        ToggleGameSetup toggle = setup.AddComponent<ToggleGameSetup>();
        toggle.TurnOn = Ui.Node("Setup Panel", setup.transform);
        toggle.showOnSetup = toggle.showOnStart = true;
        Ui.Button("Build Wall", toggle.TurnOn.transform, Map.notifications, "ToggleWallBuild");
        Ui.Button("End Setup", toggle.TurnOn.transform, Map.notifications, "EndGameSetup");
        setup.SetActive(true);
    }

    /// <summary>A placeholder shape without a collider.</summary>
    static GameObject Marker(string name, Transform parent, Vector3 size)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localScale = size;
        go.AddComponent<MeshRenderer>();
        return go;
    }

    /// <summary>A brick as BrickManager pools it: one unit wide and high, its length along z.</summary>
    static GameObject BrickPrefab(string name, float length)
    {
        return Engine.Prefab(name, brick =>
        {
            brick.tag = "Brick";
            // One unit wide and high; z scale 2 for a full brick, 1 for a half.
            brick.transform.localScale = new Vector3(1, 1, length);
            brick.AddComponent<MeshRenderer>();
            brick.AddComponent<BoxCollider>();
            brick.AddComponent<Rigidbody>().isKinematic = true;
            brick.AddComponent<PhotonView>();
            brick.AddComponent<BrickScript>();
            brick.AddComponent<ClickToSelect>();
        });
    }

    static GameObject WallParentPrefab(GameObject[] bricks, GameObject half)
    {
        return Engine.Prefab("WallParent", wall =>
        {
            wall.AddComponent<PhotonView>();
            wall.AddComponent<WallSync>();
            wall.AddComponent<LineRenderer>();
            wall.AddComponent<WallParent>();
            WallHeight height = wall.AddComponent<WallHeight>();
            height.brickPrefab_1 = bricks[0];
            height.brickPrefab_2 = bricks[1];
            height.brickPrefab_3 = bricks[2];
            height.halfBrickPrefab = half;
            height.wallUI = Ui.Node("Wall UI", wall.transform).AddComponent<Canvas>();
            // The wall's panel starts disabled.
            height.wallUI.enabled = false;
            height.numLayers = Ui.Text("Levels", height.wallUI.transform);
            height.addLayer = Ui.Button("Add Level", height.wallUI.transform);
            Ui.Button("Draw Line", height.wallUI.transform, wall.GetComponent<WallParent>(), "AddNode");
        });
    }
}
