using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MP_Start : MonoBehaviour
{
    // One Spawn Point Per Team
    public List<GameObject> spawnPoints = new List<GameObject>();
    public GameObject flagPreFab;
    public GameObject myFlag;

    private WaitForSeconds wait = new WaitForSeconds(0.25f);

    // Multiplayer Counterpart Of SP_Start: Once In The Room With A Team, Spawn The Player's First Flag And Start The Game
    private IEnumerator Start()
    {
        if (PhotonNetwork.offlineMode)
        {
            yield break;
        }
        while (!PhotonNetwork.inRoom || NPC_Color_Selection.singleton.teamNum == 0)
        {
            yield return wait;
        }
        int teamNumber = NPC_Color_Selection.singleton.teamNum;
        Transform spawnPoint = spawnPoints[(teamNumber - 1) % spawnPoints.Count].transform;
        myFlag = PhotonNetwork.Instantiate(flagPreFab.name, spawnPoint.position, spawnPoint.rotation, 0);

        Win_Lose_Manager.singleton.playersStarted = PhotonNetwork.room.playerCount;
        Win_Lose_Manager.singleton.leftToBeat = PhotonNetwork.room.playerCount;
        SteamStatsAndAchievements.singleton.StartGame();
        Sync_Total_ELO.singleton.TotalELO();
        NotificationsManager.singleton.StartGame();
    }
}
