// Stand-in for PUN 1.x classic's RoomInfo, Room, RoomOptions, TypedLobby, LobbyType and MatchmakingMode.
using System.Collections.Generic;
using ExitGames.Client.Photon;

// A room as the lobby's room list shows it (custom properties: only those listed for the lobby).
public class RoomInfo
{
    internal string nameField;
    internal int maxPlayersField;
    internal bool openField = true;
    internal bool visibleField = true;
    internal int playerCountField;
    internal Hashtable customPropertiesField = new Hashtable();

    public string name { get { return nameField; } }
    public int playerCount { get { return PlayerCount(); } }
    public int maxPlayers { get { return maxPlayersField; } }
    public bool open { get { return openField; } }
    public bool visible { get { return visibleField; } }
    public Hashtable customProperties { get { return customPropertiesField; } }

    internal virtual int PlayerCount() { return playerCountField; }

    public override string ToString()
    {
        return string.Format("Room: '{0}' {1},{2} {3}/{4} players.", name, visible ? "visible" : "hidden", open ? "open" : "closed", playerCount, maxPlayers);
    }
}

// A room on the server, with its players; PhotonNetwork.room is the one the local player is in.
public class Room : RoomInfo
{
    /// <summary>
    /// In this stub a room's open, visible and maxPlayers are read-only once it is made, and Room
    /// has no SetCustomProperties. In PUN's Room, by contrast, a client in the room can set these,
    /// and the change is sent to the server.
    /// </summary>
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal TypedLobby lobby = TypedLobby.Default;
    internal int masterClientId;
    internal int nextActorId = 1;
    public string[] propertiesListedInLobby { get; private set; }

    internal Room(string roomName, RoomOptions options)
    {
        if (options == null) options = new RoomOptions();
        nameField = roomName;
        maxPlayersField = options.maxPlayers;
        openField = options.isOpen;
        visibleField = options.isVisible;
        customPropertiesField.Merge(options.customRoomProperties);
        propertiesListedInLobby = options.customRoomPropertiesForLobby ?? new string[0];
    }

    internal override int PlayerCount() { return players.Count; }

    internal bool IsListedInLobby(object key) { return key is string && System.Array.IndexOf(propertiesListedInLobby, (string)key) >= 0; }

    internal RoomInfo ListEntry()
    {
        RoomInfo info = new RoomInfo { nameField = nameField, maxPlayersField = maxPlayersField, openField = openField, visibleField = visibleField, playerCountField = players.Count };
        foreach (var pair in customPropertiesField)
            if (IsListedInLobby(pair.Key)) info.customPropertiesField[pair.Key] = pair.Value;
        return info;
    }
}

public class RoomOptions
{
    public bool isVisible = true;
    public bool isOpen = true;
    public byte maxPlayers;
    public Hashtable customRoomProperties;
    public string[] customRoomPropertiesForLobby = new string[0];
}

public enum LobbyType : byte { Default = 0, SqlLobby = 2, AsyncRandomLobby = 3 }

public enum MatchmakingMode : byte { FillRoom = 0, SerialMatching = 1, RandomMatching = 2 }

public class TypedLobby
{
    public string Name;
    public LobbyType Type;
    public static readonly TypedLobby Default = new TypedLobby();

    public TypedLobby() { Name = string.Empty; Type = LobbyType.Default; }
    public TypedLobby(string name, LobbyType type) { Name = name ?? string.Empty; Type = type; }

    internal bool Same(TypedLobby other) { return other != null && other.Name == Name && other.Type == Type; }
}
