// Scene 1's multiplayer side: the Multiplayer button and its connecting overlay; the create-room
// menu with the lobby numbers, the player's stats, the maps and Find Game, the room browser; the lobby chat.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// This needs menu.createRoomMenu and menu.startMenu already set. The connecting overlay goes
    /// under c, and the lobby parts go under the create-room menu.
    /// </summary>
    static void BuildLobby(Transform c, MenuFunctions menu)
    {
        GameObject room = menu.createRoomMenu;
        Transform r = room.transform;
        // The overlay starts hidden; the Multiplayer button below is the one that shows it.
        GameObject connecting = Ui.Node("Connecting", c, false);
        UI_Load_Level load = connecting.AddComponent<UI_Load_Level>();
        load.connectingText = Ui.Text("Loading Text", connecting.transform);
        // AddRange appends, so these texts follow any that the components already hold.
        load.connectingComments.AddRange(new[] { "Loading.", "Loading..", "Loading..." });
        UI_Connecting status = connecting.AddComponent<UI_Connecting>();
        status.connectingText = Ui.Text("Connecting Text", connecting.transform);
        status.connectingComments.AddRange(new[] { "Connecting to the server", "Finding the lobby" });
        // Cancel runs CancelLevelLoad, then hides the create-room menu.
        Ui.Button("Cancel", connecting.transform, load, "CancelLevelLoad").onClick.AddPersistentListener(room, "SetActive", false);
        // Multiplayer shows the connecting overlay and the create-room menu together.
        Ui.Button("Multiplayer", menu.startMenu.transform, connecting, "SetActive", true).onClick.AddPersistentListener(room, "SetActive", true);

        new GameObject("Steam User").AddComponent<Steam_UserInfo>();
        UI_NumberPlayers_Network numbers = Ui.Node("Lobby Numbers", r).AddComponent<UI_NumberPlayers_Network>();
        numbers.numGames = Ui.Text("Games", numbers.transform);
        numbers.numPlayers = Ui.Text("Players Online", numbers.transform);
        numbers.numLFR = Ui.Text("Open Games", numbers.transform);
        UI_PlayerGame_Stats stats = Ui.Node("Player Stats", r).AddComponent<UI_PlayerGame_Stats>();
        Transform s = stats.transform;
        stats.playerELO = Ui.Text("ELO", s);
        stats.playerWinLoss = Ui.Text("Wins - Losses", s);
        stats.playersBeaten = Ui.Text("Players Beaten", s);
        stats.playersLostTo = Ui.Text("Players Lost To", s);
        stats.playersOnline = Ui.Text("Players In Games", s);
        stats.numGames = Ui.Text("Games Running", s);
        stats.resetButton = Ui.Button("Reset Stats", s).gameObject;

        UI_CreateRoom create = room.AddComponent<UI_CreateRoom>();
        create.maxFails = 3;
        create.gameInfo = Ui.Node("Game Info", r);
        Transform info = create.gameInfo.transform;
        UI_SetMapInfo chosen = create.gameInfo.AddComponent<UI_SetMapInfo>();
        // This placeholder text stays until a map button calls SetMapInfo.
        chosen.mapName = Ui.Text("Selected Map", info, "--- None Selected ---");
        // There are two maps: BattleMap for 2 players and FourCorners for 4. Each button is also
        // registered in create.mapInfoList.
        MapButton(create, chosen, "Battle Map", BattleMap, 2);
        MapButton(create, chosen, "Four Corners", FourCorners, 4);
        Ui.Button("Find Game", info, create, "CreateRoom");
        create.lookingForRoom = Ui.Node("Looking For Room", r, false);
        UI_LookingForRoom looking = create.lookingForRoom.AddComponent<UI_LookingForRoom>();
        looking.commentsText = Ui.Text("Looking Text", looking.transform);
        looking.comments.AddRange(new[] { "Looking for a game.", "Looking for a game..", "Looking for a game..." });

        RoomListView list = Ui.Node("Room List", r).AddComponent<RoomListView>();
        // This is the four-letter text "null", not a null reference.
        list.roomToJoin = "null";
        // There are five fixed room slots, Room 1 to Room 5, all hidden and listed in roomList;
        // clicking one calls its SelectRoom.
        for (int i = 1; i <= 5; i++)
        {
            Button b = Ui.Button("Room " + i, list.transform);
            UI_Room_Info entry = b.gameObject.AddComponent<UI_Room_Info>();
            entry.roomListView = list;
            // The lookup runs before the Players and Map texts are added, so it can only find the
            // button's own Text.
            entry.roomName = b.GetComponentInChildren<Text>();
            entry.players = Ui.Text("Room " + i + " Players", b.transform);
            entry.map = Ui.Text("Room " + i + " Map", b.transform);
            b.onClick.AddPersistentListener(entry, "SelectRoom");
            b.gameObject.SetActive(false);
            list.roomList.Add(entry);
        }
        list.joinRoom = Ui.Button("Join Room", list.transform, list, "JoinSelectedRoom");

        // The chat is parented to no canvas and starts hidden. Open Chat on the create-room menu
        // shows it, and Close Chat hides it.
        GameObject chatGO = Ui.Node("Lobby Chat", null, false);
        Transform t = chatGO.transform;
        UI_Chat chat = chatGO.AddComponent<UI_Chat>();
        chat.inputField = Ui.Node("Lobby Chat Input", t).AddComponent<InputField>();
        chat.inputField.onEndEdit.AddPersistentListener(chat, "EndEdit");
        chat.chatContainer = Ui.Node("Channels", t);
        chat.chatTextArea = Engine.Prefab("Chat Channel", go => { });
        chat.chatText = Engine.Prefab("Lobby Chat Text", go => go.AddComponent<Text>());
        chat.scrollbar = Ui.Node("Lobby Chat Scrollbar", t).AddComponent<Scrollbar>();
        // Both channel buttons call ChangeChannel, passing "Global" or "Room" as the argument.
        chat.globalChatBut = Ui.Button("Global", t, chat, "ChangeChannel", "Global").gameObject;
        chat.roomChatBut = Ui.Button("Room", t, chat, "ChangeChannel", "Room").gameObject;
        chat.myChatColor = Color.green;
        chat.otherChatColor = Color.white;
        chat.statusColor = Color.grey;
        Ui.Button("Send", t, chat, "SendMsg");
        Ui.Button("Close Chat", t, chatGO, "SetActive", false);
        Ui.Button("Open Chat", r, chatGO, "SetActive", true);
    }

    // A map of the lobby's list: its UI_MapInfo, and the button that makes it the chosen map.
    static void MapButton(UI_CreateRoom create, UI_SetMapInfo chosen, string scene, int number, int players)
    {
        // The button is placed in the Game Info panel, next to Find Game.
        Button b = Ui.Button(scene, create.gameInfo.transform);
        UI_MapInfo map = b.gameObject.AddComponent<UI_MapInfo>();
        // The lookup runs before the player-count text is added, so it finds the button's own
        // Text.
        map.mapTitle = b.GetComponentInChildren<Text>();
        map.mapMaxPlayers = Ui.Text(scene + " Players", b.transform, players + " players");
        map.mapButton = b;
        map.mapSceneName = scene;
        map.sceneNumber = number;
        map.numPlayers = players;
        // Clicking passes this UI_MapInfo to the chosen-map panel's SetMapInfo.
        b.onClick.AddPersistentListener(chosen, "SetMapInfo", map);
        create.mapInfoList.Add(map);
    }
}
