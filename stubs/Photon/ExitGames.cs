// Stand-in for Photon's client library (namespace ExitGames.Client.Photon): Hashtable and DebugLevel.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    // Photon's Hashtable: a Dictionary whose indexer gives null for a missing key.
    public class Hashtable : Dictionary<object, object>
    {
        public Hashtable() { }

        public new object this[object key]
        {
            get { object value; TryGetValue(key, out value); return value; }
            set { base[key] = value; }
        }

        internal Hashtable Merge(Hashtable other)
        {
            if (other != null)
                foreach (KeyValuePair<object, object> pair in other) base[pair.Key] = pair.Value;
            return this;
        }

        public override string ToString()
        {
            List<string> items = new List<string>();
            foreach (KeyValuePair<object, object> pair in this) items.Add("(" + pair.Key + ")=(" + pair.Value + ")");
            return "{" + string.Join(", ", items.ToArray()) + "}";
        }
    }

    public enum DebugLevel : byte { OFF = 0, ERROR = 1, WARNING = 2, INFO = 3, ALL = 5 }
}
