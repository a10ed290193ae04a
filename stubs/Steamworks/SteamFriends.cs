// Stand-in for Steamworks.NET's SteamFriends: the local user's persona name and the Steam overlay's web pages.
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    public static class SteamFriends
    {
        /// <summary>The local user's Steam name (set by the host or a test).</summary>
        public static string personaName = "Player";
        /// <summary>Every page the overlay was asked to open, in order.</summary>
        public static readonly List<string> overlayPages = new List<string>();

        static SteamFriends()
        {
            Engine.OnReset += () =>
            {
                personaName = "Player";
                overlayPages.Clear();
            };
        }

        public static string GetPersonaName()
        {
            SteamAPI.TestIfAvailableClient();
            return personaName;
        }

        public static void ActivateGameOverlayToWebPage(string pchURL)
        {
            SteamAPI.TestIfAvailableClient();
            overlayPages.Add(pchURL);
            Debug.Log("Steam overlay opened: " + pchURL);
        }
    }
}
