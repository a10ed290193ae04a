// Stand-in for the Photon Cloud (master server, lobbies, rooms), in process: the host and tests add other players' rooms, players, objects and RPCs here.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ExitGames.Client.Photon;
using Object = UnityEngine.Object;

// Room and player changes take effect on the server at once; the local client gets their callbacks on the next frame.
public static class PhotonServer
{
    internal static readonly List<Room> roomList = new List<Room>();
    static int roomsMade;
    static int serialMatch;

    /// <summary>Other players connected to the master server outside rooms (counted in PhotonNetwork.countOfPlayers).</summary>
    public static int playersOnMaster;

    static PhotonServer()
    {
        Engine.OnReset += () =>
        {
            roomList.Clear();
            roomsMade = serialMatch = playersOnMaster = 0;
        };
    }

    /// <summary>The rooms on the server, the local player's included.</summary>
    public static Room[] rooms { get { return roomList.ToArray(); } }

    /// <summary>The players in a room, in the order they joined.</summary>
    public static PhotonPlayer[] PlayersIn(Room room) { return room.players.ToArray(); }

    /// <summary>Adds another player's room to a lobby (null: the default lobby) with that many players (at least one).</summary>
    public static Room AddRoom(string name, RoomOptions options, TypedLobby lobby, int playerCount)
    {
        object[] codeAndMsg;
        Room room = Create(name, options, lobby, new PhotonPlayer(false, 0, ""), out codeAndMsg);
        if (room == null) throw new System.ArgumentException((string)codeAndMsg[1]);
        for (int i = 1; i < playerCount; i++) Add(room, new PhotonPlayer(false, 0, ""));
        PhotonNetwork.RoomListChanged(room.lobby);
        return room;
    }

    /// <summary>Another player joins a room (null: the local player's room); players in it get OnPhotonPlayerConnected.</summary>
    public static PhotonPlayer AddPlayer(Room room, string name)
    {
        room = room ?? PhotonNetwork.room;
        if (room == null || !roomList.Contains(room)) throw new System.ArgumentException("AddPlayer: no such room on the server.");
        PhotonPlayer player = new PhotonPlayer(false, 0, name);
        Add(room, player);
        if (room == PhotonNetwork.room) PhotonNetwork.Later(() => PhotonNetwork.SendMonoMessage("OnPhotonPlayerConnected", player));
        PhotonNetwork.RoomListChanged(room.lobby);
        return player;
    }

    /// <summary>Another player leaves their room: their networked objects go, the others get OnPhotonPlayerDisconnected
    /// (and OnMasterClientSwitched when the master left); an empty room closes.</summary>
    public static void RemovePlayer(PhotonPlayer player)
    {
        if (player.isLocal) throw new System.ArgumentException("RemovePlayer is for other players; the local one calls PhotonNetwork.LeaveRoom.");
        Room room = player.room;
        if (room == null) return;
        bool local = room == PhotonNetwork.room;
        if (local)
        {
            foreach (PhotonView view in PhotonNetwork.Views())
                if (view.ownerId == player.ID && view.instantiationId > 0) Object.Destroy(view.gameObject);
        }
        PhotonPlayer newMaster = Leave(player);
        if (local)
        {
            PhotonNetwork.Later(() =>
            {
                PhotonNetwork.SendMonoMessage("OnPhotonPlayerDisconnected", player);
                if (newMaster != null) PhotonNetwork.SendMonoMessage("OnMasterClientSwitched", newMaster);
            });
        }
        PhotonNetwork.RoomListChanged(room.lobby);
    }

    /// <summary>Another player's PhotonNetwork.Instantiate arriving: the prefab is instantiated here, at once, with that
    /// player as owner (view IDs owner * 1000 + n).</summary>
    public static GameObject Instantiate(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation)
    {
        if (owner == null || owner.room == null || owner.room != PhotonNetwork.room)
            throw new System.ArgumentException("Instantiate: the owner must be a player in the local player's room.");
        return PhotonNetwork.InstantiateFor(owner, prefabName, position, rotation);
    }

    /// <summary>Another player's RPC arriving at a view here: the [PunRPC] method runs at once (exceptions are logged).</summary>
    public static void RPC(PhotonPlayer sender, PhotonView view, string methodName, params object[] parameters)
    {
        try { PhotonNetwork.ExecuteRpc(view, methodName, parameters ?? new object[0], sender); }
        catch (System.Exception e) { Debug.LogException(e); }
    }

    /// <summary>Another player's view data arriving: the view's observed components read it in OnPhotonSerializeView.</summary>
    public static void Serialize(PhotonPlayer sender, PhotonView view, params object[] data)
    {
        PhotonNetwork.SerializeView(view, new PhotonStream(false, data), sender);
    }

    // ---------- operations of the local client ----------

    static Room Find(string name) { return roomList.FirstOrDefault(r => r.name == name); }

    static void Add(Room room, PhotonPlayer player)
    {
        player.actorID = room.nextActorId++;
        player.room = room;
        room.players.Add(player);
        if (room.players.Count == 1) room.masterClientId = player.actorID;
    }

    static Room Fail(short code, string message, out object[] codeAndMsg)
    {
        codeAndMsg = new object[] { code, message };
        return null;
    }

    internal static Room Create(string name, RoomOptions options, TypedLobby lobby, PhotonPlayer creator, out object[] codeAndMsg)
    {
        codeAndMsg = null;
        if (name == null)
        {
            do name = "room-" + ++roomsMade; while (Find(name) != null);
        }
        else if (Find(name) != null) return Fail(32766, "A game with the specified id already exist.", out codeAndMsg);
        Room room = new Room(name, options) { lobby = lobby ?? TypedLobby.Default };
        roomList.Add(room);
        Add(room, creator);
        return room;
    }

    internal static Room Join(string name, PhotonPlayer player, out object[] codeAndMsg)
    {
        Room room = Find(name);
        codeAndMsg = null;
        if (room == null) return Fail(32758, "Game does not exist", out codeAndMsg);
        if (!room.open) return Fail(32764, "Game closed", out codeAndMsg);
        if (room.maxPlayers > 0 && room.playerCount >= room.maxPlayers) return Fail(32765, "Game full", out codeAndMsg);
        Add(room, player);
        PhotonNetwork.RoomListChanged(room.lobby);
        return room;
    }

    internal static Room JoinRandom(Hashtable expected, byte expectedMaxPlayers, MatchmakingMode mode, TypedLobby lobby, string sqlLobbyFilter,
        PhotonPlayer player, out object[] codeAndMsg)
    {
        lobby = lobby ?? TypedLobby.Default;
        codeAndMsg = null;
        SqlLobbyFilter filter = null;
        if (lobby.Type == LobbyType.SqlLobby && !string.IsNullOrEmpty(sqlLobbyFilter))
        {
            try { filter = new SqlLobbyFilter(sqlLobbyFilter); }
            catch (System.FormatException e) { return Fail(-2, "Invalid SQL filter: " + e.Message, out codeAndMsg); }
        }
        List<Room> found = roomList.Where(r => r.lobby.Same(lobby) && r.open && r.visible
            && (r.maxPlayers == 0 || r.playerCount < r.maxPlayers)
            && (expectedMaxPlayers == 0 || r.maxPlayers == expectedMaxPlayers)
            && (expected == null || expected.All(e => r.IsListedInLobby(e.Key) && Equals(r.customProperties[e.Key], e.Value)))
            && (filter == null || filter.Matches(r))).ToList();
        if (found.Count == 0) return Fail(32760, "No match found", out codeAndMsg);
        Room room = found[0];
        if (mode == MatchmakingMode.SerialMatching) room = found[serialMatch++ % found.Count];
        else if (mode == MatchmakingMode.RandomMatching) room = found[Random.Range(0, found.Count)];
        Add(room, player);
        PhotonNetwork.RoomListChanged(room.lobby);
        return room;
    }

    // Takes the player out of their room; returns the new master client when the master left.
    internal static PhotonPlayer Leave(PhotonPlayer player)
    {
        Room room = player.room;
        if (room == null) return null;
        room.players.Remove(player);
        player.room = null;
        PhotonPlayer newMaster = null;
        if (room.players.Count == 0) roomList.Remove(room);
        else if (room.masterClientId == player.actorID)
        {
            newMaster = room.players.OrderBy(p => p.actorID).First();
            room.masterClientId = newMaster.actorID;
        }
        PhotonNetwork.RoomListChanged(room.lobby);
        return newMaster;
    }
}
