// The multiplayer maps the lobby's UI_MapInfo entries name (scenes 5 and 6): the game map and what a match needs
// online: the players' start (MP_Start, a spawn point per team), the staged players, the chat's
// team colours and lock, the win/lose manager with the dead, spectating and winner screens, ELO sync, the score keeper.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Register passes both numbers to Engine.RegisterScene, and BuildMultiplayerMap stores its
    /// scene argument in MapInfo.mapNumber.
    /// </summary>
    public const int BattleMap = 5, FourCorners = 6;

    /// <summary>
    /// Builds the shared game map and then turns it into a match map: players fills both max-player
    /// fields, and each spawns entry becomes one spawn point, in order. Battle Map passes 2 players
    /// with points at x = -30 and x = 30, and Four Corners passes 4 players with four points.
    /// </summary>
    static void BuildMultiplayerMap(string name, int scene, int players, params Vector3[] spawns)
    {
        BuildGameMap();
        Transform c = Map.canvas;
        // Hides the single-player challenge UI that BuildGameMap leaves on the canvas. Each of
        // these children must exist, because Transform.Find gives null for a missing name.
        foreach (string sp in new[] { "Challenge", "Challenge Counter", "Single Player Win Lose" }) c.Find(sp).gameObject.SetActive(false);
        // Finds the properties object by the name BuildMapInfo gives it and overwrites the values
        // it was built with. MapInfo must sit on that same object.
        UI_Map_Properties props = GameObject.Find("Map Properties").GetComponent<UI_Map_Properties>();
        MapInfo info = props.GetComponent<MapInfo>();
        props.mapName = info.mapName = name;
        props.maxPlayers = players.ToString();
        info.maxPlayers = players;
        info.mapNumber = scene;

        MP_Start start = new GameObject("Multiplayer Start").AddComponent<MP_Start>();
        start.flagPreFab = Map.flagPrefab;
        foreach (Vector3 at in spawns)
        {
            // Names count from one: the first point is Spawn Point 1, because Count is still 0
            // before its Add.
            GameObject point = new GameObject("Spawn Point " + (start.spawnPoints.Count + 1));
            point.transform.SetParent(start.transform, false);
            point.transform.position = at;
            start.spawnPoints.Add(point);
        }
        Ui.Node("Staged Players", c).AddComponent<UI_AddStagedPLayer>().stagedPlayerUI = Engine.Prefab("Staged Player", go =>
        {
            go.AddComponent<PhotonView>();
            go.AddComponent<Image>();
        });

        UI_EVROVIO_Chat chat = c.Find("Chat").GetComponent<UI_EVROVIO_Chat>();
        chat.myColor = Color.white;
        chat.team1 = Color.red;
        chat.team2 = Color.blue;
        chat.team3 = Color.yellow;
        chat.team4 = new Color(0.5f, 0f, 0.5f, 1f);
        // The locked icon starts hidden and the unlocked one shown. The Lock Chat button calls
        // ToggleLockChat on the chat.
        chat.locked = Ui.Image("Chat Locked", chat.transform).gameObject;
        chat.locked.SetActive(false);
        chat.unlocked = Ui.Image("Chat Unlocked", chat.transform).gameObject;
        Ui.Button("Lock Chat", chat.transform, chat, "ToggleLockChat");
        // Sound makes a one-channel 44100 Hz clip, here 8820 samples long.
        chat.messageReceived = Sound("Message Received", chat.transform, 0.2f);

        GameObject winner = Ui.Node("Winner", c, false);
        Ui.Text("Winner Text", winner.transform, "Victory! Every other flag has fallen.");
        Ui.Button("Back To Lobby", winner.transform, winner.AddComponent<UI_GameOptions>(), "LeaveGame");
        GameObject dead = Ui.Node("Dead Screen", c, false);
        Ui.Text("Dead Text", dead.transform, "All your flags are lost.");
        UI_DeadScreen deadScreen = dead.AddComponent<UI_DeadScreen>();
        deadScreen.playerUI = Map.buildMenu.gameObject;
        deadScreen.spectatingUI = Ui.Node("Spectating", c, false);
        Ui.Text("Spectating Text", deadScreen.spectatingUI.transform, "Spectating");
        // Leave Match and Leave both call LeaveRoom, and Spectate calls ToggleDeadScreenOff, all
        // on the same UI_DeadScreen.
        Ui.Button("Leave Match", deadScreen.spectatingUI.transform, deadScreen, "LeaveRoom");
        Ui.Button("Leave", dead.transform, deadScreen, "LeaveRoom");
        Ui.Button("Spectate", dead.transform, deadScreen, "ToggleDeadScreenOff");
        // The dead screen and the lines below share one Win_Lose_Manager.
        Win_Lose_Manager winLose = deadScreen.winLoseManager = new GameObject("Win Lose Manager").AddComponent<Win_Lose_Manager>();
        winLose.assetPlaceScript = Map.placement;
        winLose.HUD = Map.hud.gameObject;
        winLose.hintHelper = c.Find("Hints").gameObject;
        winLose.GameActions = c.Find("Menu Bar").gameObject;
        winLose.youAreDeadUI = dead;
        winLose.winnerUI = winner;

        GameObject elo = new GameObject("ELO Sync");
        // A fixed view id lets this scene object match up on every client, since Photon pairs
        // scene views by id.
        elo.AddComponent<PhotonView>().viewID = 90;
        elo.AddComponent<Sync_Total_ELO>();
        elo.AddComponent<PViewTest>();
        ScoreKeeper score = Ui.Node("Score", Map.hud).AddComponent<ScoreKeeper>();
        score.playerOneScore = Ui.Text("Player One Score", score.transform);
        score.playerTwoScore = Ui.Text("Player Two Score", score.transform);
        score.redBar = Ui.Image("Red Bar", score.transform);
    }
}
