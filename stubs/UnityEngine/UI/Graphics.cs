// Stand-in for UnityEngine.UI's graphics (Graphic, Text, Image) and the assets they show (Sprite, Font): state only, nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class Font : Object { }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;

        /// <summary>
        /// Null on a plain Transform; Unity's Graphic requires a RectTransform, so there one is
        /// always present.
        /// </summary>
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public Font font;
        public int fontSize = 14;
        public FontStyle fontStyle;
        public bool resizeTextForBestFit;
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
        public bool preserveAspect;
    }
}
