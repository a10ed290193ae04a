/*
 * Sets the local player's team number to its Photon player ID once it is in a room, whether it
 * joined before Start or after, and raises setTeamNumber with that number.
 */
using UnityEngine;

public class TeamID : MonoBehaviour
{
    public delegate void TeamNumber(int teamNum);
    public static event TeamNumber setTeamNumber;

    public int teamNumber;

    void Start()
    {
        if (PhotonNetwork.inRoom)
        {
            SetTeamNumber();
        }
    }

    void OnJoinedRoom()
    {
        SetTeamNumber();
    }

    // The Local Player's Team Is Its Number In The Room
    void SetTeamNumber()
    {
        teamNumber = PhotonNetwork.player.ID;
        if (setTeamNumber != null)
            setTeamNumber(teamNumber);
    }
}
