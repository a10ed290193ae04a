/*
 * Keeps the local player's Steam stats in fields: Awake reads them from Steam, and each public
 * method changes one stat or unlocks an achievement and stores at once. Every Steam call is
 * skipped while SteamManager is not initialized, so the fields then keep their defaults and
 * changes stay local. AddTotalELO gathers the ratings of the players met; WinGame turns their
 * average into a rating gain and clears them. Challenge times keep only the fastest whole seconds,
 * with 0 meaning no time yet.
 */
using UnityEngine;
using Steamworks;

public class SteamStatsAndAchievements : MonoBehaviour
{
    private static SteamStatsAndAchievements s_singleton;
    /// <summary>
    /// Found with FindObjectOfType on first use and cached; it stays null while no such component
    /// exists.
    /// </summary>
    public static SteamStatsAndAchievements singleton
    {
        get
        {
            if (s_singleton == null)
            {
                s_singleton = FindObjectOfType<SteamStatsAndAchievements>();
            }
            return s_singleton;
        }
    }

    // Persisted Stats
    public int m_ELO = 1000;
    public int m_GamesStarted;
    public int m_GamesWon;
    public int m_PlayersBeat;
    public int m_PlayersLostTo;
    public int m_LumberTime;
    public int m_StoneTime;
    public int m_MineralTime;
    public int m_BuildPointTime;
    public int m_AllResourceTime;

    // ELO of the players met in the current game
    private int m_TotalELO;
    /// <summary>
    /// Counts the players met since the last win, to average m_TotalELO; neither field is sent to
    /// Steam.
    /// </summary>
    private int m_PlayersMet;

    void Awake()
    {
        if (!SteamManager.Initialized)
            return;

        // Asks Steam for the current stats, then reads each one into its field by name.
        SteamUserStats.RequestCurrentStats();
        SteamUserStats.GetStat("ELO", out m_ELO);
        SteamUserStats.GetStat("GamesStarted", out m_GamesStarted);
        SteamUserStats.GetStat("GamesWon", out m_GamesWon);
        SteamUserStats.GetStat("PlayersBeat", out m_PlayersBeat);
        SteamUserStats.GetStat("PlayersLostTo", out m_PlayersLostTo);
        SteamUserStats.GetStat("LumberTime", out m_LumberTime);
        SteamUserStats.GetStat("StoneTime", out m_StoneTime);
        SteamUserStats.GetStat("MineralTime", out m_MineralTime);
        SteamUserStats.GetStat("BuildPointTime", out m_BuildPointTime);
        SteamUserStats.GetStat("AllResourceTime", out m_AllResourceTime);
        // A stored ELO of 0 is read as a new player and starts at 1000.
        if (m_ELO == 0)
            m_ELO = 1000;
    }

    /// <summary>
    /// Writes all ten stats back, then commits them with one StoreStats.
    /// </summary>
    private void StoreStats()
    {
        if (!SteamManager.Initialized)
            return;

        SteamUserStats.SetStat("ELO", m_ELO);
        SteamUserStats.SetStat("GamesStarted", m_GamesStarted);
        SteamUserStats.SetStat("GamesWon", m_GamesWon);
        SteamUserStats.SetStat("PlayersBeat", m_PlayersBeat);
        SteamUserStats.SetStat("PlayersLostTo", m_PlayersLostTo);
        SteamUserStats.SetStat("LumberTime", m_LumberTime);
        SteamUserStats.SetStat("StoneTime", m_StoneTime);
        SteamUserStats.SetStat("MineralTime", m_MineralTime);
        SteamUserStats.SetStat("BuildPointTime", m_BuildPointTime);
        SteamUserStats.SetStat("AllResourceTime", m_AllResourceTime);
        SteamUserStats.StoreStats();
    }

    private void Unlock(string achievement)
    {
        if (!SteamManager.Initialized)
            return;

        SteamUserStats.SetAchievement(achievement);
        SteamUserStats.StoreStats();
    }

    // Keeps The Fastest Time In Whole Seconds
    private int BestTime(int stored, float time)
    {
        // Rounds up, so 95.2 seconds counts as 96. With no stored time (0) it keeps 96; with 90
        // stored it keeps 90.
        int seconds = Mathf.CeilToInt(time);
        if (stored == 0 || seconds < stored)
            return seconds;
        return stored;
    }

    public void AddTotalELO(int elo)
    {
        m_TotalELO += elo;
        m_PlayersMet++;
    }

    /// <summary>
    /// Adds the number of players passed, not one.
    /// </summary>
    public void BeatPlayer(int players)
    {
        m_PlayersBeat += players;
        StoreStats();
    }

    public void LostToPlayer(int players)
    {
        m_PlayersLostTo += players;
        StoreStats();
    }

    public void StartGame()
    {
        m_GamesStarted++;
        StoreStats();
    }

    public void WinGame()
    {
        m_GamesWon++;
        // Elo Gain (K = 32) Against The Average ELO Of The Players Met
        if (m_PlayersMet > 0)
        {
            // The standard Elo expected score against the average met: at 1000 against an average
            // of 1200, 10^(200/400) is 3.162, so expected is 0.240 and the gain is round(32 ×
            // 0.760) = 24, giving 1024.
            float expected = 1f / (1f + Mathf.Pow(10f, ((float)m_TotalELO / m_PlayersMet - m_ELO) / 400f));
            m_ELO += Mathf.RoundToInt(32f * (1f - expected));
        }
        // Only a win clears the players met; BeatPlayer and LostToPlayer leave them gathering.
        m_TotalELO = 0;
        m_PlayersMet = 0;
        StoreStats();
    }

    /// <summary>
    /// Each unlock sets its achievement and commits straight away.
    /// </summary>
    public void UnlockLumberJack() { Unlock("ACH_LUMBER_JACK"); }
    public void UnlockRockPicker() { Unlock("ACH_ROCK_PICKER"); }
    public void UnlockGoldDigger() { Unlock("ACH_GOLD_DIGGER"); }
    public void UnlockExpansivePants() { Unlock("ACH_EXPANSIVE_PANTS"); }
    public void UnlockResourceKing() { Unlock("ACH_RESOURCE_KING"); }

    /// <summary>
    /// The five challenge methods differ only in which field they keep.
    /// </summary>
    public void Lumber_Challenge_Time(float time)
    {
        m_LumberTime = BestTime(m_LumberTime, time);
        StoreStats();
    }

    public void Stone_Challenge_Time(float time)
    {
        m_StoneTime = BestTime(m_StoneTime, time);
        StoreStats();
    }

    public void Mineral_Challenge_Time(float time)
    {
        m_MineralTime = BestTime(m_MineralTime, time);
        StoreStats();
    }

    public void BP_Challenge_Time(float time)
    {
        m_BuildPointTime = BestTime(m_BuildPointTime, time);
        StoreStats();
    }

    public void AllResource_Challenge_Time(float time)
    {
        m_AllResourceTime = BestTime(m_AllResourceTime, time);
        StoreStats();
    }
}
