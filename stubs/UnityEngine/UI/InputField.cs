// Stand-in for UnityEngine.UI.InputField: its text, focus and events; the host types into it and submits.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        public enum LineType { SingleLine, MultiLineNewline }

        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public Text textComponent;
        public LineType lineType;
        string textValue = "";
        [EngineState] bool focused;

        public string text
        {
            get { return textValue; }
            set
            {
                string v = value ?? "";
                if (textValue == v) return;
                textValue = v;
                if (textComponent != null) textComponent.text = v;
                onValueChanged.Invoke(v);
            }
        }

        public bool isFocused { get { return focused; } }

        public override void Select()
        {
            base.Select();
            ActivateInputField();
        }

        public void ActivateInputField()
        {
            if (interactable && isActiveAndEnabled) focused = true;
        }

        // Ends editing: the field loses focus and onEndEdit gets the text (what Enter or a click elsewhere does).
        public void DeactivateInputField()
        {
            if (!focused) return;
            focused = false;
            onEndEdit.Invoke(textValue);
        }

        // Escape ends editing, as the field's own key handling does in Unity; so does Return on a single-line field.
        void LateUpdate()
        {
            if (focused && (Input.GetKeyDown(KeyCode.Escape) || (lineType == LineType.SingleLine && Input.GetKeyDown(KeyCode.Return)))) DeactivateInputField();
        }

        /// <summary>Host side: the player clicks into the field and types this text.</summary>
        public void Type(string value)
        {
            Select();
            if (focused) text = value;
        }

        /// <summary>Host side: the player types this text and presses Enter.</summary>
        public void Submit(string value)
        {
            Type(value);
            DeactivateInputField();
        }
    }
}
