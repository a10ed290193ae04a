/*
 * Fills in the single-player win/lose panel: the completed-time and best-time texts and one of
 * three trophies. Its buttons return to scene 1 or close the panel to keep playing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_SP_Win_Lose : MonoBehaviour
{
    //Singleton
    private static UI_SP_Win_Lose s_singleton;
    public static UI_SP_Win_Lose singleton
    {
        get
        {
            if (s_singleton == null)
            {
                s_singleton = FindObjectOfType<UI_SP_Win_Lose>();
            }
            return s_singleton;
        }
    }

    public Text completedTime;
    public Text bestTime;

    public GameObject normalTrophy;
    public GameObject silverTrophy;
    public GameObject goldTrophy;


    public void SetCompletedTime(string _time)
    {
        completedTime.text = _time;
    }

    public void SetBestTime(string _time)
    {
        bestTime.text = _time;
    }


    public void BackToMenu()
    {
        // Loading scene 1 also makes a running ChallengeManager destroy itself.
        Application.LoadLevel(1);
    }

    public void KeepPlaying()
    {
        // Hides only this panel. ChallengeManager stays complete, so the panel is not filled in
        // again.
        gameObject.SetActive(false);
    }

    public void SetTrophy(int trophy)
    {
        // 0 is normal, 1 is silver and 2 is gold. Any other value shows the normal trophy.
        switch(trophy)
        {
            case 0:
                normalTrophy.SetActive(true);
                break;
            case 1:
                silverTrophy.SetActive(true);
                break;
            case 2:
                goldTrophy.SetActive(true);
                break;
            default:
                normalTrophy.SetActive(true);
                break;
        }
    }
}
