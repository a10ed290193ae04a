// Scene 9: the island kit (Unity-C_-master) as a designer would lay it out: bobbing islands, waving water,
// clouds, terrain pieces under "Terrain" that the plant placers fill, and the ClickToAdd tool.
using UnityEngine;

public static partial class Scenes
{
    public const int Islands = 9;

    static void BuildIslands()
    {
        // The camera sits 80 up and is rotated 90° about x, so it looks straight down on the
        // origin.
        GameObject cam = MainCamera(null);
        cam.transform.position = new Vector3(0f, 80f, 0f);
        cam.transform.rotation = Quaternion.Euler(90f, 0f, 0f);

        // Islands are scaled to size × 2 × size, giving 15 × 2 × 15 and 12 × 2 × 12, placed on
        // opposite sides of the origin.
        Island("Island 1", new Vector3(40f, 0f, 20f), 15f);
        Island("Island 2", new Vector3(-40f, 0f, -15f), 12f);

        // Passing false for solid means the water gets no BoxCollider. It spans 200 × 200 just
        // below the pieces, at height −1.
        Piece("Water", null, new Vector3(0f, -1f, 0f), new Vector3(200f, 0.2f, 200f), Paint("Water", new Color(0.1f, 0.3f, 0.8f)), false)
            .AddComponent<Water_Waves>();

        GameObject clouds = new GameObject("Clouds");
        clouds.transform.position = new Vector3(0f, 30f, 0f);
        clouds.AddComponent<ParticleSystem>();
        clouds.AddComponent<Clouds>();

        Material grass = Paint("Grass", new Color(0.2f, 0.7f, 0.2f));
        // The four pieces are 10 × 10 quarters centred at (±5, ±5) under one "Terrain" parent.
        // Together they cover x and z from −10 to 10, and both plant placers receive this parent.
        Transform terrain = new GameObject("Terrain").transform;
        Piece("Grass Field", terrain, new Vector3(-5f, 0f, -5f), new Vector3(10f, 1f, 10f), grass);
        Piece("Grass Hill", terrain, new Vector3(-5f, 1f, 5f), new Vector3(10f, 3f, 10f), grass);
        Piece("Rock", terrain, new Vector3(5f, 0.5f, -5f), new Vector3(10f, 2f, 10f), Paint("Rock", new Color(0.5f, 0.5f, 0.5f)));
        Piece("Sand", terrain, new Vector3(5f, 0f, 5f), new Vector3(10f, 1f, 10f), Paint("Sand", new Color(0.9f, 0.8f, 0.5f)));

        // Both placers share the terrain and the grass material, and each is set to place 20 of
        // its own placeholder.
        PlantPlacement plants = new GameObject("Plant Placement").AddComponent<PlantPlacement>();
        plants.terrainGO = terrain.gameObject;
        plants.grassMaterial = grass;
        plants.plant1 = Blank("Flower");
        plants.numberToPlace = 20;
        MapTerrainHeight heights = new GameObject("Map Terrain Height").AddComponent<MapTerrainHeight>();
        heights.terrainGO = terrain.gameObject;
        heights.grassMaterial = grass;
        heights.plant1 = Blank("Bush");
        heights.numberToPlace = 20;

        ClickToAdd add = new GameObject("Click To Add").AddComponent<ClickToAdd>();
        add.assetToPlace = Blank("Palm Tree");
        add.assetParent = new GameObject("Props");
        add.rotateY = true;
    }

    static void Island(string name, Vector3 position, float size)
    {
        Island_Wabble wabble = Piece(name, null, position, new Vector3(size, 2f, size), Paint("Island", new Color(0.6f, 0.5f, 0.3f))).AddComponent<Island_Wabble>();
        wabble.wabbleSpeed = 2f;
    }

    /// <summary>
    /// The position is set after parenting, so it is a world position. Scale is local, which equals
    /// world scale only under an unscaled parent such as the root or Terrain.
    /// </summary>
    static GameObject Piece(string name, Transform parent, Vector3 position, Vector3 scale, Material material, bool solid = true)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.position = position;
        go.transform.localScale = scale;
        go.AddComponent<MeshRenderer>().sharedMaterial = material;
        // Only solid pieces get a BoxCollider.
        if (solid) go.AddComponent<BoxCollider>();
        return go;
    }

    static Material Paint(string name, Color color)
    {
        // Each call makes a new material holding only a name and colour, so pieces painted by
        // separate calls never share one.
        return new Material { name = name, color = color };
    }

    /// <summary>A placeholder prefab: a unit cube renderer with an empty named material.</summary>
    static GameObject Blank(string name)
    {
        return Engine.Prefab(name, go => go.AddComponent<MeshRenderer>().sharedMaterial = new Material { name = name });
    }
}
