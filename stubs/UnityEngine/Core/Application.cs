// Stand-in for UnityEngine.Application: level loading through the host's scenes, Quit, OpenURL.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Application
    {
        public static int loadedLevel { get; internal set; } = -1;
        public static string loadedLevelName { get; internal set; } = "";
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool runInBackground { get; set; }
        public static bool quitRequested { get; private set; }
        /// <summary>Every address OpenURL was asked to open, so the player can see it.</summary>
        public static readonly List<string> openedURLs = new List<string>();

        public static void LoadLevel(int index) { Engine.LoadLevel(index); }
        public static void LoadLevel(string name) { Engine.LoadLevel(Engine.SceneIndex(name)); }

        /// <summary>
        /// Sends OnApplicationQuit once and sets a flag; a Unity player would shut down.
        /// </summary>
        public static void Quit()
        {
            if (quitRequested) return;
            quitRequested = true;
            Engine.SendToAll("OnApplicationQuit");
        }

        /// <summary>
        /// Only logs and records it, where Unity opens it.
        /// </summary>
        public static void OpenURL(string url)
        {
            openedURLs.Add(url);
            Debug.Log("Opened URL: " + url);
        }

        internal static void Reset()
        {
            quitRequested = false;
            loadedLevel = -1;
            loadedLevelName = "";
            openedURLs.Clear();
        }
    }
}
