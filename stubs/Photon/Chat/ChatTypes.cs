// Stand-in for Photon Chat's IChatClientListener, ChatState and AuthenticationValues (namespace ExitGames.Client.Photon.Chat).
namespace ExitGames.Client.Photon.Chat
{
    public interface IChatClientListener
    {
        void DebugReturn(DebugLevel level, string message);
        void OnDisconnected();
        void OnConnected();
        void OnChatStateChange(ChatState state);
        void OnGetMessages(string channelName, string[] senders, object[] messages);
        void OnPrivateMessage(string sender, object message, string channelName);
        void OnSubscribed(string[] channels, bool[] results);
        void OnUnsubscribed(string[] channels);
        void OnStatusUpdate(string user, int status, bool gotMessage, object message);
    }

    public enum ChatState
    {
        Uninitialized, ConnectingToNameServer, ConnectedToNameServer, Authenticating, Authenticated,
        DisconnectingFromNameServer, ConnectingToFrontEnd, ConnectedToFrontEnd, DisconnectingFromFrontEnd,
        QueuedComingFromFrontEnd, Disconnecting, Disconnected
    }

    /// <summary>
    /// This stub keeps only UserId, whereas Photon's AuthenticationValues also carries an auth
    /// type, auth parameters and a token for custom authentication.
    /// </summary>
    public class AuthenticationValues
    {
        public string UserId { get; set; }

        public AuthenticationValues() { }
        public AuthenticationValues(string userId) { UserId = userId; }
    }
}
