/*
 * While enabled, shows Photon's listed room count, players online and open rooms, and refreshes
 * them every five seconds through a coroutine that restarts itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UI_NumberPlayers_Network : Photon.MonoBehaviour
{
    public int numberOfGames;
    public Text numGames;

    public int numberOfPlayers;
    public Text numPlayers;

    public int numberLFR;
    public Text numLFR;

    /// <summary>
    /// One cached wait object is reused for every refresh cycle.
    /// </summary>
    private WaitForSeconds wait = new WaitForSeconds(5f);

    private void OnEnable()
    {
        GetStats();
        StartCoroutine("UpdateStats");
    }

    private void OnDisable()
    {
        StopCoroutine("UpdateStats");
    }

    private void GetStats()
    {
        numberOfGames = PhotonNetwork.GetRoomList().Length;
        numberOfPlayers = PhotonNetwork.countOfPlayers;

        RoomInfo[] roomInfo = PhotonNetwork.GetRoomList();
        // The counter is reset before counting, so each refresh starts from zero; a room counts
        // only if it is open.
        numberLFR = 0;

        foreach(RoomInfo tempInfo in roomInfo)
        {
            if(tempInfo.open == true)
            {
                numberLFR++;
            }
        }

        // Each text field is optional; a missing one is skipped, but the counts are still stored.
        if(numGames != null)
        {
            numGames.text = numberOfGames.ToString();
        }

        if(numPlayers != null)
        {
            numPlayers.text = numberOfPlayers.ToString();
        }

        if(numLFR != null)
        {
            numLFR.text = numberLFR.ToString();
        }
    }

    private IEnumerator UpdateStats()
    {
        yield return wait;

        GetStats();

        StartCoroutine("UpdateStats");

        // Ends this copy; the copy started above carries the loop on until OnDisable stops it by
        // name.
        yield return null;
    }
}
