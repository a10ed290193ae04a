// The player's hands and eyes: typed commands that advance time, press keys, move and click the mouse,
// use the UI by object name, and show what is on screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Turns one typed line into engine input and UI events, then runs frames so their effects show;
/// the only state kept between commands is the UI object the pointer was last moved onto.
/// </summary>
public class Commands
{
    /// <summary>
    /// Run and the unknown-verb case append this text to every error reply.
    /// </summary>
    public const string Help =
        "wait <seconds> | frames <n> | press <key> | hold <key> | release <key> | " +
        "mouse <x> <y> | click [left|right] [<x> <y>] | mouseat <x> <z> | clickat <x> <z> [right] | scroll <amount> | " +
        "button <name> | toggle <name> on|off | slider <name> <value> | dropdown <name> <index> | " +
        "hover [<name>] | drag <name> <dx> <dy> | doubleclick <name> <x> <y> | load <scene> | add <x> <y> | " +
        "type <text> | texts | show <name> | quit | other players: " + OtherPlayers.Help;

    static readonly CultureInfo inv = CultureInfo.InvariantCulture;
    /// <summary>
    /// The object Hover last entered; the next Hover sends it the exit event first, and Boot clears
    /// it because a fresh scene load leaves it pointing at nothing current.
    /// </summary>
    GameObject hovered;

    /// <summary>Registers the scenes and prefabs, loads scene 0 and runs the first frames.</summary>
    public void Boot()
    {
        // The engine is reset before the scenes are registered, so a repeated Boot starts from an
        // empty world instead of adding to the old one.
        Engine.Reset();
        hovered = null;
        Scenes.Register();
        Application.LoadLevel(Scenes.Boot);
        Engine.Frame();
        Engine.Frame();
    }

    public IEnumerable<string> Run(string line)
    {
        // Words are split on spaces with empty entries dropped, so "  click   right " gives
        // ["click", "right"] and a blank line gives no output.
        string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return new string[0];
        try
        {
            // Only the verb is lowercased; arguments keep their case, so "right", "on" and "left"
            // must be typed in lowercase, while key names are matched case-insensitively by Key.
            return Execute(w[0].ToLowerInvariant(), w.Skip(1).ToArray());
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is OverflowException)
        {
            return new[] { "? " + e.Message + "  (" + Help + ")" };
        }
    }

    /// <summary>
    /// Invariant culture makes "1.5" parse the same on every system locale; "1,5" throws a
    /// FormatException, which Run turns into a reply.
    /// </summary>
    static float F(string s) { return float.Parse(s, inv); }

    IEnumerable<string> Execute(string verb, string[] a)
    {
        switch (verb)
        {
            case "help": return new[] { Help };
            // With no argument, the wait is one second.
            case "wait": Engine.Run(a.Length > 0 ? F(a[0]) : 1f); break;
            // A count of zero or less runs no frames.
            case "frames": for (int i = int.Parse(a[0]); i > 0; i--) Engine.Frame(); break;
            case "press": Input.Press(Key(a[0])); Engine.Frame(); Engine.Frame(); break;
            case "hold": Input.Hold(Key(a[0])); Engine.Frame(); break;
            case "release": Input.Release(Key(a[0])); Engine.Frame(); break;
            case "scroll": Input.mouseScrollDelta = new Vector2(0f, F(a[0])); Engine.Frame(); break;
            case "mouse": Input.mousePosition = new Vector3(F(a[0]), F(a[1]), 0f); Engine.Frame(); break;
            // The two numbers are world x and z on the ground plane y = 0, projected through the
            // main camera into a screen position.
            case "mouseat": Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(F(a[0]), 0f, F(a[1]))); Engine.Frame(); break;
            // Converts world x,z to screen coordinates and reuses click with the button word
            // first. For example, "clickat 10 20 right" becomes click ["right", sx, sy]; a third
            // word other than "right" gives a left click.
            case "clickat": return Execute("click", new[] { a.Length > 2 ? a[2] : "left" }.Concat(Screen(F(a[0]), F(a[1]))).ToArray());
            case "click":
                int button = a.Length > 0 && a[0] == "right" ? 1 : 0;
                string[] at = a.Where(x => x != "left" && x != "right").ToArray();
                // A move gets its own frame before the press, so the new position is already in
                // place when the button goes down.
                if (at.Length >= 2) { Input.mousePosition = new Vector3(F(at[0]), F(at[1]), 0f); Engine.Frame(); }
                // KeyCode.Mouse0 + 1 is KeyCode.Mouse1, the right mouse button.
                Input.Press(KeyCode.Mouse0 + button);
                Engine.Frame();
                Engine.Frame();
                break;
            case "button": Ui<Button>(a).Press(); Engine.Frame(); break;
            // The last word is the state and the words before it are the name, so names may
            // contain spaces; any word other than "on" switches the toggle off.
            case "toggle": Ui<Toggle>(a.Take(a.Length - 1).ToArray()).isOn = a.Last() == "on"; Engine.Frame(); break;
            case "slider": Ui<Slider>(a.Take(a.Length - 1).ToArray()).value = F(a.Last()); Engine.Frame(); break;
            case "type":
                // The text goes to the input field that has the focus; it replaces the field's
                // text rather than adding to it, and the words are rejoined with single spaces, so
                // runs of spaces collapse.
                InputField field = Object.FindObjectsOfType<InputField>().FirstOrDefault(f => f.isFocused);
                if (field == null) throw new ArgumentException("no input field has the focus");
                field.text = string.Join(" ", a);
                Engine.Frame();
                break;
            case "dropdown": Ui<Dropdown>(a.Take(a.Length - 1).ToArray()).value = int.Parse(a.Last()); Engine.Frame(); break;
            // With no name, the pointer leaves the UI.
            case "hover": Hover(a.Length == 0 ? null : Ui<RectTransform>(a).gameObject); Engine.Frame(); break;
            case "drag":
                // The last two words are dx and dy, and the rest is the name. Only OnDrag is sent,
                // once to each IDragHandler on the object, with no begin or end events.
                PointerEventData drag = new PointerEventData(EventSystem.current) { delta = new Vector2(F(a[a.Length - 2]), F(a[a.Length - 1])) };
                foreach (IDragHandler h in Ui<RectTransform>(a.Take(a.Length - 2).ToArray()).GetComponents<IDragHandler>()) h.OnDrag(drag);
                Engine.Frame();
                break;
            case "doubleclick": DoubleClick(Ui<RectTransform>(a.Take(a.Length - 2).ToArray()).gameObject, F(a[a.Length - 2]), F(a[a.Length - 1])); break;
            case "texts": return Texts();
            case "show": return Show(string.Join(" ", a));
            case "load": Application.LoadLevel(string.Join(" ", a)); Engine.Frame(); break;
            case "add": return Add(F(a[0]), F(a[1]));
            case "quit": Application.Quit(); break;
            // These verbs go unchanged, with their arguments, to OtherPlayers.Run.
            case "room": case "player": case "leave": case "spawn": case "rpc": case "tell": case "say": case "views": return OtherPlayers.Run(verb, a);
            default: return new[] { "? unknown command '" + verb + "'  (" + Help + ")" };
        }
        // Actions that report nothing return an empty list, so Main prints no line for them.
        return new string[0];
    }

    /// <summary>ClickToAdd's editor tool (not in the game): a click in the view adds its asset where the ray meets a collider.</summary>
    static IEnumerable<string> Add(float x, float y)
    {
        ClickToAdd tool = Object.FindObjectOfType<ClickToAdd>();
        RaycastHit hit;
        // A missing tool, a missing main camera or a ray that hits no collider gives a "?" reply
        // instead of an exception.
        if (tool == null || Camera.main == null || !Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(x, y, 0f)), out hit))
            return new[] { "? nothing to add onto at " + x + " " + y };
        tool.PlaceAsset(hit.point);
        Engine.Frame();
        return new string[0];
    }

    static string[] Screen(float x, float z)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(new Vector3(x, 0f, z));
        // The coordinates are formatted in invariant culture so F can parse them back in the click
        // command.
        return new[] { p.x.ToString(inv), p.y.ToString(inv) };
    }

    // The pointer leaves the UI object it was over and enters this one (none: it leaves the UI).
    void Hover(GameObject target)
    {
        // Exit and enter share one event that carries the current mouse position.
        PointerEventData data = new PointerEventData(EventSystem.current) { position = Input.mousePosition };
        if (hovered != null) foreach (IPointerExitHandler h in hovered.GetComponents<IPointerExitHandler>()) h.OnPointerExit(data);
        hovered = target;
        // Set while a UI object is hovered and cleared when the pointer leaves the UI.
        EventSystem.pointerOverUI = target != null;
        if (target != null) foreach (IPointerEnterHandler h in target.GetComponents<IPointerEnterHandler>()) h.OnPointerEnter(data);
    }

    // The pointer goes to a screen point over the UI object, clicks it twice (its click handlers run) and leaves it.
    void DoubleClick(GameObject target, float x, float y)
    {
        Input.mousePosition = new Vector3(x, y, 0f);
        Hover(target);
        for (int n = 1; n <= 2; n++)
        {
            // The first pass sends clickCount 1 and the second sends 2, both at the same position,
            // with the press raycast pointing at the target.
            PointerEventData click = new PointerEventData(EventSystem.current) { position = Input.mousePosition, pressPosition = Input.mousePosition, clickCount = n };
            click.pointerPressRaycast.gameObject = target;
            foreach (IPointerClickHandler h in target.GetComponents<IPointerClickHandler>()) h.OnPointerClick(click);
        }
        // Leaving afterwards resets pointerOverUI to false, so later world clicks are not treated
        // as UI clicks.
        Hover(null);
        Engine.Frame();
    }

    static KeyCode Key(string name)
    {
        // A single digit such as "5" maps to the top-row key Alpha5, not the keypad key; other
        // names are parsed case-insensitively ("space" gives Space), and an unknown name throws an
        // ArgumentException, which becomes a reply.
        if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
        return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
    }

    /// <summary>Not under a switched-off Canvas (which hides its UI).</summary>
    static bool Drawn(Transform t)
    {
        // Walks from t up to the root; one disabled Canvas anywhere on the way hides the object.
        for (; t != null; t = t.parent)
            if (t.GetComponent<Canvas>() != null && !t.GetComponent<Canvas>().enabled) return false;
        return true;
    }

    /// <summary>The named object (path suffixes such as "Quit Panel/Yes" allowed), an active one first; drawn: one a
    /// player can see; has: one that holds what is asked for (a control).</summary>
    public static GameObject Find(string path, bool includeInactive, bool drawn = false, Func<GameObject, bool> has = null)
    {
        string[] parts = path.Split('/');
        foreach (Transform t in Engine.Live().Where(g => (includeInactive || g.activeInHierarchy) && (!drawn || Drawn(g.transform)) && (has == null || has(g)))
            .OrderBy(g => !g.activeInHierarchy).Select(g => g.transform))
        {
            Transform p = t;
            int i = parts.Length - 1;
            // Matches the path from its end upward. "Quit Panel/Yes" needs an object named "Yes"
            // whose parent is named "Quit Panel"; ancestors above that are not checked. i < 0
            // means every part matched.
            while (i >= 0 && p != null && p.name == parts[i]) { p = p.parent; i--; }
            if (i < 0) return t.gameObject;
        }
        return null;
    }

    static T Ui<T>(string[] words) where T : Component
    {
        string name = string.Join(" ", words);
        // Only active, drawn objects that carry T are searched, so a hidden control with the same
        // name is skipped.
        GameObject go = Find(name, false, true, g => g.GetComponent<T>() != null);
        T c = go == null ? null : go.GetComponent<T>();
        if (c == null) throw new ArgumentException("no visible " + typeof(T).Name + " named '" + name + "'");
        return c;
    }

    static IEnumerable<string> Texts()
    {
        return Object.FindObjectsOfType<Text>().Where(t => t.enabled && t.text != "" && Drawn(t.transform)).Select(t => t.name + ": " + t.text);
    }

    static IEnumerable<string> Show(string name)
    {
        // Inactive objects are searched too, so hidden panels can still be inspected.
        GameObject go = Find(name, true);
        if (go == null) return new[] { "no object named '" + name + "'" };
        Transform t = go.transform;
        return new[]
        {
            go.name + (go.activeInHierarchy ? " (visible)" : " (hidden)") + " tag=" + go.tag + " at " + t.position + " scale " + t.localScale,
            "components: " + string.Join(", ", go.GetComponents<Component>().Select(c => c.GetType().Name + (c is Behaviour b && !b.enabled ? " (off)" : ""))),
            "children: " + string.Join(", ", t.Cast<Transform>().Select(c => c.name + (c.gameObject.activeSelf ? "" : " (hidden)"))),
            Value(go),
        }.Where(l => l != null);
    }

    // A control's value as the player sees it (toggle, slider, dropdown), or null.
    static string Value(GameObject go)
    {
        Toggle toggle = go.GetComponent<Toggle>();
        Slider slider = go.GetComponent<Slider>();
        Dropdown dropdown = go.GetComponent<Dropdown>();
        // A toggle wins over a slider, and a slider wins over a dropdown, when an object has more
        // than one.
        if (toggle != null) return "value: " + (toggle.isOn ? "on" : "off");
        if (slider != null) return "value: " + slider.value.ToString(inv);
        if (dropdown == null) return null;
        // The option label is added only when the index is within the option list.
        return "value: " + dropdown.value + (dropdown.value < dropdown.options.Count ? " (" + dropdown.options[dropdown.value].text + ")" : "");
    }
}
