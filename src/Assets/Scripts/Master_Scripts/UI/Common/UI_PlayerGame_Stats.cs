/*
 * Shows the player's rating, win-loss record and opponent counts from SteamStatsAndAchievements
 * once on enable. Photon's players-in-rooms and room counts are refreshed every second by a
 * coroutine that restarts itself while enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UI_PlayerGame_Stats : Photon.MonoBehaviour
{
    public Text playerELO;
    public Text playerWinLoss;
    public Text playersBeaten;
    public Text playersLostTo;
    public Text playersOnline;
    public Text numGames;

    public GameObject resetButton;

    private WaitForSeconds wait = new WaitForSeconds(1f);

    private void OnEnable()
    {
        playerELO.text = SteamStatsAndAchievements.singleton.m_ELO.ToString();

        // Losses are games started minus games won: with 12 started and 7 won, the text reads "7 -
        // 5".
        int losses = SteamStatsAndAchievements.singleton.m_GamesStarted - SteamStatsAndAchievements.singleton.m_GamesWon;
        playerWinLoss.text = SteamStatsAndAchievements.singleton.m_GamesWon + " - " + losses;

        playersBeaten.text = SteamStatsAndAchievements.singleton.m_PlayersBeat.ToString();
        playersLostTo.text = SteamStatsAndAchievements.singleton.m_PlayersLostTo.ToString();

        playersOnline.text = PhotonNetwork.countOfPlayersInRooms.ToString();
        numGames.text = PhotonNetwork.countOfRooms.ToString();

        StartCoroutine("UpdateStats");

        // The reset button is shown only when running in the editor and hidden in builds.
        if (Application.isEditor)
        {
            if (resetButton != null)
            {
                resetButton.SetActive(true);
            }
        }

        else if (resetButton != null)
        {
            resetButton.SetActive(false);
        }
    }

    private void OnDisable()
    {
        StopCoroutine("UpdateStats");
    }

    private IEnumerator UpdateStats()
    {
        playersOnline.text = PhotonNetwork.countOfPlayersInRooms.ToString();
        numGames.text = PhotonNetwork.countOfRooms.ToString();

        yield return wait;

        StartCoroutine("UpdateStats");

        // Ends this copy; the copy started above carries the loop on until StopCoroutine in
        // OnDisable.
        yield break;
    }

}
