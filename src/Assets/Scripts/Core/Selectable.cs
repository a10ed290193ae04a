/*
 * Clicking an object named "Launcher" or "Launcher2" makes it the active launcher in
 * launcherControl.
 */
using UnityEngine;

public class Selectable : MonoBehaviour
{
    public LauncherControl launcherControl;

    void OnMouseDown()
    {
        Debug.Log("Clicked on " + name);
        if (name == "Launcher" || name == "Launcher2")
        {
            launcherControl.activeLauncher = this.gameObject;
        }
    }

}
