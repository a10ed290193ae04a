/*
 * Shows or hides TurnOn around the game setup phase announced by NotificationsManager events. At
 * Awake the object follows showOnStart. When setup starts it follows showOnSetup, and when setup
 * finishes it is hidden. Events are received only while this component is enabled.
 */
using UnityEngine;

public class ToggleGameSetup : MonoBehaviour {

    public GameObject TurnOn;
    public bool showOnSetup, showOnStart;

    void OnEnable()
    {
        NotificationsManager.exitGameSetup += new NotificationsManager.ExitGameSetup(FinishGameSetup);
        NotificationsManager.startGameSetup += new NotificationsManager.StartGameSetup(StartGameSetup);
    }

    void OnDisable()
    {
        NotificationsManager.exitGameSetup -= new NotificationsManager.ExitGameSetup(FinishGameSetup);
        NotificationsManager.startGameSetup -= new NotificationsManager.StartGameSetup(StartGameSetup);
    }

    void Awake()
    {
        TurnOn.SetActive(showOnStart);
    }

    void StartGameSetup()
    {
        TurnOn.SetActive(showOnSetup);
    }

    void FinishGameSetup()
    {
        TurnOn.SetActive(false);
    }
}
