/*
 * Drives the online lobby and match flow through Play commands such as room, player, leave,
 * button, frames and wait, with PhotonServer calls acting for other players' clients. Tests seed
 * server rooms or Steam stats first, then boot and join, and assert on UI text, room state and
 * Steam stats. In the room command the number is the map: rooms with 6 lead to FourCorners and
 * rooms with 5 to Battle Map. The three helpers read a Text by path, the PhotonView of an object,
 * and the texts of the Text components under a parent.
 */
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MultiplayerTests
{
    static string Text(string path) { return Play.Obj(path).GetComponent<Text>().text; }
    static PhotonView View(GameObject go) { return go.GetComponent<PhotonView>(); }
    /// <summary>
    /// The parameterless GetComponentsInChildren skips inactive children, so only Texts that are
    /// active are returned.
    /// </summary>
    static string[] Lines(string parent) { return Play.Obj(parent).GetComponentsInChildren<Text>().Select(t => t.text).ToArray(); }

    [Fact]
    public void L1_Multiplayer_button_connects_behind_the_overlay_and_cancel_returns_to_the_menu()
    {
        Play.Boot();
        Play.Do("button Multiplayer");
        // The connecting overlay sits over the create room menu, so both are active at once while
        // connecting.
        Assert.True(Play.Shown("Connecting") && Play.Shown("Create Room Menu"));
        Assert.Equal("Connecting to the server", Text("Connecting Text"));
        Assert.False(Play.Shown("Single Player"));
        // One frame is enough for the connection and lobby join to finish and for the overlay to
        // hide.
        Play.Do("frames 1");
        Assert.True(PhotonNetwork.connected && PhotonNetwork.insideLobby);
        Assert.False(Play.Shown("Connecting"));
        Play.Boot();
        // Cancel while connecting must undo the switch: the start menu comes back and the overlay
        // and room menu are hidden.
        Play.Do("button Multiplayer", "button Cancel");
        Assert.True(Play.Shown("Single Player") && Play.Shown("Start Menu"));
        Assert.False(Play.Shown("Connecting") || Play.Shown("Create Room Menu"));
        Play.NoExceptions();
    }

    [Fact]
    public void L2_Lobby_shows_the_server_numbers_and_the_players_Steam_stats()
    {
        Play.Boot();
        // Seeds the Steam stats that the lobby panel is expected to show, such as ELO 1250 and
        // PlayersBeat 4.
        foreach (var stat in new[] { ("ELO", 1250), ("GamesStarted", 5), ("GamesWon", 3), ("PlayersBeat", 4), ("PlayersLostTo", 2) })
            SteamUserStats.SetStat(stat.Item1, stat.Item2);
        // Players on the master server outside any room; Players Online expects 7 with three rooms
        // seeded as well.
        PhotonServer.playersOnMaster = 3;
        // Connects, cancels and connects again, then waits 5 seconds, so the panel is read after a
        // second connection.
        Play.Do("room Cara 5", "room Dan 6", "room Eve 5 sql", "load Main Menu", "button Multiplayer", "button Cancel", "button Multiplayer", "wait 5");
        Assert.Equal("2", Text("Games"));
        Assert.Equal("2", Text("Open Games"));
        Assert.Equal("7", Text("Players Online"));
        Assert.Equal("1250", Text("ELO"));
        Assert.Equal("3 - 2", Text("Wins - Losses"));
        Assert.Equal("4", Text("Players Beaten"));
        Assert.Equal("2", Text("Players Lost To"));
        // Players In Games and Games Running both expect 3, as three rooms were seeded, while
        // Games and Open Games expect 2.
        Assert.Equal("3", Text("Players In Games"));
        Assert.Equal("3", Text("Games Running"));
        Assert.False(Play.Shown("Reset Stats"));
    }

    [Fact]
    public void L3_Find_game_joins_another_players_room_for_the_chosen_map()
    {
        Play.Boot();
        // Ben's room is on map 6 and Anna's on map 5, so picking Battle Map is expected to match
        // Anna only.
        Play.Do("room Ben 6 sql", "room Anna 5 sql", "button Multiplayer", "frames 2", "button Battle Map");
        Assert.Equal("Battle Map", Text("Selected Map"));
        Assert.Equal(2, UI_SetMapInfo.singleton.numPlayers);
        Play.Do("button Find Game");
        Assert.Equal("Anna", PhotonNetwork.room.name);
        Assert.Equal(Scenes.BattleMap, Application.loadedLevel);
    }

    [Fact]
    public void L3_Find_game_creates_a_room_for_the_map_after_the_retries()
    {
        Play.Boot();
        // Cara's room is on map 4, which does not match Four Corners, so no room can be joined and
        // the client is still searching 2 seconds later.
        Play.Do("room Cara 4", "button Multiplayer", "frames 2", "button Four Corners", "button Find Game", "wait 2");
        Assert.False(PhotonNetwork.inRoom);
        Assert.True(Play.Shown("Looking Text"));
        // Three more seconds and the search has created its own room: this client is master, C0
        // holds map 6 and at most 4 players fit.
        Play.Do("wait 3");
        Assert.True(PhotonNetwork.isMasterClient);
        Assert.Equal(6, PhotonNetwork.room.customProperties["C0"]);
        Assert.Equal(4, PhotonNetwork.room.maxPlayers);
        Assert.Equal(Scenes.FourCorners, Application.loadedLevel);
    }

    [Fact]
    public void L3_Without_a_chosen_map_any_game_is_joined_or_one_made_and_its_map_loaded()
    {
        Play.Boot();
        // With no map picked, Find Game joins Ben's room and loads its map 6, Four Corners.
        Play.Do("room Ben 6 sql", "button Multiplayer", "frames 2", "button Find Game", "frames 3");
        Assert.Equal("Ben", PhotonNetwork.room.name);
        Assert.Equal(Scenes.FourCorners, Application.loadedLevel);
        Play.Boot();
        // With no rooms at all, the wait ends in a new room, and the loaded level must equal
        // whatever map was stored under C0.
        Play.Do("button Multiplayer", "frames 2", "button Find Game", "wait 6");
        Assert.True(PhotonNetwork.isMasterClient);
        Assert.Equal(PhotonNetwork.room.customProperties["C0"], Application.loadedLevel);
        Play.NoExceptions();
    }

    [Fact]
    public void L4_Room_browser_lists_the_rooms_and_joins_the_selected_one()
    {
        Play.Boot();
        Play.Do("room Cara 5", "room Dan 6", "button Multiplayer", "frames 2");
        // Rows are numbered from 1 in list order; each shows the room name, players as joined /
        // max, and the raw map number.
        Assert.Equal("Cara", Text("Room 1 Text"));
        Assert.Equal("1 / 4", Text("Room 1 Players"));
        Assert.Equal("6", Text("Room 2 Map"));
        Assert.False(Play.Shown("Room 3"));
        // Join Room with no row selected does nothing: no room and still the main menu.
        Play.Do("button Join Room", "frames 2");
        Assert.False(PhotonNetwork.inRoom);
        Assert.Equal(Scenes.MainMenu, Application.loadedLevel);
        // Selecting row 2 and joining enters Dan's room and loads its map 6, Four Corners.
        Play.Do("button Room 2", "button Join Room", "frames 2");
        Assert.Equal("Dan", PhotonNetwork.room.name);
        Assert.Equal(Scenes.FourCorners, Application.loadedLevel);
    }

    [Fact]
    public void L4_Room_list_follows_the_server_rooms_that_close_go()
    {
        Play.Boot();
        // Cara leaves her room, and one frame later the list has moved Dan up to row 1 with no
        // second row.
        Play.Do("room Cara 5", "room Dan 6", "button Multiplayer", "frames 2", "leave Cara", "frames 1");
        Assert.Equal("Dan", Text("Room 1 Text"));
        Assert.False(Play.Shown("Room 2"));
    }

    [Fact]
    public void L5_Staged_player_entry_is_made_for_the_local_player_in_the_room()
    {
        Play.Boot();
        PhotonPlayer anna = Play.JoinAnnasGame();
        PhotonView mine = View(Play.Obj("Staged Player(Clone)"));
        Assert.True(mine.isMine);
        Assert.Equal(PhotonNetwork.player.ID, mine.ownerId);
        // A copy instantiated by Anna's client makes a second staged entry that the local player
        // does not own.
        PhotonServer.Instantiate(anna, "Staged Player", Vector3.zero, Quaternion.identity);
        Assert.Equal(2, Object.FindObjectsOfType<PhotonView>().Count(v => v.name == "Staged Player(Clone)"));
        Play.Boot();
        // Joining from the room browser also stages exactly one entry, owned by the local player.
        Play.Do("room Cara 5", "button Multiplayer", "frames 2", "button Room 1", "button Join Room", "frames 3");
        Assert.True(View(Play.Obj("Staged Player(Clone)")).isMine);
        Assert.Single(Object.FindObjectsOfType<PhotonView>(), v => v.name == "Staged Player(Clone)");
    }

    [Fact]
    public void L5_Without_a_room_the_multiplayer_map_stages_and_spawns_nothing()
    {
        Play.Boot();
        // Loading the map directly, outside any room, must spawn no staged player and no flag, and
        // show no end screen.
        Play.Do("load Battle Map", "wait 1");
        Assert.Null(Play.Obj("Staged Player(Clone)"));
        Assert.Null(Play.Obj("Flag_Generic(Clone)"));
        Assert.False(Play.Shown("Dead Screen") || Play.Shown("Winner"));
    }

    [Fact]
    public void L6_In_game_chat_sends_in_the_team_colour_receives_fades_locks_and_takes_cheats()
    {
        Play.Boot();
        // The Steam persona name becomes the sender label in the chat lines.
        SteamFriends.personaName = "Hero";
        PhotonPlayer anna = Play.JoinAnnasGame();
        UI_EVROVIO_Chat chat = UI_EVROVIO_Chat.singleton;
        Animator open = chat.GetComponent<Animator>();
        // Return opens the input and Return again sends; the line carries the team colour, blue
        // for team 2 here.
        Play.Do("press Return", "type hello", "press Return");
        Text last = chat.textList.Last();
        Assert.Equal("Hero : hello", last.text);
        Assert.Equal(2, chat.teamNumber);
        Assert.Equal(Color.blue, last.color);
        // After Escape and 6 seconds the chat animator's Open flag is off.
        Play.Do("press Escape", "wait 6");
        Assert.False(open.GetBool("Open"));
        // An incoming message reopens the chat and plays the received sound.
        Play.Do("tell Anna hi");
        Assert.Equal("Anna : hi", chat.textList.Last().text);
        Assert.True(open.GetBool("Open"));
        Assert.True(chat.messageReceived.isPlaying);
        // Locked chat stays open through the same 6 second wait that closed it before.
        Play.Do("button Lock Chat", "wait 6");
        Assert.True(open.GetBool("Open") && Play.Shown("Chat Locked"));
        Assert.False(Play.Shown("Chat Unlocked"));
        // lumber is a cheat word: the sent text becomes a cheat notice and lumber is set to 200.
        Play.Do("press Return", "type lumber", "press Return");
        Assert.Equal("Hero : ~ Cheat Used ~", chat.textList.Last().text);
        Assert.Equal(200, Enconomy_Manager.singleton.lumber);
    }

    [Fact]
    public void L7_Lobby_chat_talks_on_the_global_channel_then_in_the_room()
    {
        Play.Boot();
        // Opens the lobby chat, presses Room while in no room, sends once by button and once by
        // Return, and receives a line from Zed on Global in between.
        Play.Do("room Anna 5 sql", "button Multiplayer", "frames 2", "button Open Chat", "button Room", "frames 3",
            "press Return", "type hello all", "button Send", "frames 2", "say Global Zed hi", "frames 2", "type on Return", "press Return", "frames 2");
        // Pressing Room outside a room still leaves the chat on Global, whose log starts with the
        // channel notice.
        Assert.Equal(new[] { "Changed to Global channel", "me : hello all", "Zed : hi", "me : on Return" }, Lines("Channels/Global"));
        // Once in Anna's game, Room switches to a channel named after her room.
        Play.Do("button Battle Map", "button Find Game", "button Room", "frames 4", "say Anna Anna welcome", "frames 2");
        UI_Chat chat = Object.FindObjectOfType<UI_Chat>();
        Assert.Equal(Scenes.BattleMap, Application.loadedLevel);
        Assert.Equal("Anna", chat.curChannel);
        Assert.Equal(new[] { "Changed to Anna channel", "Anna : welcome" }, Lines("Channels/Anna"));
        // Global only swaps which channel panel is active.
        Play.Do("button Global");
        Assert.True(Play.Shown("Channels/Global"));
        Assert.False(Play.Shown("Channels/Anna"));
        Play.Do("button Room", "press Return", "type gl hf", "button Send", "frames 2");
        Assert.Equal("me : gl hf", Lines("Channels/Anna").Last());
        // Closing the lobby chat hands typing to the in-game chat, which labels the sender Player
        // and keeps its input focused after each send.
        Play.Do("button Close Chat", "press Return", "type in game", "press Return", "type again", "press Return");
        UI_EVROVIO_Chat inGame = UI_EVROVIO_Chat.singleton;
        Assert.Equal(new[] { "Player : in game", "Player : again" }, inGame.textList.Select(t => t.text));
        Assert.True(inGame.inputField.isFocused);
        Play.NoExceptions();
    }

    [Fact]
    public void L8_Match_uploads_ranking_games_and_wins_and_reports_the_ranks()
    {
        Play.Boot();
        // A leaderboard entry of 1200 sits above the local score of 1000, so the local rank is
        // expected to be 2.
        SteamUserStats.AddLeaderboardEntry("_ELORanking", 1200);
        Play.JoinAnnasGame();
        // The score line appears at once; the global ranks are only in the text after the 3 second
        // wait.
        Assert.Contains("Ranking Updated. Score : 1000", Text("Steam Update Text"));
        Play.Do("wait 3");
        string report = Text("Steam Update Text");
        Assert.Contains("Ranking Updated. Score : 1000 Global Rank : 2", report);
        Assert.Contains("TotalGames Updated. Score : 0 Global Rank : 1", report);
        Assert.Contains("Wins Updated. Score : 0 Global Rank : 1", report);
        Assert.True(SteamUserStats.GetStat("GamesStarted", out int started) && started == 1);
    }

    [Fact]
    public void L9_Losing_every_own_flag_shows_the_dead_screen_then_spectate_and_leave()
    {
        Play.Boot();
        PhotonPlayer anna = Play.JoinAnnasGame();
        GameObject flag = Object.FindObjectOfType<MP_Start>().myFlag;
        Assert.Equal(new Vector3(30, 0, 0), flag.transform.position);
        Assert.True(flag.transform.Find("Blue").gameObject.activeSelf);
        Assert.True(NotificationsManager.singleton.gameStart);
        Play.Do("wait 2");
        Assert.False(Play.Shown("Dead Screen"));
        // Anna's client calls CallDestroyFlag on the pole's view, removing the player's only flag.
        PhotonServer.RPC(anna, View(flag.transform.Find("Pole").gameObject), "CallDestroyFlag");
        // The dead screen appears within 4 seconds and hides the HUD, menu bar, hints and build
        // menu.
        Play.Do("wait 4");
        Assert.True(Play.Shown("Dead Screen"));
        Assert.False(Play.Shown("HUD") || Play.Shown("Menu Bar") || Play.Shown("Hints") || Play.Shown("Build Menu"));
        // Spectate also disables Win_Lose_Manager, so no further win or loss is checked.
        Play.Do("button Spectate");
        Assert.True(Play.Shown("Spectating"));
        Assert.False(Play.Shown("Dead Screen") || Win_Lose_Manager.singleton.enabled);
        Play.Do("button Leave Match", "frames 3");
        Assert.Equal(Scenes.MainMenu, Application.loadedLevel);
        Assert.False(PhotonNetwork.inRoom);
        Assert.True(Play.Shown("Create Room Menu"));
    }

    [Fact]
    public void L9_Taking_every_other_flag_wins_counts_the_players_beaten_and_syncs_ELO()
    {
        Play.Boot();
        PhotonPlayer anna = Play.JoinAnnasGame();
        Assert.True(Play.Logged("Joined Room"));
        // Anna sends an ELO of 1300 through the ELO Sync view; the log confirms it.
        PhotonServer.RPC(anna, View(Play.Obj("ELO Sync")), "SendELO", 1300);
        Assert.True(Play.Logged("Sending ELO"));
        Assert.Equal("Player 1 Score: 0", Text("Player One Score"));
        Assert.Equal(0.5f, Play.Obj("Red Bar").GetComponent<Image>().fillAmount);
        // Anna's flag is set to team 1 and shows its Red marker once the local client lists it
        // among the other flags.
        GameObject hers = PhotonServer.Instantiate(anna, "Flag_Generic", new Vector3(-30, 0, 0), Quaternion.identity);
        PhotonServer.RPC(anna, View(hers), "SendTeamNumber", 1);
        Play.Do("wait 2");
        Assert.True(hers.transform.Find("Red").gameObject.activeSelf);
        Assert.Contains(hers, AssetPlacement.singleton.otherFlagList);
        Assert.False(Play.Shown("Winner"));
        // Destroying her only flag leaves the local player as winner, which adds one win and one
        // player beaten.
        PhotonServer.RPC(anna, View(hers.transform.Find("Pole").gameObject), "CallDestroyFlag");
        Play.Do("wait 4");
        Assert.True(Play.Shown("Winner"));
        Assert.False(Play.Shown("HUD"));
        Assert.True(SteamUserStats.GetStat("GamesWon", out int won) && won == 1);
        Assert.True(SteamUserStats.GetStat("PlayersBeat", out int beat) && beat == 1);
        Play.Do("button Back To Lobby", "frames 3");
        Assert.Equal("1 - 0", Text("Wins - Losses"));
        Assert.Equal("1", Text("Players Beaten"));
        // 1027 fits the standard Elo step from 1000 against 1300 with K 32: expected score 1 / (1
        // + 10^(300/400)) ≈ 0.151, gain 32 × 0.849 ≈ 27.
        Assert.Equal("1027", Text("ELO"));
        Assert.True(SteamUserStats.GetStat("ELO", out int elo) && elo == 1027);
        // The next match uploads the new score to the ranking leaderboard.
        Play.Do("button Battle Map", "button Find Game", "frames 3", "wait 3");
        Assert.Contains("Ranking Updated. Score : 1027", Text("Steam Update Text"));
    }

    [Fact]
    public void L9_A_player_who_leaves_is_beaten_once_and_the_win_counts_only_those_left()
    {
        Play.Boot();
        PhotonPlayer anna = Play.JoinAnnasGame();
        // Ben joins as a third player, so Anna leaving does not end the match.
        Play.Do("player Ben");
        PhotonServer.Instantiate(anna, "Flag_Generic", new Vector3(-30, 0, 0), Quaternion.identity);
        // Anna leaves after her flag is placed and is counted as beaten at once.
        Play.Do("wait 1.5", "leave Anna", "frames 1");
        Assert.True(SteamUserStats.GetStat("PlayersBeat", out int beat) && beat == 1);
        Play.Do("wait 2");
        Assert.True(Play.Shown("Winner"));
        // Read again after the win: the stat is still 1, so the win does not count Anna a second
        // time.
        SteamUserStats.GetStat("PlayersBeat", out beat);
        Assert.Equal(1, beat);
    }
}
