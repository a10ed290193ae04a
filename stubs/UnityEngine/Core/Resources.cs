// Stand-in for UnityEngine.Resources: the prefabs the host registered, by name.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        internal static void Register(Object asset) { assets[asset.name] = asset; }

        public static Object Load(string path)
        {
            // Matches only the last path segment, while Unity matches the whole path.
            string name = path.Substring(path.LastIndexOf('/') + 1);
            return assets.TryGetValue(name, out Object o) ? o : null;
        }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }
}
