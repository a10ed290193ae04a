/*
 * Holds a reference to the launcher object currently in use.
 */
using UnityEngine;

public class LauncherControl : MonoBehaviour
{
    public GameObject activeLauncher;
}
