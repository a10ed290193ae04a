// Stand-in for PUN 1.x classic's PhotonNetwork: offline mode, the in-process PhotonServer's lobby and rooms (answers arrive next frame), Instantiate/Destroy, RPCs, callbacks by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using Object = UnityEngine.Object;

public static class PhotonNetwork
{
    public const int MAX_VIEW_IDS = 1000;
    const float serializeInterval = 0.1f;

    enum State { Disconnected, Connecting, Master, Joining, Joined, Leaving, Disconnecting }

    static bool isOfflineMode;
    static State state;
    static Room offlineModeRoom;
    static Room currentRoom;
    static bool inLobby;
    static TypedLobby lobby = TypedLobby.Default;
    static int session;
    static bool roomListUpdatePending;
    static float nextSerialize;
    static readonly List<KeyValuePair<int, Action>> incoming = new List<KeyValuePair<int, Action>>();
    static readonly Dictionary<int, PhotonView> photonViewList = new Dictionary<int, PhotonView>();
    static readonly Dictionary<int, int> lastUsedViewSubId = new Dictionary<int, int>();
    static readonly PhotonPlayer localPlayer = new PhotonPlayer(true, -1, "");

    public static bool autoJoinLobby = true;

    static PhotonNetwork()
    {
        Engine.AfterUpdate += Dispatch;
        Engine.OnReset += Reset;
    }

    static void Reset()
    {
        isOfflineMode = false;
        state = State.Disconnected;
        offlineModeRoom = currentRoom = null;
        inLobby = false;
        lobby = TypedLobby.Default;
        session++;
        roomListUpdatePending = false;
        nextSerialize = 0f;
        incoming.Clear();
        photonViewList.Clear();
        lastUsedViewSubId.Clear();
        SetLocalID(-1, null);
        localPlayer.name = "";
        localPlayer.customProperties = new Hashtable();
        autoJoinLobby = true;
    }

    // ---------- state ----------

    public static bool offlineMode
    {
        get { return isOfflineMode; }
        set
        {
            if (value == isOfflineMode) return;
            if (value && connected)
            {
                Debug.LogError("Can't start OFFLINE mode while connected!");
                return;
            }
            if (state != State.Disconnected) Drop();
            isOfflineMode = value;
            offlineModeRoom = null;
            SetLocalID(-1, null);
            if (value) SendMonoMessage("OnConnectedToMaster");
        }
    }

    public static bool connected
    {
        get { return isOfflineMode || state == State.Master || state == State.Joining || state == State.Joined || state == State.Leaving; }
    }

    public static Room room
    {
        get
        {
            if (isOfflineMode) return offlineModeRoom;
            return state == State.Joined ? currentRoom : null;
        }
    }

    public static bool inRoom { get { return room != null; } }
    public static bool insideLobby { get { return !isOfflineMode && inLobby; } }
    public static PhotonPlayer player { get { return localPlayer; } }

    public static bool isMasterClient
    {
        get { return isOfflineMode || (room != null && room.masterClientId == localPlayer.ID); }
    }

    static bool OnServer { get { return !isOfflineMode && connected; } }

    public static int countOfRooms { get { return OnServer ? PhotonServer.roomList.Count : 0; } }
    public static int countOfPlayersInRooms { get { return OnServer ? PhotonServer.roomList.Sum(r => r.playerCount) : 0; } }

    public static int countOfPlayers
    {
        get { return OnServer ? countOfPlayersInRooms + PhotonServer.playersOnMaster + (state == State.Joined ? 0 : 1) : 0; }
    }

    // The visible rooms of the joined lobby (SQL lobbies send no room list, as on Photon's servers).
    public static RoomInfo[] GetRoomList()
    {
        if (!insideLobby || lobby.Type != LobbyType.Default) return new RoomInfo[0];
        return PhotonServer.roomList.Where(r => r.visible && r.lobby.Same(lobby)).Select(r => r.ListEntry()).ToArray();
    }

    // ---------- connection, lobby, rooms ----------

    public static bool ConnectUsingSettings(string gameVersion)
    {
        // gameVersion is ignored and no server settings are read; the master server is reached on
        // the next frame. PUN connects with the game version and PhotonServerSettings.
        if (isOfflineMode)
        {
            Debug.LogWarning("ConnectUsingSettings() disabled the offline mode. No longer offline.");
            offlineMode = false;
        }
        if (state != State.Disconnected)
        {
            Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + state);
            return false;
        }
        state = State.Connecting;
        Later(() =>
        {
            state = State.Master;
            SendMonoMessage("OnConnectedToPhoton");
            OnMaster();
        });
        return true;
    }

    static void OnMaster()
    {
        if (!autoJoinLobby)
        {
            SendMonoMessage("OnConnectedToMaster");
            return;
        }
        inLobby = true;
        lobby = TypedLobby.Default;
        SendMonoMessage("OnJoinedLobby");
        SendMonoMessage("OnReceivedRoomListUpdate");
    }

    public static void Disconnect()
    {
        if (isOfflineMode)
        {
            offlineMode = false;
            SendMonoMessage("OnDisconnectedFromPhoton");
            return;
        }
        if (state == State.Disconnected || state == State.Disconnecting) return;
        session++;
        state = State.Disconnecting;
        Later(() =>
        {
            LeftRoomCleanup();
            inLobby = false;
            state = State.Disconnected;
            SendMonoMessage("OnDisconnectedFromPhoton");
        });
    }

    static void Drop()
    {
        session++;
        LeftRoomCleanup();
        inLobby = false;
        state = State.Disconnected;
    }

    public static bool CreateRoom(string roomName) { return CreateRoom(roomName, null, null); }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (isOfflineMode) return EnterOfflineRoom("CreateRoom", roomName, roomOptions);
        if (!ReadyOnMaster("CreateRoom")) return false;
        TypedLobby inLobbyOf = typedLobby ?? (inLobby ? lobby : null);
        Later(() =>
        {
            object[] codeAndMsg;
            Entered(PhotonServer.Create(roomName, roomOptions, inLobbyOf, localPlayer, out codeAndMsg), codeAndMsg, "OnPhotonCreateRoomFailed", true);
        });
        return true;
    }

    public static bool JoinRoom(string roomName)
    {
        if (isOfflineMode) return EnterOfflineRoom("JoinRoom", roomName, null);
        if (!ReadyOnMaster("JoinRoom")) return false;
        Later(() =>
        {
            object[] codeAndMsg;
            Entered(PhotonServer.Join(roomName, localPlayer, out codeAndMsg), codeAndMsg, "OnPhotonJoinRoomFailed", false);
        });
        return true;
    }

    // Joins a random open room of the lobby that matches; in an SQL lobby the filter reads the room's
    // lobby-listed properties ("C0 = 2 AND C1 = 'x'").
    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers, MatchmakingMode matchingType, TypedLobby typedLobby, string sqlLobbyFilter)
    {
        if (isOfflineMode) return EnterOfflineRoom("JoinRandomRoom", "offline room", null);
        if (!ReadyOnMaster("JoinRandomRoom")) return false;
        TypedLobby inLobbyOf = typedLobby ?? (inLobby ? lobby : null);
        Later(() =>
        {
            object[] codeAndMsg;
            Room r = PhotonServer.JoinRandom(expectedCustomRoomProperties, expectedMaxPlayers, matchingType, inLobbyOf, sqlLobbyFilter, localPlayer, out codeAndMsg);
            Entered(r, codeAndMsg, "OnPhotonRandomJoinFailed", false);
        });
        return true;
    }

    static bool ReadyOnMaster(string operation)
    {
        if (state == State.Master)
        {
            state = State.Joining;
            return true;
        }
        Debug.LogError(operation + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
        return false;
    }

    static void Entered(Room r, object[] codeAndMsg, string failCallback, bool created)
    {
        if (r == null)
        {
            state = State.Master;
            SendMonoMessage(failCallback, (object)codeAndMsg);
            return;
        }
        currentRoom = r;
        inLobby = false;
        state = State.Joined;
        if (created) SendMonoMessage("OnCreatedRoom");
        SendMonoMessage("OnJoinedRoom");
    }

    static bool EnterOfflineRoom(string operation, string roomName, RoomOptions roomOptions)
    {
        if (offlineModeRoom != null)
        {
            Debug.LogError(operation + " failed. In offline mode you still have to leave a room to enter another.");
            return false;
        }
        offlineModeRoom = new Room(roomName, roomOptions);
        offlineModeRoom.players.Add(localPlayer);
        offlineModeRoom.masterClientId = 1;
        SetLocalID(1, offlineModeRoom);
        SendMonoMessage("OnCreatedRoom");
        SendMonoMessage("OnJoinedRoom");
        return true;
    }

    public static bool LeaveRoom()
    {
        if (isOfflineMode)
        {
            offlineModeRoom = null;
            localPlayer.room = null;
            SendMonoMessage("OnLeftRoom");
            return true;
        }
        if (state != State.Joined)
        {
            Debug.LogWarning("PhotonNetwork.room is null. You don't have to call LeaveRoom() when you're not in one. State: " + state);
            return false;
        }
        state = State.Leaving;
        Later(() =>
        {
            LeftRoomCleanup();
            state = State.Master;
            SendMonoMessage("OnLeftRoom");
            OnMaster();
        });
        return true;
    }

    // The server forgets the local player; the objects that were instantiated over the network go.
    static void LeftRoomCleanup()
    {
        if (currentRoom == null) return;
        PhotonServer.Leave(localPlayer);
        currentRoom = null;
        SetLocalID(-1, null);
        foreach (PhotonView view in Views())
            if (view.instantiationId > 0) Object.Destroy(view.gameObject);
    }

    internal static void SetLocalID(int id, Room r)
    {
        localPlayer.actorID = id;
        localPlayer.room = r;
    }

    /// <summary>
    /// Only loads the scene. PUN's LoadLevel also pauses the message queue during the load and,
    /// with automaticallySyncScene, sets the level for other clients.
    /// </summary>
    public static void LoadLevel(int levelNumber) { Application.LoadLevel(levelNumber); }
    public static void LoadLevel(string levelName) { Application.LoadLevel(levelName); }

    // ---------- networked objects ----------

    // Instantiates the prefab registered under that name; its PhotonViews get new view IDs and the local
    // player as owner before Awake.
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        // The group argument is ignored and the clone exists only on this client. PUN also sends
        // an instantiation event so the other clients create it.
        if (!connected || !inRoom)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room. Current state: " + (isOfflineMode ? "offline" : state.ToString()));
            return null;
        }
        return InstantiateFor(localPlayer, prefabName, position, rotation);
    }

    internal static GameObject InstantiateFor(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation)
    {
        GameObject prefab = Resources.Load(prefabName) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder (and not in a subfolder)");
            return null;
        }
        if (prefab.GetComponent<PhotonView>() == null)
        {
            Debug.LogError("Failed to Instantiate prefab:" + prefabName + ". Prefab must have a PhotonView component.");
            return null;
        }
        return (GameObject)Engine.Clone(prefab, position, rotation, null, clone =>
        {
            PhotonView[] views = clone.GetComponentsInChildren<PhotonView>(true);
            int first = 0;
            foreach (PhotonView view in views)
            {
                view.viewID = AllocateViewID(owner.ID);
                if (first == 0) first = view.viewID;
                view.instantiationId = first;
            }
        });
    }

    static int AllocateViewID(int ownerId)
    {
        int subId;
        lastUsedViewSubId.TryGetValue(ownerId, out subId);
        for (int i = 0; i < MAX_VIEW_IDS; i++)
        {
            subId = (subId + 1) % MAX_VIEW_IDS;
            if (subId == 0) continue;
            int id = ownerId * MAX_VIEW_IDS + subId;
            if (!photonViewList.ContainsKey(id))
            {
                lastUsedViewSubId[ownerId] = subId;
                return id;
            }
        }
        throw new Exception("AllocateViewID() failed. Room (user " + ownerId + ") is out of subIds, as all viewIDs are used.");
    }

    public static void Destroy(PhotonView targetView)
    {
        if (targetView == null)
        {
            Debug.LogError("Destroy(targetPhotonView) failed, cause: targetPhotonView is null.");
            return;
        }
        Destroy(targetView.gameObject);
    }

    public static void Destroy(GameObject targetGo)
    {
        if (targetGo == null || !connected)
        {
            Debug.LogError("Destroy(targetGo) failed, cause: " + (targetGo == null ? "targetGo is null." : "not connected."));
            return;
        }
        PhotonView[] views = targetGo.GetComponentsInChildren<PhotonView>(true);
        if (views.Length == 0)
        {
            Debug.LogError("Failed to 'network-remove' GameObject because has no PhotonView components: " + targetGo);
            return;
        }
        PhotonView view = views[0];
        if (inRoom && !view.isMine)
        {
            Debug.LogError("Failed to 'network-remove' GameObject. Client is neither owner nor masterClient taking over for owner who left: " + view);
            return;
        }
        if (inRoom && view.instantiationId < 1)
        {
            Debug.LogError("Failed to 'network-remove' GameObject because it is missing a valid InstantiationId on view: " + view + ". Not Destroying GameObject or PhotonViews!");
            return;
        }
        // Removes the object on this client only, whereas PUN also tells the other clients to
        // remove it.
        Object.Destroy(targetGo);
    }

    internal static void RegisterPhotonView(PhotonView view)
    {
        if (view.viewID == 0) return;
        PhotonView known;
        if (photonViewList.TryGetValue(view.viewID, out known) && known != null && !ReferenceEquals(known, view))
            Debug.LogError("PhotonView ID duplicate found: " + view.viewID + ". New: " + view + " old: " + known + ". Maybe one wasn't destroyed on scene load?!");
        photonViewList[view.viewID] = view;
    }

    internal static void UnregisterPhotonView(PhotonView view)
    {
        PhotonView known;
        if (photonViewList.TryGetValue(view.viewID, out known) && ReferenceEquals(known, view)) photonViewList.Remove(view.viewID);
    }

    internal static List<PhotonView> Views() { return photonViewList.Values.Where(v => v != null).ToList(); }

    internal static PhotonView GetPhotonView(int viewID)
    {
        PhotonView view;
        photonViewList.TryGetValue(viewID, out view);
        return view == null ? null : view;
    }

    // ---------- RPCs and serialization ----------

    internal static void RPC(PhotonView view, string methodName, PhotonTargets target, object[] parameters)
    {
        if (!connected)
        {
            Debug.LogError("Cannot send messages when not connected. Either connect to Photon OR use offline mode!");
            return;
        }
        if (room == null)
        {
            Debug.LogWarning("RPCs can only be sent in rooms. Call of \"" + methodName + "\" gets executed locally only, if at all.");
            return;
        }
        if (view.viewID < 1)
        {
            Debug.LogError("Illegal view ID:" + view.viewID + " method: " + methodName + " GO:" + view.gameObject.name);
            return;
        }
        // Nothing is sent to other clients. Targets that include the local player run the method
        // here at once, ViaServer ones included. Others and OthersBuffered do nothing at all. PUN
        // sends calls through the server and keeps Buffered ones for players who join later.
        bool here = target == PhotonTargets.All || target == PhotonTargets.AllBuffered || target == PhotonTargets.AllViaServer
            || target == PhotonTargets.AllBufferedViaServer || (target == PhotonTargets.MasterClient && isMasterClient);
        if (here) ExecuteRpc(view, methodName, parameters ?? new object[0], localPlayer);
    }

    // Runs the [PunRPC] method of that name whose parameters fit (a trailing PhotonMessageInfo is optional) on every script of the view's object.
    internal static void ExecuteRpc(PhotonView view, string methodName, object[] args, PhotonPlayer sender)
    {
        bool named = false, called = false;
        foreach (MonoBehaviour mb in view.GetComponents<MonoBehaviour>())
        {
            foreach (MethodInfo m in Methods(mb.GetType(), methodName))
            {
                if (!m.IsDefined(typeof(PunRPC), true)) continue;
                named = true;
                // The timestamp is local Time.time, whereas PUN uses the server's time.
                object[] callArgs = Fit(m.GetParameters(), args, new PhotonMessageInfo(sender, Time.time, view));
                if (callArgs == null) continue;
                called = true;
                object result = Invoke(m, mb, callArgs);
                if (result is IEnumerator) mb.StartCoroutine((IEnumerator)result);
                break;
            }
        }
        if (called) return;
        string argsString = string.Join(", ", args.Select(a => a == null ? "null" : a.GetType().Name).ToArray());
        if (!named) Debug.LogError("PhotonView with ID " + view.viewID + " has no method \"" + methodName + "\" marked with the [PunRPC](C#) or @PunRPC(JS) property! Args: " + argsString);
        else Debug.LogError("PhotonView with ID " + view.viewID + " has no method \"" + methodName + "\" that takes " + args.Length + " argument(s): " + argsString);
    }

    static object[] Fit(ParameterInfo[] ps, object[] args, PhotonMessageInfo info)
    {
        bool withInfo = ps.Length == args.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo);
        if (ps.Length != args.Length && !withInfo) return null;
        for (int i = 0; i < args.Length; i++)
        {
            Type t = ps[i].ParameterType;
            if (args[i] == null ? t.IsValueType : !t.IsInstanceOfType(args[i])) return null;
        }
        if (!withInfo) return args;
        object[] full = new object[ps.Length];
        args.CopyTo(full, 0);
        full[args.Length] = info;
        return full;
    }

    static IEnumerable<MethodInfo> Methods(Type type, string name)
    {
        for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (m.Name == name) yield return m;
    }

    // An exception in the called method reaches the caller, as from MethodInfo.Invoke in Unity.
    static object Invoke(MethodInfo m, object target, object[] args)
    {
        try { return m.Invoke(target, args); }
        catch (TargetInvocationException e)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            throw;
        }
    }

    // Calls OnPhotonSerializeView(stream, info) on the view's observed components.
    internal static void SerializeView(PhotonView view, PhotonStream stream, PhotonPlayer sender)
    {
        PhotonMessageInfo info = new PhotonMessageInfo(sender, Time.time, view);
        foreach (Component c in view.ObservedComponents.ToList())
        {
            if (c == null) continue;
            MethodInfo m = Methods(c.GetType(), "OnPhotonSerializeView").FirstOrDefault(x => x.GetParameters().Length == 2);
            if (m == null) continue;
            try { Invoke(m, c, new object[] { stream, info }); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    // Owned, observed views write their state ten times a second while others are in the room.
    static void RunViewUpdate()
    {
        // The written stream is discarded, so observed state reaches no one. PUN sends it to the
        // other players in the room.
        if (isOfflineMode || state != State.Joined || currentRoom.playerCount <= 1 || Time.time < nextSerialize - 0.001f) return;
        nextSerialize = Time.time + serializeInterval;
        foreach (PhotonView view in Views())
            if (view.isMine && view.gameObject.activeInHierarchy && view.ObservedComponents.Count > 0)
                SerializeView(view, new PhotonStream(true, null), localPlayer);
    }

    // ---------- dispatch ----------

    // Queues what the server answers; it runs on the next frame, after Update (dropped when the connection ends first).
    internal static void Later(Action action)
    {
        // Replies come exactly one frame later with no network delay. Any reply queued under an
        // earlier session number is dropped.
        incoming.Add(new KeyValuePair<int, Action>(session, action));
    }

    internal static void RoomListChanged(TypedLobby changed)
    {
        if (!insideLobby || lobby.Type != LobbyType.Default || !lobby.Same(changed) || roomListUpdatePending) return;
        roomListUpdatePending = true;
        Later(() =>
        {
            roomListUpdatePending = false;
            if (insideLobby) SendMonoMessage("OnReceivedRoomListUpdate");
        });
    }

    static void Dispatch()
    {
        List<KeyValuePair<int, Action>> batch = incoming.ToList();
        incoming.Clear();
        foreach (var item in batch)
            if (item.Key == session) item.Value();
        RunViewUpdate();
    }

    // A PUN callback, by name, to every script of every active object (with or without its parameters).
    internal static void SendMonoMessage(string methodName, params object[] parameters)
    {
        Engine.SendToAll(methodName, parameters);
    }
}
