// Stand-in for Steamworks.NET's SteamUserStats: stats, achievements and leaderboards kept in memory; results through CallResult<T>.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Steamworks
{
    public static class SteamUserStats
    {
        class Board
        {
            public string name;
            public ELeaderboardSortMethod sort;
            public ELeaderboardDisplayType display;
            public readonly List<Entry> entries = new List<Entry>();

            public bool Better(int a, int b) { return sort == ELeaderboardSortMethod.k_ELeaderboardSortMethodAscending ? a < b : a > b; }

            // Best first; an equal score keeps its earlier place.
            public List<Entry> Ranked()
            {
                List<Entry> ranked = entries.OrderBy(e => sort == ELeaderboardSortMethod.k_ELeaderboardSortMethodAscending ? e.score : -(long)e.score).ThenBy(e => e.order).ToList();
                for (int i = 0; i < ranked.Count; i++) ranked[i].rank = i + 1;
                return ranked;
            }

            public int RankOf(CSteamID user)
            {
                Entry e = Ranked().FirstOrDefault(x => x.user.m_SteamID == user.m_SteamID);
                return e == null ? 0 : e.rank;
            }
        }

        class Entry
        {
            public CSteamID user;
            public int score, rank;
            public long order;
            public int[] details = new int[0];
        }

        internal static readonly CSteamID localUser = new CSteamID(76561197960265729UL);
        static readonly List<Board> boards = new List<Board>();
        static readonly Dictionary<ulong, List<LeaderboardEntry_t>> downloads = new Dictionary<ulong, List<LeaderboardEntry_t>>();
        static readonly Dictionary<ulong, List<int[]>> downloadDetails = new Dictionary<ulong, List<int[]>>();
        static readonly Dictionary<string, int> stats = new Dictionary<string, int>();
        static readonly HashSet<string> achievements = new HashSet<string>();
        static bool statsReceived;
        static ulong lastDownload, lastUser = localUser.m_SteamID;
        static long uploads;

        static SteamUserStats()
        {
            Engine.OnReset += () =>
            {
                boards.Clear();
                downloads.Clear();
                downloadDetails.Clear();
                stats.Clear();
                achievements.Clear();
                statsReceived = false;
            };
        }

        // ---------- host side ----------

        /// <summary>A leaderboard as set up on Steamworks' site (boards found by name without one are created descending, numeric).</summary>
        public static void CreateLeaderboard(string name, ELeaderboardSortMethod sortMethod, ELeaderboardDisplayType displayType)
        {
            Board b = BoardNamed(name);
            b.sort = sortMethod;
            b.display = displayType;
        }

        /// <summary>Another Steam user's score on a board; returns that user's id.</summary>
        public static CSteamID AddLeaderboardEntry(string name, int score)
        {
            CSteamID user = new CSteamID(++lastUser);
            BoardNamed(name).entries.Add(new Entry { user = user, score = score, order = ++uploads });
            return user;
        }

        static Board BoardNamed(string name)
        {
            Board b = boards.FirstOrDefault(x => x.name == name);
            if (b == null)
            {
                b = new Board { name = name, sort = ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending, display = ELeaderboardDisplayType.k_ELeaderboardDisplayTypeNumeric };
                boards.Add(b);
            }
            return b;
        }

        static Board BoardOf(SteamLeaderboard_t handle)
        {
            ulong i = handle.m_SteamLeaderboard;
            return i >= 1 && i <= (ulong)boards.Count ? boards[(int)i - 1] : null;
        }

        static SteamLeaderboard_t HandleOf(Board b) { return new SteamLeaderboard_t((ulong)(boards.IndexOf(b) + 1)); }

        // ---------- leaderboards ----------

        public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName)
        {
            SteamAPI.TestIfAvailableClient();
            // In this stub a board not yet known is created, and found is always 1;
            // Steamworks.NET's FindLeaderboard reports found as 0 for a board not set up on the
            // site.
            return SteamAPI.Call(new LeaderboardFindResult_t { m_hSteamLeaderboard = HandleOf(BoardNamed(pchLeaderboardName)), m_bLeaderboardFound = 1 });
        }

        public static string GetLeaderboardName(SteamLeaderboard_t hSteamLeaderboard)
        {
            SteamAPI.TestIfAvailableClient();
            Board b = BoardOf(hSteamLeaderboard);
            return b == null ? "" : b.name;
        }

        public static int GetLeaderboardEntryCount(SteamLeaderboard_t hSteamLeaderboard)
        {
            SteamAPI.TestIfAvailableClient();
            Board b = BoardOf(hSteamLeaderboard);
            return b == null ? 0 : b.entries.Count;
        }

        // KeepBest keeps the better of the old and new score (by the board's sort method); ForceUpdate replaces it.
        // An unknown board handle gives a result with m_bSuccess 0.
        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
        {
            SteamAPI.TestIfAvailableClient();
            LeaderboardScoreUploaded_t result = new LeaderboardScoreUploaded_t { m_hSteamLeaderboard = hSteamLeaderboard, m_nScore = nScore };
            Board b = BoardOf(hSteamLeaderboard);
            if (b != null)
            {
                Entry mine = b.entries.FirstOrDefault(e => e.user.m_SteamID == localUser.m_SteamID);
                result.m_nGlobalRankPrevious = b.RankOf(localUser);
                bool keep = mine != null && eLeaderboardUploadScoreMethod == ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest && !b.Better(nScore, mine.score);
                if (!keep)
                {
                    if (mine == null) b.entries.Add(mine = new Entry { user = localUser });
                    result.m_bScoreChanged = (byte)(mine.score != nScore || result.m_nGlobalRankPrevious == 0 ? 1 : 0);
                    mine.score = nScore;
                    mine.order = ++uploads;
                    mine.details = pScoreDetails == null ? new int[0] : pScoreDetails.Take(cScoreDetailsCount).ToArray();
                }
                result.m_nGlobalRankNew = b.RankOf(localUser);
                result.m_bSuccess = 1;
            }
            return SteamAPI.Call(result);
        }

        // Global: ranks nRangeStart..nRangeEnd; GlobalAroundUser: that range around the user's rank; Friends: the user's own entry.
        public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
        {
            SteamAPI.TestIfAvailableClient();
            Board b = BoardOf(hSteamLeaderboard);
            List<Entry> chosen = new List<Entry>();
            if (b != null)
            {
                List<Entry> ranked = b.Ranked();
                int mine = b.RankOf(localUser);
                if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal)
                    chosen = ranked.Where(e => e.rank >= nRangeStart && e.rank <= nRangeEnd).ToList();
                else if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser && mine > 0)
                    chosen = ranked.Where(e => e.rank >= mine + nRangeStart && e.rank <= mine + nRangeEnd).ToList();
                else if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends)
                    chosen = ranked.Where(e => e.user.m_SteamID == localUser.m_SteamID).ToList();
            }
            ulong handle = ++lastDownload;
            downloads[handle] = chosen.Select(e => new LeaderboardEntry_t { m_steamIDUser = e.user, m_nGlobalRank = e.rank, m_nScore = e.score, m_cDetails = e.details.Length }).ToList();
            downloadDetails[handle] = chosen.Select(e => e.details).ToList();
            return SteamAPI.Call(new LeaderboardScoresDownloaded_t
            {
                m_hSteamLeaderboard = hSteamLeaderboard,
                m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t(handle),
                m_cEntryCount = chosen.Count
            });
        }

        public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
        {
            SteamAPI.TestIfAvailableClient();
            pLeaderboardEntry = new LeaderboardEntry_t();
            List<LeaderboardEntry_t> list;
            if (!downloads.TryGetValue(hSteamLeaderboardEntries.m_SteamLeaderboardEntries, out list) || index < 0 || index >= list.Count) return false;
            pLeaderboardEntry = list[index];
            int[] details = downloadDetails[hSteamLeaderboardEntries.m_SteamLeaderboardEntries][index];
            if (pDetails != null)
                for (int i = 0; i < details.Length && i < cDetailsMax && i < pDetails.Length; i++) pDetails[i] = details[i];
            return true;
        }

        // ---------- stats and achievements ----------

        // Makes the user's stats and achievements available at once (Get/Set fail before it).
        public static bool RequestCurrentStats()
        {
            SteamAPI.TestIfAvailableClient();
            // No UserStatsReceived_t callback is posted in this stub, whereas Steamworks.NET's
            // RequestCurrentStats is answered later by that callback.
            statsReceived = true;
            return true;
        }

        /// <summary>
        /// Only the int overload exists here; Steamworks.NET also offers GetStat and SetStat for
        /// float stats.
        /// </summary>
        public static bool GetStat(string pchName, out int pData)
        {
            SteamAPI.TestIfAvailableClient();
            pData = 0;
            if (!statsReceived) return false;
            // A stat name never set reads as 0 with true in this stub, while Steamworks.NET
            // returns false for a stat not defined for the app.
            stats.TryGetValue(pchName, out pData);
            return true;
        }

        public static bool SetStat(string pchName, int nData)
        {
            SteamAPI.TestIfAvailableClient();
            if (!statsReceived) return false;
            stats[pchName] = nData;
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            SteamAPI.TestIfAvailableClient();
            pbAchieved = statsReceived && achievements.Contains(pchName);
            // Any achievement name counts as valid here; Steamworks.NET returns false for an
            // achievement not defined for the app, and SetAchievement does the same.
            return statsReceived;
        }

        public static bool SetAchievement(string pchName)
        {
            SteamAPI.TestIfAvailableClient();
            if (!statsReceived) return false;
            achievements.Add(pchName);
            return true;
        }

        public static bool StoreStats()
        {
            SteamAPI.TestIfAvailableClient();
            // Nothing is sent and no UserStatsStored_t callback follows in this stub, unlike
            // Steamworks.NET, where StoreStats uploads the stats and later posts that callback.
            return statsReceived;
        }
    }
}
