/*
 * Tests the Islands map in play: the island bobs, the water scale pulses, the clouds are set up,
 * plants spawn only on grass up to a cap, and clicking adds a palm tree. Both tests start through
 * LoadIslands, which seeds Unity's random generator before the map loads. Clones then finds
 * spawned copies by the "(Clone)" suffix Unity gives instantiated objects.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EnvironmentTests
{
    static void LoadIslands()
    {
        Play.Boot();
        // Seeding before the load fixes the random sequence the map draws on, so the exact plant
        // counts asserted below repeat from run to run.
        Random.InitState(14);
        Play.Do("load Islands");
    }

    static GameObject[] Clones(string name)
    {
        return Object.FindObjectsOfType<Transform>().Where(t => t.name == name + "(Clone)").Select(t => t.gameObject).ToArray();
    }

    [Fact]
    public void E1_Islands_bob_water_scales_and_clouds_are_set_up()
    {
        LoadIslands();
        Transform island = Play.Obj("Island 1").transform, water = Play.Obj("Water").transform;
        Vector3 start = island.position, orgScale = water.localScale;
        // low and high start at 0 and track the lowest and highest vertical offset from the start
        // over 1000 frames; in every one of those frames the water's x and y scale must stay
        // within 5% of its starting scale.
        float low = 0f, high = 0f;
        for (int i = 0; i < 1000; i++)
        {
            Engine.Frame();
            low = Mathf.Min(low, island.position.y - start.y);
            high = Mathf.Max(high, island.position.y - start.y);
            Vector3 s = water.localScale;
            Assert.InRange(s.x / orgScale.x, 0.95f, 1.05f);
            Assert.InRange(s.y / orgScale.y, 0.95f, 1.05f);
        }
        Assert.True(high > 0.2f && low < -0.2f, "island bobs up and down: " + low + " .. " + high);
        Assert.InRange(low, -1f, 0f);
        Assert.InRange(high, 0f, 1f);
        // Taking away the vertical part of the offset leaves only the horizontal drift, which must
        // stay under 0.05, so the island moves only up and down.
        Assert.True((island.position - start - Vector3.up * (island.position.y - start.y)).magnitude < 0.05f);
        Assert.NotEqual(orgScale, water.localScale);

        ParticleSystem clouds = Play.Obj("Clouds").GetComponent<ParticleSystem>();
        Assert.InRange(clouds.maxParticles, 5, 14);
        Assert.InRange(clouds.gravityModifier, -0.01f, 0.01f);
        Assert.Equal(0u, clouds.randomSeed);
        Play.NoExceptions();
    }

    [Fact]
    public void E2_Plants_grow_only_on_grass_up_to_the_limit_and_ClickToAdd_places_its_asset()
    {
        LoadIslands();
        Play.Do("wait 30");
        foreach (string plant in new[] { "Flower", "Bush" })
        {
            GameObject[] plants = Clones(plant);
            Assert.Equal(20, plants.Length);
            foreach (GameObject p in plants)
            {
                Vector3 at = p.transform.position;
                Assert.InRange(at.x, -10f, 0f);
                // Plants stand on two grass levels: height 0.5 where z is negative and 2.5
                // elsewhere, checked to 3 decimals.
                Assert.Equal(at.z < 0f ? 0.5f : 2.5f, at.y, 3);
            }
        }
        Assert.False(Play.Obj("Plant Placement").GetComponent<PlantPlacement>().enabled);
        Assert.False(Play.Obj("Map Terrain Height").GetComponent<MapTerrainHeight>().enabled);
        // With both placers switched off, ten more seconds must add nothing beyond the 20 of each
        // kind.
        Play.Do("wait 10");
        Assert.Equal(20, Clones("Flower").Length);
        Assert.Equal(20, Clones("Bush").Length);
        Play.NoExceptions();

        // The click goes to the screen point of the ground at (5, 0.5, 5), so the tree must land
        // within 0.01 of it and stand upright.
        Vector3 screen = Camera.main.WorldToScreenPoint(new Vector3(5f, 0.5f, 5f));
        Play.Do("add " + screen.x + " " + screen.y);
        GameObject tree = Assert.Single(Clones("Palm Tree"));
        Assert.Equal("Props", tree.transform.parent.name);
        Assert.True((tree.transform.position - new Vector3(5f, 0.5f, 5f)).magnitude < 0.01f);
        Assert.Equal(0f, tree.transform.eulerAngles.x, 3);
        Assert.Equal(0f, tree.transform.eulerAngles.z, 3);
    }
}
