/*
 * Uploads the player's stats and challenge times to Steam leaderboards. Each request adds a new
 * UpdateLB component to this GameObject, so several uploads can run at once. Each one finds its
 * board by name, uploads the score read from SteamStatsAndAchievements, and destroys itself after
 * a successful upload. A failed upload is retried from the find step after two seconds. When
 * enabled with Steam initialized, it refreshes the ranking, games-played and wins boards with a
 * forced update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Steamworks;

public class Steam_LeaderBoards : MonoBehaviour
{
    private static Steam_LeaderBoards s_singleton;
    /// <summary>
    /// Found in the scene on first access and cached. It returns null if no instance exists.
    /// </summary>
    public static Steam_LeaderBoards singleton
    {
        get
        {
            if (s_singleton == null)
            {
                s_singleton = FindObjectOfType<Steam_LeaderBoards>();
            }
            return s_singleton;
        }
    }
    private List<UpdateLB> lbList = new List<UpdateLB>();

    void OnEnable()
    {
        if (!SteamManager.Initialized)
        {
            Debug.Log("Not initialized");
            return;
        }
        // ForceUpdate replaces the stored entry even when the new score is lower, unlike the
        // KeepBest method used for challenge times.
        UpdateLeaderBoard(leaderBoard.Ranking, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate);
        UpdateLeaderBoard(leaderBoard.TotalGames, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate);
        UpdateLeaderBoard(leaderBoard.Wins, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate);
    }

    public void UpdateLeaderBoard(leaderBoard lbType, ELeaderboardUploadScoreMethod updateMethod)
    {
        if (!SteamManager.Initialized)
        {
            Debug.Log("Not initialized");
            return;
        }
        // A fresh component per call keeps each upload's handles, board type and score apart from
        // the others.
        UpdateLB lb = gameObject.AddComponent<UpdateLB>();
        lb.InitializeUpload(lbType, updateMethod);
    }

    private class UpdateLB : MonoBehaviour
    {
        //CallResults
        private CallResult<LeaderboardFindResult_t> lbFindResult;
        private CallResult<LeaderboardScoresDownloaded_t> lbScoresDL;
        private CallResult<LeaderboardScoreUploaded_t> lbScoresUL;
        //Helper Variables
        private SteamLeaderboard_t m_leaderBoard;
        private SteamLeaderboardEntries_t m_SteamLeaderboardEntries;
        private ELeaderboardUploadScoreMethod updateMethod;

        public leaderBoard lbType = leaderBoard.Minerals;
        private bool upSuccess = true;
        private int success;
        private int score;

        /// <summary>
        /// Creates the three CallResult handlers that will receive the asynchronous Steam results,
        /// then starts the find step. Both must happen before any result can arrive.
        /// </summary>
        public void InitializeUpload(leaderBoard _lbType, ELeaderboardUploadScoreMethod _updateMethod)
        {
            lbType = _lbType;
            updateMethod = _updateMethod;

            lbFindResult = CallResult<LeaderboardFindResult_t>.Create(OnLeaderBoardFindResults);
            lbScoresDL = CallResult<LeaderboardScoresDownloaded_t>.Create(OnLeaderBoardDownloaded);
            lbScoresUL = CallResult<LeaderboardScoreUploaded_t>.Create(OnLeaderBoardUploaded);

            UpdateLeadboard();
        }

        private void UpdateLeadboard()
        {
            // The score is read inside GetLBType, so a retry after a failed upload picks up the
            // current stat value.
            GetLeaderBoard(GetLBType(lbType));
        }

        private string GetLBType(leaderBoard lbType)
        {

            // Maps the board type to its Steam leaderboard name and fills score from the matching
            // stat. A type with no case yields an empty name, and GetLeaderBoard then makes no
            // request.
            switch (lbType)
            {
                case leaderBoard.Ranking:
                    score = SteamStatsAndAchievements.singleton.m_ELO;
                    lbType = leaderBoard.Ranking;
                    return "_ELORanking";
                case leaderBoard.AllResource:
                    lbType = leaderBoard.AllResource;
                    score = SteamStatsAndAchievements.singleton.m_AllResourceTime;
                    return "AllResourceChallenge";
                case leaderBoard.BP:
                    lbType = leaderBoard.BP;
                    score = SteamStatsAndAchievements.singleton.m_BuildPointTime;
                    return "BPChallenge";
                case leaderBoard.Minerals:
                    lbType = leaderBoard.Minerals;
                    score = SteamStatsAndAchievements.singleton.m_MineralTime;
                    return "GoldChallenge";
                case leaderBoard.Lumber:
                    lbType = leaderBoard.Lumber;
                    score = SteamStatsAndAchievements.singleton.m_LumberTime;
                    return "LumberChallenge";
                case leaderBoard.Stone:
                    lbType = leaderBoard.Stone;
                    score = SteamStatsAndAchievements.singleton.m_StoneTime;
                    return "StoneChallenge";
                case leaderBoard.TotalGames:
                    lbType = leaderBoard.TotalGames;
                    score = SteamStatsAndAchievements.singleton.m_GamesStarted;
                    return "_NumGames";
                case leaderBoard.Wins:
                    lbType = leaderBoard.Wins;
                    score = SteamStatsAndAchievements.singleton.m_PlayersBeat;
                    return "_NumWins";
                default:
                    return string.Empty;
            }
        }

        public void GetLeaderBoard(string lb)
        {
            if (lb == string.Empty)
            {
                return;
            }
            // FindLeaderboard is asynchronous. Binding its handle to lbFindResult makes
            // OnLeaderBoardFindResults run when the lookup finishes.
            SteamAPICall_t handle = SteamUserStats.FindLeaderboard(lb);
            lbFindResult.Set(handle);
        }

        public void UploadLBData()
        {
            // Uploads the score with no extra detail values, using the upload method the caller
            // chose.
            SteamAPICall_t upload = SteamUserStats.UploadLeaderboardScore(m_leaderBoard, updateMethod, score, null, 0);
            lbScoresUL.Set(upload);
        }

        private void OnLeaderBoardFindResults(LeaderboardFindResult_t pCallback, bool bIOFailure)
        {
            // If the board is not found, no upload is made and this component stays without
            // retrying.
            if (pCallback.m_bLeaderboardFound != 0)
            {
                m_leaderBoard = pCallback.m_hSteamLeaderboard;
                UploadLBData();
            }
        }

        private void OnLeaderBoardDownloaded(LeaderboardScoresDownloaded_t pCallback, bool bIOFailure)
        {
            m_SteamLeaderboardEntries = pCallback.m_hSteamLeaderboardEntries;
        }

        private void OnLeaderBoardUploaded(LeaderboardScoreUploaded_t pCallback, bool bIOFailure)
        {
            // On success, a line such as "Wins Updated. Score : 12 Global Rank : 340" goes to the
            // stats UI if one exists, and the component removes itself.
            if (pCallback.m_bSuccess != 0)
            {
                upSuccess = true;
                if (SteamStatsUpdateUI.singleton != null)
                {
                    SteamStatsUpdateUI.singleton.AddUpdate(lbType.ToString() + " Updated. Score : " + pCallback.m_nScore + " Global Rank : " + pCallback.m_nGlobalRankNew);
                }
                Destroy(this);
            }
            else
            {
                upSuccess = false;
                // On failure, the whole find-and-upload chain runs again after two seconds, and
                // this repeats after every failed upload.
                StartCoroutine(WaitToUpdate());
            }

        }

        IEnumerator WaitToUpdate()
        {
            yield return new WaitForSeconds(2);
            UpdateLeadboard();
            yield return null;
        }
    }
}
