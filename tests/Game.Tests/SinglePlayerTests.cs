/*
 * Covers the single player challenges: the picker in the main menu, the start of a challenge map,
 * medals and Steam rewards, the win panel, the store, build prices, cost buttons and chat cheats.
 * Most tests start through Play.Challenge, which turns hints on and loads the BP challenge;
 * PlaceFlagAndWin then places a flag and lets 60 seconds of game time pass so BP is finished.
 * Values are read from the managers' singletons and from UI Text found by object name.
 */
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SinglePlayerTests
{
    static string Text(string name) { return Play.Obj(name).GetComponent<Text>().text; }

    static void PlaceFlagAndWin()
    {
        Play.Challenge("BP");
        // One flag at (30, 0) finishes BP; the later medal test expects a best time between 40 and
        // 60 seconds.
        Play.Do("button Flag", "clickat 30 0", "wait 60");
    }

    [Fact]
    public void S1_Challenge_picker_shows_the_challenge_and_Play_loads_its_map()
    {
        Play.Boot();
        // Play with no challenge picked plays the error sound and stays on the main menu.
        Play.Do("button Single Player", "button Play");
        Assert.True(UI_Audio.singleton.error.isPlaying);
        Assert.Equal(Scenes.MainMenu, Application.loadedLevel);
        Play.Boot();
        Play.Do("button Single Player", "button Lumber");
        Assert.Equal("Collect 30 lumber.", Text("Challenge Description"));
        Assert.Equal("Lumber", Play.Obj("Challenge Image").GetComponent<Image>().sprite.name);
        Assert.Equal("Best Time --:--", Text("BestTimeText"));
        Assert.Equal("Lumber", ChallengeManager.singleton.challengeName);
        Assert.Single(ChallengeManager.singleton.currentChallenge);
        Play.NoExceptions();
        // Add Stone appends a second challenge; after Play the manager's current name is the last
        // one added, Stone.
        Play.Do("button Add Stone");
        Assert.Equal(new[] { "Lumber", "Stone" }, ChallengeManager.singleton.currentChallenge.Select(c => c.challengeName));
        Play.Do("button Play", "frames 2");
        Assert.Equal(Scenes.ChallengeMap, Application.loadedLevel);
        Assert.Equal("Stone", ChallengeManager.singleton.challengeName);
    }

    [Fact]
    public void S2_Single_player_start_spawns_the_flag_and_starts_the_challenge_after_the_first_placement()
    {
        Play.Challenge("BP");
        // Single player runs as an offline Photon room where this client is master.
        Assert.True(PhotonNetwork.offlineMode && PhotonNetwork.inRoom && PhotonNetwork.isMasterClient);
        Assert.InRange(SP_Start.singleton.teamNumber, 1, 4);
        Assert.Equal(Vector3.zero, Play.Obj("Flag_Generic(Clone)").transform.position);
        Assert.Equal("Collected : ---", Text("Challenge Counter"));
        Assert.True(Play.Shown("Challenge"));
        Assert.False(Play.Shown("Single Player Win Lose"));
        Assert.True(NotificationsManager.singleton.gameStart);
        // A second with nothing placed does not start the challenge.
        Play.Do("wait 1");
        Assert.False(ChallengeManager.singleton.startChallenge);
        // The first placement starts it, and the counter switches from --- to 0 / 50.
        Play.Do("button Flag", "clickat 30 0", "wait 1");
        Assert.True(ChallengeManager.singleton.startChallenge);
        Assert.Equal("Collected : 0 / 50", Text("Challenge Counter"));
    }

    [Fact]
    public void S3_Build_point_challenge_finished_in_gold_time_gives_gold_achievement_stat_and_leaderboard()
    {
        PlaceFlagAndWin();
        Assert.True(Play.Shown("Single Player Win Lose"));
        Assert.True(Play.Shown("Gold Trophy"));
        Assert.False(Play.Shown("Trophy") || Play.Shown("Silver Trophy"));
        Assert.True(SteamUserStats.GetAchievement("ACH_EXPANSIVE_PANTS", out bool achieved) && achieved);
        SteamUserStats.GetStat("BuildPointTime", out int best);
        Assert.InRange(best, 40, 60);
        // The leaderboard report appears after 3 seconds, with the same best time read from the
        // stat.
        Play.Do("wait 3");
        Assert.Contains("BP Updated. Score : " + best + " Global Rank : 1", Text("Steam Update Text"));
    }

    [Fact]
    public void S3_Win_panel_waits_for_every_challenge_played_together()
    {
        Play.Boot();
        // BP finished with Lumber also queued: the win panel stays hidden while Lumber is
        // unfinished.
        Play.Do("button Single Player", "button BP", "button Add Lumber", "button Play", "frames 3", "button Flag", "clickat 30 0", "wait 60");
        Assert.False(Play.Shown("Single Player Win Lose"));
    }

    [Fact]
    public void S3_Medal_follows_the_time_limits()
    {
        // Medal trace with gold 120 and silver 180: not started or not complete is incomplete;
        // complete at 100 s is gold, at 150 s silver, at 200 s plain complete.
        Base_Challenge challenge = new GameObject("Challenge").AddComponent<Base_Challenge>();
        challenge.timeLimitGold = 120;
        challenge.timeLimitSilver = 180;
        Assert.Equal(CompleteType.incomplete, challenge.CheckForComplete());
        challenge.start = true;
        Assert.Equal(CompleteType.incomplete, challenge.CheckForComplete());
        challenge.complete = true;
        challenge.timeSinceStart = 100;
        Assert.Equal(CompleteType.gold, challenge.CheckForComplete());
        challenge.timeSinceStart = 150;
        Assert.Equal(CompleteType.silver, challenge.CheckForComplete());
        challenge.timeSinceStart = 200;
        Assert.Equal(CompleteType.complete, challenge.CheckForComplete());
    }

    [Fact]
    public void S4_Win_panel_keep_playing_hides_it_back_to_menu_ends_single_player()
    {
        PlaceFlagAndWin();
        Assert.Equal(Text("Completed Time"), Text("Best Time"));
        Play.Do("button Keep Playing");
        Assert.False(Play.Shown("Single Player Win Lose"));
        // Reactivated by hand so Back To Menu can be pressed after Keep Playing hid it.
        Play.Obj("Single Player Win Lose").SetActive(true);
        Play.Do("button Back To Menu", "frames 3");
        Assert.Equal(Scenes.MainMenu, Application.loadedLevel);
        // Back in the menu there is only one ChallengeManager, its challenge is stopped and both
        // single player flags are off.
        Assert.Single(Object.FindObjectsOfType<ChallengeManager>());
        Assert.False(ChallengeManager.singleton.startChallenge);
        Assert.False(PhotonNetwork.offlineMode || SP_Start.isSinglePlayer);
        Play.Do("button Single Player", "button BP");
        // The best time from this run is kept and shown on the picker.
        Assert.StartsWith("Best Time  0:", Text("BestTimeText"));
    }

    [Fact]
    public void S5_Store_pays_for_purchases_refuses_what_it_cannot_afford_and_refreshes_the_HUD()
    {
        Play.Challenge("BP");
        Enconomy_Manager store = Enconomy_Manager.singleton;
        Assert.True(store.CheckFunds("Warehouse"));
        // Starting lumber is 100, so the Warehouse leaves 70 lumber and 80 stone.
        Assert.True(store.MakePurchase("Warehouse"));
        Assert.Equal(70, store.lumber);
        Assert.Equal(80, store.stone);
        // Catapult is unaffordable: the purchase is refused and nothing is taken.
        Assert.False(store.CheckFunds("Catapult"));
        Assert.False(store.MakePurchase("Catapult"));
        Assert.Equal(70, store.lumber);
        // An unknown asset name is reported as not affordable.
        Assert.False(store.CheckFunds("nothing"));
        // Losing half of 70 lumber leaves 35; the HUD shows it after a second.
        store.LostResources(0.5f);
        Assert.Equal(35, store.lumber);
        Play.Do("wait 1");
        Assert.Equal("35", Text("Lumber"));
    }

    [Fact]
    public void S6_Prices_grow_with_each_asset_built_up_to_their_limit()
    {
        Play.Challenge("BP");
        // The first flag costs 20 lumber, leaving 80.
        Play.Do("button Flag", "clickat 30 0", "frames 2");
        Assert.Equal(80, Enconomy_Manager.singleton.lumber);
        prices flag = Build_Costs.singleton.GetPrices("Flag");
        Assert.Equal(30, flag.lumber);
        // Reading the price twice does not raise it; only RegisterNum does.
        Assert.Equal(30, Build_Costs.singleton.GetPrices("Flag").lumber);
        Build_Costs.singleton.RegisterNum("Flag", 1);
        // The price goes 30, then 45 after one more flag, 67 after five more, and stops at 100
        // however many more are counted.
        Assert.Equal(45, Build_Costs.singleton.GetPrices("Flag").lumber);
        for (int i = 0; i < 5; i++) Build_Costs.singleton.RegisterNum("Flag", 1);
        Assert.Equal(67, Build_Costs.singleton.GetPrices("Flag").lumber);
        for (int i = 0; i < 3; i++) { Build_Costs.singleton.RegisterNum("Flag", 1); Build_Costs.singleton.GetPrices("Flag"); }
        Assert.Equal(100, Build_Costs.singleton.GetPrices("Flag").lumber);
        Assert.Equal(0, Build_Costs.singleton.GetPrices("Flag").bp);
    }

    [Fact]
    public void S7_Build_buttons_show_their_cost_and_tint_by_affordability()
    {
        Play.Challenge("BP");
        Image flag = Play.Obj("Build Menu/Flag").GetComponent<Image>();
        // The same cost of 20 lumber appears first in the button text.
        Assert.Equal("Cost : 20 - 0 - 10 - 0", Text("Flag Cost"));
        Color affordable = flag.color;
        // With 5 lumber the flag is unaffordable, and within a second the button tint changes.
        Enconomy_Manager.singleton.lumber = 5;
        Play.Do("wait 1");
        Assert.NotEqual(affordable, flag.color);
        Color cantAfford = flag.color;
        // Clicking it anyway marks the button clicked and changes the tint again, but the flag
        // placement object stays inactive.
        Play.Do("button Flag", "wait 1");
        Assert.True(Play.Obj("Build Menu/Flag").GetComponent<UI_CostChecker>().clicked);
        Assert.NotEqual(cantAfford, flag.color);
        Assert.False(Play.Obj("Flag_Generic").activeSelf);
    }

    [Fact]
    public void S8_Cheat_codes_typed_in_chat_add_resources()
    {
        Play.Challenge("BP");
        // The stone cheat sets stone to 200.
        Play.Do("press Return", "type stone", "press Return");
        Assert.Equal(200, Enconomy_Manager.singleton.stone);
        // bp and addall each take a separate Return, open, type and Return cycle; afterwards build
        // points and lumber are both 600.
        Play.Do("press Return", "type bp", "press Return", "press Return", "type addall", "press Return");
        Assert.Equal(600, Enconomy_Manager.singleton.buildPoints);
        Assert.Equal(600, Enconomy_Manager.singleton.lumber);
        // Ordinary text changes no resource; Distinct reduces the chat lines to the cheat notice
        // and hello.
        Play.Do("press Return", "type hello", "press Return");
        Assert.Equal(600, Enconomy_Manager.singleton.lumber);
        Assert.Equal(new[] { "Player : ~ Cheat Used ~", "Player : hello" },
            Object.FindObjectsOfType<Text>().Where(t => t.name == "Chat Message(Clone)").Select(t => t.text).Distinct());
    }
}
