/*
 * Holds the game's tunable unit, building, flag, siege, bomb and wall values, grouped under
 * inspector headers, together with lists of registered units. Other scripts reach the component
 * through the singleton, found once and cached. Changes are announced through static events: each
 * Update method raises its event only when something has subscribed. UpdateMeleeStats and
 * UpdateRangedStats both raise the NPC event rather than events of their own. Because the events
 * are static, subscribers attach without an instance, but only an instance can raise them.
 */
using UnityEngine;
using System.Collections.Generic;

public class Stats_Manager : MonoBehaviour
{
    private static Stats_Manager s_singleton;

    /// <summary>
    /// Both delegate types take and return nothing, so every subscriber re-reads the values it
    /// needs from the singleton.
    /// </summary>
    public delegate void seigeStats();
    public delegate void statsUpdate();
    public static event seigeStats siegeStatsUpdate;
    public static event statsUpdate flagStatsUpdate;
    public static event statsUpdate bombStatsUpdate;
    public static event statsUpdate npcStatsUpdate;
    public static event statsUpdate stoneStatsUpdate;
    public static event statsUpdate woodStatsUpdate;
    public static event statsUpdate mineStatUpdate;

    [Header("Registered Units")]
    public List<NPCStats> NPCList = new List<NPCStats>();
    public List<NavMeshAgent> npcNavList = new List<NavMeshAgent>();
    public List<NPCStats> weaponStatsList = new List<NPCStats>();
    public List<CatapultScript> catScriptList = new List<CatapultScript>();
    public List<NavMeshAgent> weaponNavList = new List<NavMeshAgent>();
    public List<FlagRange> flagStatsList = new List<FlagRange>();
    public List<BuildingStats> buildingStatsList = new List<BuildingStats>();

    [Header("Workers")]
    public float npcHealth = 100f;
    public float npcWalk = 3.5f;
    public float npcRun = 5f;
    public int maxWoodCarry = 2;
    public int maxStoneCarry = 2;
    public int maxMineralCarry = 2;

    [Header("Buildings")]
    public int maxLMWorkers = 1;
    public int maxQuarryWorkers = 1;
    public int maxMineWorkers = 1;
    public int productionRateLM = 1;

    [Header("Flags")]
    public float flagRange = 50f;
    public int bpRate = 5;

    [Header("Siege")]
    public float catVelocity = 20f;
    public float catAccuracy = 1f;

    [Header("Bombs")]
    public float bombCost = 2f;
    public float bombTime = 10f;
    public float bombDelay = 2.5f;
    public float bombRadius = 15f;
    public float bombForce = 20f;
    public float bombStun = 0.5f;

    [Header("Walls")]
    public float brickMass = 1f;
    public float flagBrickMass = 1f;

    [Header("Modifiers")]
    public float meleeArmorModifier = 1f;
    public float meleeWeaponModifier = 1f;
    public float rangedArmorModifier = 1f;
    public float rangedDistanceModifer = 1f;
    public float rangedReloadModifer = 1f;

    /// <summary>
    /// Found with FindObjectOfType on first use and cached; it stays null while no Stats_Manager
    /// exists.
    /// </summary>
    public static Stats_Manager singleton
    {
        get
        {
            if (s_singleton == null)
            {
                s_singleton = FindObjectOfType<Stats_Manager>();
            }
            return s_singleton;
        }
    }

    /// <summary>
    /// The null check covers the case where nothing has subscribed, since raising an empty event
    /// would throw.
    /// </summary>
    public void UpdateSiegeStats()
    {
        if (siegeStatsUpdate != null)
            siegeStatsUpdate();
    }

    public void UpdateFlagStats()
    {
        if (flagStatsUpdate != null)
            flagStatsUpdate();
    }

    public void UpdateNPCStats()
    {
        if (npcStatsUpdate != null)
            npcStatsUpdate();
    }

    /// <summary>
    /// Melee and ranged changes raise the same npcStatsUpdate, so every NPC subscriber is notified
    /// for either.
    /// </summary>
    public void UpdateMeleeStats()
    {
        UpdateNPCStats();
    }

    public void UpdateRangedStats()
    {
        UpdateNPCStats();
    }

    /// <summary>
    /// Quarry changes raise the stone event, lumber changes the wood event, and mine changes
    /// mineStatUpdate.
    /// </summary>
    public void UpdateQuarryStats()
    {
        if (stoneStatsUpdate != null)
            stoneStatsUpdate();
    }

    public void UpdateLumberStats()
    {
        if (woodStatsUpdate != null)
            woodStatsUpdate();
    }

    public void UpdateMineStats()
    {
        if (mineStatUpdate != null)
            mineStatUpdate();
    }
}
