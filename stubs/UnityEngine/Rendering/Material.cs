// Stand-in for UnityEngine.Material: a name and colour properties, "_Color" being its color; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
        Dictionary<string, Color> colors = new Dictionary<string, Color>();

        /// <summary>
        /// Unity's Material has no parameterless constructor and needs a shader; this stub allows
        /// one and has none.
        /// </summary>
        public Material() { }
        public Material(Material source)
        {
            color = source.color;
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
        }

        public void SetColor(string propertyName, Color value)
        {
            if (propertyName == "_Color") color = value;
            else colors[propertyName] = value;
        }

        public Color GetColor(string propertyName)
        {
            if (propertyName == "_Color") return color;
            return colors.TryGetValue(propertyName, out Color c) ? c : new Color(0f, 0f, 0f, 0f);
        }
    }
}
