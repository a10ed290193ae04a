// The other players, typed: their rooms on the Photon server, joining and leaving the local player's room, their
// networked objects and RPCs, their chat lines (in-game chat and Photon Chat channels), and the networked objects seen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Chat;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Runs typed commands that act for other players against the local game: it adds rooms and players
/// to the Photon server, removes them, spawns networked objects for them, sends their RPCs and chat
/// lines, and lists the scene's networked views. The typed name of each room or player maps to its
/// PhotonPlayer in the players dictionary, which Engine.OnReset empties. Player resolves a name and
/// throws ArgumentException for an unknown one. Every verb but "views" advances one Engine.Frame
/// before returning, and only "spawn" returns a line; "views" returns its listing at once without
/// advancing a frame.
/// </summary>
public static class OtherPlayers
{
    public const string Help =
        "room <name> <scene> [sql] | player <name> | leave <name> | spawn <name> <prefab> <x> <z> | " +
        "rpc <name> <viewID> <method> [args] | tell <name> <text> | say <channel> <name> <text> | views";

    static readonly Dictionary<string, PhotonPlayer> players = new Dictionary<string, PhotonPlayer>();

    static OtherPlayers() { Engine.OnReset += players.Clear; }

    public static IEnumerable<string> Run(string verb, string[] a)
    {
        string said = null;
        switch (verb)
        {
            case "room":
                // The scene number typed as a[1] becomes room property C0, which is also listed
                // for the lobby; a non-number makes int.Parse throw before any room is added.
                RoomOptions options = new RoomOptions { maxPlayers = 4, customRoomProperties = new Hashtable { { "C0", int.Parse(a[1]) } }, customRoomPropertiesForLobby = new[] { "C0" } };
                // Only a third argument of exactly "sql" puts the room in the named SQL lobby;
                // otherwise the lobby passed is null.
                TypedLobby lobby = a.Length > 2 && a[2] == "sql" ? new TypedLobby("EVROVIOLobby", LobbyType.SqlLobby) : null;
                // The room's first player is kept under the room's own name, so later verbs can
                // name the room to act as that player.
                players[a[0]] = PhotonServer.PlayersIn(PhotonServer.AddRoom(a[0], options, lobby, 1))[0];
                break;
            case "player": players[a[0]] = PhotonServer.AddPlayer(null, a[0]); break;
            case "leave": PhotonServer.RemovePlayer(Player(a[0])); break;
            case "spawn":
                GameObject go = PhotonServer.Instantiate(Player(a[0]), a[1], new Vector3(F(a[2]), 0f, F(a[3])), Quaternion.identity);
                if (go == null) throw new ArgumentException("no prefab with a PhotonView named '" + a[1] + "'");
                // Lists every view ID in the spawned object, inactive children included, e.g.
                // "bob's Cart: views 1001, 1002".
                said = a[0] + "'s " + go.name + ": views " + string.Join(", ", go.GetComponentsInChildren<PhotonView>(true).Select(v => v.viewID));
                break;
            case "rpc":
                PhotonView view = PhotonView.Find(int.Parse(a[1]));
                if (view == null) throw new ArgumentException("no PhotonView " + a[1]);
                // Arguments after the method name each go through Arg, so "rpc bob 5 Hit 3 0.5 x"
                // sends int 3, float 0.5 and string "x".
                PhotonServer.RPC(Player(a[0]), view, a[2], a.Skip(3).Select(Arg).ToArray());
                break;
            case "tell":
                // The whole line goes out as one RPC on the chat's view: the name, " : ", the
                // words after it joined by spaces, then four 1f values.
                PhotonServer.RPC(Player(a[0]), UI_EVROVIO_Chat.singleton.photonView, "SendMessage", a[0] + " : " + string.Join(" ", a.Skip(1)), 1f, 1f, 1f, 1f);
                break;
            case "say": ChatServer.PublishMessage(a[0], a[1], string.Join(" ", a.Skip(2))); break;
            case "views":
                return Object.FindObjectsOfType<PhotonView>().Where(v => v.viewID > 0).OrderBy(v => v.viewID)
                    .Select(v => v.viewID + " " + v.gameObject.name + " owner " + v.ownerId + (v.isMine ? " (mine)" : "")).ToList();
        }
        Engine.Frame();
        return said == null ? new string[0] : new[] { said };
    }

    static PhotonPlayer Player(string name)
    {
        PhotonPlayer p;
        if (!players.TryGetValue(name, out p)) throw new ArgumentException("no other player named '" + name + "'");
        return p;
    }

    /// <summary>
    /// The invariant culture makes "2.5" read as 2.5 whatever the machine's locale, so coordinates
    /// must use a point.
    /// </summary>
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    // An RPC argument as typed: a whole number is an int, a number with a point a float, anything else a string.
    static object Arg(string s)
    {
        int i;
        float f;
        // The int test comes first, so "3" becomes int 3, while "3.0" fails it and becomes float
        // 3f; "1e3" also passes the float test as 1000f.
        if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
        if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return f;
        return s;
    }
}
