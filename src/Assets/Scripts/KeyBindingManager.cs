/*
 * Maps each game action to a key and answers held, pressed and released queries through Unity's
 * Input for that key. The table is public and static, so changing one entry changes every later
 * query. openChat and submit share Return, so one press satisfies both.
 */
using UnityEngine;
using System.Collections.Generic;

public static class KeyBindingManager
{
    // Default Key For Each Binding
    public static Dictionary<keyType, KeyCode> keyBindings = new Dictionary<keyType, KeyCode>()
    {
        { keyType.openChat, KeyCode.Return },
        { keyType.submit, KeyCode.Return },
        { keyType.buildMenu, KeyCode.F },
        { keyType.techTree, KeyCode.T },
        { keyType.workerMenu, KeyCode.G },
        { keyType.weaponMenu, KeyCode.V },
        { keyType.settings, KeyCode.F10 },
        { keyType.up, KeyCode.Q },
        { keyType.down, KeyCode.E },
        { keyType.forward, KeyCode.W },
        { keyType.backward, KeyCode.S },
        { keyType.left, KeyCode.A },
        { keyType.right, KeyCode.D },
        { keyType.dropBomb, KeyCode.B }
    };

    public static bool GetKey(keyType key)
    {
        // An action missing from the table makes the dictionary indexer throw
        // KeyNotFoundException.
        return Input.GetKey(keyBindings[key]);
    }

    public static bool GetKeyDown(keyType key)
    {
        return Input.GetKeyDown(keyBindings[key]);
    }

    public static bool GetKeyUp(keyType key)
    {
        return Input.GetKeyUp(keyBindings[key]);
    }
}
