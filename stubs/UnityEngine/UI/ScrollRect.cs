// Stand-in for UnityEngine.UI.ScrollRect and Scrollbar: scroll positions (0..1, top is 1) and the scrollbar's value event; nothing is laid out.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;
        /// <summary>
        /// Only this stored value changes here: content never moves, whereas Unity reads the
        /// position from the content's place and moves the content to set it.
        /// </summary>
        Vector2 position = new Vector2(0f, 1f);

        public Vector2 normalizedPosition { get { return position; } set { position = value; } }

        public float horizontalNormalizedPosition { get { return position.x; } set { normalizedPosition = new Vector2(value, position.y); } }
        public float verticalNormalizedPosition { get { return position.y; } set { normalizedPosition = new Vector2(position.x, value); } }
    }

    public class Scrollbar : Selectable
    {
        [Serializable] public class ScrollEvent : UnityEvent<float> { }

        public ScrollEvent onValueChanged = new ScrollEvent();
        float valueField;
        float sizeField = 0.2f;

        public float value
        {
            get { return valueField; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (valueField == v) return;
                valueField = v;
                onValueChanged.Invoke(v);
            }
        }

        public float size { get { return sizeField; } set { sizeField = Mathf.Clamp01(value); } }
    }
}
