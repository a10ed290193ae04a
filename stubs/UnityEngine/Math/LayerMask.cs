// Stand-in for UnityEngine.LayerMask (Unity 5.x API), written for this game's scripts.
namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly string[] s_LayerNames = CreateDefaultNames();

        private int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= 32)
            {
                return "";
            }
            return s_LayerNames[layer] ?? "";
        }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            for (int i = 0; i < 32; i++)
            {
                if (s_LayerNames[i] == layerName)
                {
                    return i;
                }
            }
            return -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }

        /// <summary>
        /// Unity's LayerMask has no such method, and its layer names come from the project's Tags
        /// and Layers settings; here this call overwrites the built-in defaults, and a null name
        /// becomes an empty one.
        /// </summary>
        public static void SetLayerName(int layer, string name)
        {
            if (layer < 0 || layer >= 32)
            {
                throw new System.ArgumentOutOfRangeException("layer", "Layer must be in the range 0-31.");
            }
            s_LayerNames[layer] = name ?? "";
        }

        private static string[] CreateDefaultNames()
        {
            string[] names = new string[32];
            for (int i = 0; i < names.Length; i++)
            {
                names[i] = "";
            }
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            return names;
        }
    }
}
