// Stand-in for UnityEngine.Debug: the game's log, echoed to the console when the host asks for it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>What the game has logged since the last reset (the host prints it; tests read it).</summary>
        public static readonly List<string> lines = new List<string>();
        public static bool echo;

        static void Write(string kind, object message)
        {
            string line = kind + (message == null ? "Null" : message.ToString());
            lines.Add(line);
            if (lines.Count > 2000) lines.RemoveAt(0);
            if (echo) Console.WriteLine(line);
        }

        public static void Log(object message) { Write("", message); }
        /// <summary>
        /// context is ignored here; Unity uses it to highlight the object in the Editor.
        /// </summary>
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogError(object message, Object context) { Write("Error: ", message); }
        public static void LogException(Exception exception)
        {
            string at = exception.StackTrace == null ? "" : exception.StackTrace.Split('\n')[0].Trim();
            Write("Exception: ", exception.GetType().Name + ": " + exception.Message + " " + at);
        }
        /// <summary>
        /// These draw nothing here; Unity shows them in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }
}
