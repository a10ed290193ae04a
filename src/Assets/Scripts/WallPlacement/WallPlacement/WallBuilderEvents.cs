/*
 * Subscribes to NotificationsManager.toggleBuildMode while enabled and logs a message when it
 * fires. Awake caches the NotificationsManager and WallBuilder_2_0 on the same object.
 */
using UnityEngine;

public class WallBuilderEvents : MonoBehaviour 
{
    WallBuilder_2_0 wallBuilder;
    NotificationsManager nm;

    void Awake()
    {
        nm = GetComponent<NotificationsManager>();
        wallBuilder = GetComponent<WallBuilder_2_0>();
    }
    void OnEnable()
    {
        NotificationsManager.toggleBuildMode += StartBuildMode;
    }
    void OnDisable()
    {
        NotificationsManager.toggleBuildMode -= StartBuildMode;
    }
    void StartBuildMode(bool buildMode)
    {
        Debug.Log("Starting Wall Build");
    }
    void CloseBuildMode()
    {
        
    }
}
