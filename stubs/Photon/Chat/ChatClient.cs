// Stand-in for Photon Chat's ChatClient: talks to the in-process ChatServer; what arrives waits until Service() hands it to the listener.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ExitGames.Client.Photon.Chat
{
    public class ChatClient
    {
        readonly IChatClientListener listener;
        readonly List<Action> incoming = new List<Action>();
        internal readonly HashSet<string> subscribed = new HashSet<string>();

        public ChatClient(IChatClientListener listener)
        {
            this.listener = listener;
            State = ChatState.Uninitialized;
        }

        public string UserId { get; private set; }
        public ChatState State { get; private set; }
        public bool CanChat { get { return State == ChatState.ConnectedToFrontEnd; } }

        /// <summary>
        /// appId and appVersion are ignored, and the client reaches ConnectedToFrontEnd on the next
        /// Service() with no name-server or authentication step. Photon Chat authenticates with the
        /// app id first.
        /// </summary>
        public bool Connect(string appId, string appVersion, AuthenticationValues authValues)
        {
            if (State != ChatState.Uninitialized && State != ChatState.Disconnected)
            {
                listener.DebugReturn(DebugLevel.WARNING, "Connect() failed: already connected or connecting. State: " + State);
                return false;
            }
            State = ChatState.ConnectingToNameServer;
            UserId = ChatServer.Connect(this, authValues == null ? null : authValues.UserId);
            Enqueue(() =>
            {
                State = ChatState.ConnectedToFrontEnd;
                listener.OnChatStateChange(State);
                listener.OnConnected();
            });
            return true;
        }

        public void Service()
        {
            List<Action> batch = incoming.ToList();
            incoming.Clear();
            foreach (Action a in batch) a();
        }

        public void Disconnect()
        {
            if (State == ChatState.Uninitialized || State == ChatState.Disconnected || State == ChatState.Disconnecting) return;
            State = ChatState.Disconnecting;
            ChatServer.Disconnect(this);
            incoming.Clear();
            Enqueue(() =>
            {
                State = ChatState.Disconnected;
                listener.OnChatStateChange(State);
                listener.OnDisconnected();
            });
        }

        public bool Subscribe(string[] channels)
        {
            if (!Ready("Subscribe", channels)) return false;
            string[] names = channels.Where(c => !string.IsNullOrEmpty(c)).ToArray();
            foreach (string c in names) subscribed.Add(c);
            // Every non-empty channel is reported as subscribed without any server answer; Photon
            // Chat takes these results from the server's response.
            Enqueue(() => listener.OnSubscribed(names, names.Select(c => true).ToArray()));
            return true;
        }

        public bool Unsubscribe(string[] channels)
        {
            if (!Ready("Unsubscribe", channels)) return false;
            foreach (string c in channels) subscribed.Remove(c);
            Enqueue(() => listener.OnUnsubscribed(channels));
            return true;
        }

        public bool PublishMessage(string channelName, object message)
        {
            if (!CanChat)
            {
                listener.DebugReturn(DebugLevel.ERROR, "PublishMessage called while not connected to front end server.");
                return false;
            }
            if (!subscribed.Contains(channelName))
                Enqueue(() => listener.DebugReturn(DebugLevel.ERROR, "PublishMessage failed: not subscribed to channel '" + channelName + "'."));
            else ChatServer.Publish(channelName, UserId, message);
            return true;
        }

        bool Ready(string operation, string[] channels)
        {
            if (!CanChat)
            {
                listener.DebugReturn(DebugLevel.ERROR, operation + " called while not connected to front end server.");
                return false;
            }
            if (channels == null || channels.Length == 0)
            {
                listener.DebugReturn(DebugLevel.WARNING, operation + " can't be called for empty or null channels-list.");
                return false;
            }
            return true;
        }

        internal void Enqueue(Action a) { incoming.Add(a); }

        internal void Receive(string channelName, string sender, object message)
        {
            Enqueue(() => listener.OnGetMessages(channelName, new[] { sender }, new[] { message }));
        }
    }
}
