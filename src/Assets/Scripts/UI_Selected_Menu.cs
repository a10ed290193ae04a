/*
 * Relays the selected-unit menu's buttons to whoever subscribes. Each public method raises its
 * matching event, and a button whose event has no subscribers does nothing. The singleton finds
 * the menu in the scene whenever its cached reference is null.
 */
using UnityEngine;

public class UI_Selected_Menu : MonoBehaviour
{
    private static UI_Selected_Menu s_singleton;
    public static UI_Selected_Menu singleton
    {
        get
        {
            if (s_singleton == null)
            {
                s_singleton = FindObjectOfType<UI_Selected_Menu>();
            }
            return s_singleton;
        }
    }

    public delegate void selectedHook();
    public event selectedHook quitJobHook;
    public event selectedHook retreatHook;
    public event selectedHook contFireHook;
    public event selectedHook moveHook;
    public event selectedHook stopHook;

    public void QuitJob()
    {
        // An event with no handlers is null, so invoking it unchecked would throw
        // NullReferenceException.
        if (quitJobHook != null)
            quitJobHook();
    }

    public void Retreat()
    {
        if (retreatHook != null)
            retreatHook();
    }

    public void ContinuousFire()
    {
        if (contFireHook != null)
            contFireHook();
    }

    public void Move()
    {
        if (moveHook != null)
            moveHook();
    }

    public void Stop()
    {
        if (stopHook != null)
            stopHook();
    }
}
