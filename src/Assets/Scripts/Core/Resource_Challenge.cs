/*
 * A timed challenge won by collecting enough of one resource, or of every kind together. Start
 * subscribes CollectResource to the matching WareHouse drop-off events or to Flag_BP's addBp, and
 * each event adds to numHasBeenCollected. Once started, Update advances the timer and counter text
 * until CheckForComplete stops returning incomplete. It then records the time with
 * SteamStatsAndAchievements, posts it to the matching Steam leaderboard with KeepBest, and
 * disables itself. A gold result also unlocks an achievement for that resource.
 */
using UnityEngine;
using UnityEngine.UI;

public class Resource_Challenge : Base_Challenge
{
    public enum ResourceType
    {
        lumber,
        stone,
        mineral,
        buildPts,
        all
    }

    public ResourceType resource;

    ///How Much Of The Resource Given Does Player Need To Collect For Complete?
    public int amountToCollect;
    public int numHasBeenCollected = 0;
    public Text counterText;

    void Start()
    {
        counterText = GameObject.Find("Challenge Counter").GetComponent<Text>();
        // For all, one handler is attached to four events, so lumber, stone, mineral and
        // build-point amounts add into a single total.
        switch (resource)
        {
            case ResourceType.lumber:
                WareHouse.dropOffLumber += CollectResource;
                break;
            case ResourceType.mineral:
                WareHouse.dropOffMinerals += CollectResource;
                break;
            case ResourceType.stone:
                WareHouse.dropOffStone += CollectResource;
                break;
            case ResourceType.buildPts:
                Flag_BP.addBp += CollectResource;
                break;
            case ResourceType.all:
                WareHouse.dropOffLumber += CollectResource;
                WareHouse.dropOffMinerals += CollectResource;
                WareHouse.dropOffStone += CollectResource;
                Flag_BP.addBp += CollectResource;
                break;
        }
        // For example, resource lumber gives "Resource_lumber", using the enum name as written.
        challengeName = "Resource_" + resource.ToString();
    }

    void OnDisable()
    {
        // The all case is handled in OnDestroy, so an all challenge disabled after finishing still
        // receives drop-off events until it is destroyed.
        switch (resource)
        {
            case ResourceType.lumber:
                WareHouse.dropOffLumber -= CollectResource;
                break;
            case ResourceType.mineral:
                WareHouse.dropOffMinerals -= CollectResource;
                break;
            case ResourceType.stone:
                WareHouse.dropOffStone -= CollectResource;
                break;
            case ResourceType.buildPts:
                Flag_BP.addBp -= CollectResource;
                break;
            case ResourceType.all:
                break;
        }
    }

    void OnDestroy()
    {
        if (resource == ResourceType.all)
        {
            WareHouse.dropOffLumber -= CollectResource;
            WareHouse.dropOffMinerals -= CollectResource;
            WareHouse.dropOffStone -= CollectResource;
            Flag_BP.addBp -= CollectResource;
        }
    }

    void Update()
    {
        if (!start)
        {
            return;
        }
        // Update disables the component right after the first result that is not incomplete, so
        // the leaderboard update below happens once per finished run.
        if (CheckForComplete() == CompleteType.incomplete)
        {
            timeSinceStart += Time.deltaTime;
            if (counterText != null)
            {
                // For example, "Collected : 30 / 100".
                counterText.text = "Collected : " + numHasBeenCollected.ToString() + " / " + amountToCollect.ToString();
            }
        }
        else
        {
            // Skips reporting when the timer never advanced.
            if (timeSinceStart > 0)
            {
                UpdateResourceLeaderBoard();
            }
            this.enabled = false;
        }
    }

    public override CompleteType CheckForComplete()
    {
        // With amountToCollect 100 and drops of 30, the fourth drop brings the total to 120 and
        // marks the challenge complete.
        if (numHasBeenCollected >= amountToCollect)
        {
            complete = true;
        }
        CompleteType ct = base.CheckForComplete();
        // Only a gold grade unlocks the achievement for this resource type.
        if (ct == CompleteType.gold)
        {
            switch (resource)
            {
                case ResourceType.lumber:
                    SteamStatsAndAchievements.singleton.UnlockLumberJack();
                    break;
                case ResourceType.stone:
                    SteamStatsAndAchievements.singleton.UnlockRockPicker();
                    break;
                case ResourceType.mineral:
                    SteamStatsAndAchievements.singleton.UnlockGoldDigger();
                    break;
                case ResourceType.buildPts:
                    SteamStatsAndAchievements.singleton.UnlockExpansivePants();
                    break;
                case ResourceType.all:
                    SteamStatsAndAchievements.singleton.UnlockResourceKing();
                    break;
            }
        }
        return ct;
    }

    /// <summary>
    /// The stat call comes first. The leaderboard upload then reads its score from the matching
    /// SteamStatsAndAchievements field, such as m_LumberTime.
    /// </summary>
    private void UpdateResourceLeaderBoard()
    {
        switch (resource)
        {
            case ResourceType.lumber:
                SteamStatsAndAchievements.singleton.Lumber_Challenge_Time(timeSinceStart);
                Steam_LeaderBoards.singleton.UpdateLeaderBoard(leaderBoard.Lumber, Steamworks.ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest);
                break;
            case ResourceType.mineral:
                SteamStatsAndAchievements.singleton.Mineral_Challenge_Time(timeSinceStart);
                Steam_LeaderBoards.singleton.UpdateLeaderBoard(leaderBoard.Minerals, Steamworks.ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest);
                break;
            case ResourceType.stone:
                SteamStatsAndAchievements.singleton.Stone_Challenge_Time(timeSinceStart);
                Steam_LeaderBoards.singleton.UpdateLeaderBoard(leaderBoard.Stone, Steamworks.ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest);
                break;
            case ResourceType.buildPts:
                SteamStatsAndAchievements.singleton.BP_Challenge_Time(timeSinceStart);
                Steam_LeaderBoards.singleton.UpdateLeaderBoard(leaderBoard.BP, Steamworks.ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest);
                break;
            case ResourceType.all:
                SteamStatsAndAchievements.singleton.AllResource_Challenge_Time(timeSinceStart);
                Steam_LeaderBoards.singleton.UpdateLeaderBoard(leaderBoard.AllResource, Steamworks.ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest);
                break;


        }
    }

    //Collect Resource /////CallBack
    private void CollectResource(int resource)
    {
        // Shared by every subscribed event. For addBp, the argument is the number of build points
        // just granted.
        numHasBeenCollected = numHasBeenCollected + resource;
    }

}
