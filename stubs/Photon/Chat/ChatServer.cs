// Stand-in for the Photon Chat cloud, in process: connected clients, their channels, and messages published to them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ExitGames.Client.Photon.Chat
{
    public static class ChatServer
    {
        static readonly List<ChatClient> clients = new List<ChatClient>();
        static int guests;

        static ChatServer()
        {
            Engine.OnReset += () =>
            {
                clients.Clear();
                guests = 0;
            };
        }

        /// <summary>Another user posts a message in a channel: every client subscribed to it gets it at its next Service().</summary>
        public static void PublishMessage(string channelName, string sender, object message)
        {
            Publish(channelName, sender, message);
        }

        internal static string Connect(ChatClient client, string userId)
        {
            clients.Add(client);
            return string.IsNullOrEmpty(userId) ? "Guest" + ++guests : userId;
        }

        internal static void Disconnect(ChatClient client)
        {
            clients.Remove(client);
            client.subscribed.Clear();
        }

        internal static void Publish(string channelName, string sender, object message)
        {
            foreach (ChatClient c in clients.Where(c => c.subscribed.Contains(channelName)).ToList())
                c.Receive(channelName, sender, message);
        }
    }
}
