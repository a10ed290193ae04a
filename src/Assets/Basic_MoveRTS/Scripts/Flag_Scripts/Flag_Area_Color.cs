/*
 * Shows a flag's team colour and finds its range bubble. In offline mode Awake takes the team
 * number from SP_Start, and with no PhotonView it uses NPC_Color_Selection. For a networked flag
 * only the owning client reads the number, then sends it to the others by RPC. Every client
 * applies it through Setcolors.
 */
using UnityEngine;

public class Flag_Area_Color : Photon.MonoBehaviour
{
    public int teamNumber;
    public GameObject redColor;
    public GameObject blueColor;
    public GameObject yellowColor;
    public GameObject purpleColor;
    public GameObject rangeBubble;

    public bool isMine;

    void Awake()
    {
        if (PhotonNetwork.offlineMode)
        {
            teamNumber = SP_Start.singleton.teamNumber;
            Setcolors();
        }
        else if (photonView == null)
        {
            teamNumber = NPC_Color_Selection.singleton.teamNum;
            Setcolors();
        }
        else
        {
            isMine = photonView.isMine;
            if (isMine == false)
            {
                return;
            }
            teamNumber = NPC_Color_Selection.singleton.teamNum;
            // OthersBuffered keeps the call so that players who join later also get the team
            // number. Non-owners receive it only through SendTeamNumber.
            photonView.RPC("SendTeamNumber", PhotonTargets.OthersBuffered, teamNumber);
            Setcolors();
        }
    }

    void Setcolors()
    {
        // Team numbers 1 to 4 each turn on one colour object. Any other value activates nothing
        // and leaves rangeBubble as it was.
        switch (teamNumber)
        {
            case 1:
                redColor.SetActive(true);
                rangeBubble = GetRangeBubble(redColor);
                break;
            case 2:
                blueColor.SetActive(true);
                rangeBubble = GetRangeBubble(blueColor);
                break;
            case 3:
                yellowColor.SetActive(true);
                rangeBubble = GetRangeBubble(yellowColor);
                break;
            case 4:
                purpleColor.SetActive(true);
                rangeBubble = GetRangeBubble(purpleColor);
                break;
        }
    }

    /// <summary>
    /// Looks only at direct children of the colour object and returns the first one named
    /// "Flag_Area", or null if there is none.
    /// </summary>
    GameObject GetRangeBubble(GameObject colorGO)
    {
        foreach (Transform child in colorGO.transform)
        {
            if (child.name == "Flag_Area")
            {
                return child.gameObject;
            }
        }
        return null;
    }

    [PunRPC]
    void SendTeamNumber(int teamNum)
    {
        teamNumber = teamNum;
        Setcolors();
    }
}
