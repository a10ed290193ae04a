// Small builders for the UI objects the scenes hold (panels, texts, buttons, toggles, sliders).
using UnityEngine;
using UnityEngine.UI;

public static class Ui
{
    public static GameObject Node(string name, Transform parent, bool active = true)
    {
        // The RectTransform is created with the object, so the UI components added afterward find
        // it in place.
        GameObject go = new GameObject(name, typeof(RectTransform));
        // A null parent leaves the node at the scene root, as the canvases are built.
        if (parent != null) go.transform.SetParent(parent, false);
        // An inactive node also hides every child added under it later.
        go.SetActive(active);
        return go;
    }

    public static Text Text(string name, Transform parent, string text = "")
    {
        Text t = Node(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    public static Image Image(string name, Transform parent)
    {
        return Node(name, parent).AddComponent<Image>();
    }

    /// <summary>A button whose onClick a designer wired to target.method(args); more calls can be added.</summary>
    public static Button Button(string name, Transform parent, Object target = null, string method = null, params object[] args)
    {
        GameObject go = Node(name, parent);
        go.AddComponent<Image>();
        Button b = go.AddComponent<Button>();
        Text(name + " Text", go.transform, name);
        // Without a target no listener is added; with one, args go through unchanged as the call's
        // arguments.
        if (target != null) b.onClick.AddPersistentListener(target, method, args);
        return b;
    }

    public static Toggle Toggle(string name, Transform parent, bool isOn, Object target = null, string method = null)
    {
        Toggle t = Node(name, parent).AddComponent<Toggle>();
        // isOn is set before any listener is attached, so the initial value does not call the
        // target.
        t.isOn = isOn;
        if (target != null) t.onValueChanged.AddPersistentListener(target, method);
        return t;
    }

    public static Slider Slider(string name, Transform parent, float min, float max, float value, Object target = null, string method = null)
    {
        Slider s = Node(name, parent).AddComponent<Slider>();
        s.minValue = min;
        s.maxValue = max;
        // Min and max are set before the value so it is clamped to the new range: min 0, max 10,
        // value 12 becomes 10.
        s.value = value;
        if (target != null) s.onValueChanged.AddPersistentListener(target, method);
        return s;
    }
}
