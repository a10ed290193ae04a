/*
 * Decides the local player's end of game by checking flags once a second. CheckFlags counts the
 * player dead when every entry in the local flag list is null (destroyed), and the winner when
 * every opponent flag is null. Either outcome shows its UI, hides the HUD and sets gameOver, which
 * ends the polling. Disconnects before that point lower leftToBeat and update Steam stats.
 */
using UnityEngine;
using System.Collections;

public class Win_Lose_Manager : Photon.MonoBehaviour
{
    private static Win_Lose_Manager s_singleton;

    public static Win_Lose_Manager singleton
    {
        get
        {
            // The instance is found in the scene on first use and then cached.
            if (s_singleton == null)
            {
                s_singleton = FindObjectOfType<Win_Lose_Manager>();
            }
            return s_singleton;
        }
    }

    public AssetPlacement assetPlaceScript;

    public GameObject HUD;
    public GameObject hintHelper;
    public GameObject GameActions;
    public GameObject youAreDeadUI;
    public GameObject winnerUI;

    public bool startChecking = false;
    public bool gameOver = false;

    public int playersStarted = 0;
    public int leftToBeat = 0;


    void Start()
    {
        StartCoroutine("CheckFlags");
    }

    IEnumerator CheckFlags()
    {
        // An empty list skips the check, so there is no verdict until flags exist.
        if (assetPlaceScript.myFlagList.Count > 0)
        {
            bool isAlive = false;
            for (int i = 0; i < assetPlaceScript.myFlagList.Count; i++)
            {
                if (assetPlaceScript.myFlagList[i] != null)
                {
                    isAlive = true;
                }
            }
            // Local Client is Dead
            if (!isAlive && PhotonNetwork.connected)
            {
                // Player is Dead
                PlayerIsDead();
            }
        }

        // Local Client Wins
        bool isWinner = true;
        if (assetPlaceScript.otherFlagList.Count > 0)
        {
            for (int i = 0; i < assetPlaceScript.otherFlagList.Count; i++)
            {
                if (assetPlaceScript.otherFlagList[i] != null)
                {
                    isWinner = false;
                }
            }
            // A verdict counts only while connected to Photon.
            if (isWinner && PhotonNetwork.connected)
            {
                //Winner
                PlayerIsWinner();
            }
        }
       
        yield return new WaitForSeconds(1f);

        // The coroutine re-launches itself instead of looping; once gameOver is set, the chain
        // stops after the current tick.
        if (!gameOver)
        {
            StartCoroutine("CheckFlags");
        }

        yield return null;
    }

	void OnPhotonPlayerDisconnected()
	{
        if (!gameOver)
        {
            // Each disconnect before the end counts as one beaten player and takes back one loss.
            leftToBeat--;
            SteamStatsAndAchievements.singleton.BeatPlayer(1);
            SteamStatsAndAchievements.singleton.LostToPlayer(-1);
        }
	}

    void PlayerIsWinner()
    {
        // Track that the player won a Game
        SteamStatsAndAchievements.singleton.WinGame();

        winnerUI.SetActive(true);
        HUD.SetActive(false);
        gameOver = true;

        // Track the number of Player that can be beaten
        if (leftToBeat > 0)
        {
            // This credits one less than the remaining count; for example, a leftToBeat of 3
            // records 2.
            SteamStatsAndAchievements.singleton.BeatPlayer(leftToBeat - 1);
        }
    }

    void PlayerIsDead()
    {
        HUD.SetActive(false);
        GameActions.SetActive(false);
        hintHelper.SetActive(false);
        youAreDeadUI.SetActive(true);
        gameOver = true;
    }
}
