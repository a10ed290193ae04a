/*
 * Runs single-player challenges across scene loads. SetChallenge or AddChallenge registers
 * challenges, LoadChallengeScene opens the first one's scene, and StartChallenge, called from
 * SP_Start, enables them. After that, Update polls every challenge each frame. When none is
 * incomplete, it shows the win/lose panel with the run time, best time and trophy. The object
 * survives scene changes and destroys itself when scene 1 is loaded after a challenge has started.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeManager : MonoBehaviour
{
    //Singleton
    static ChallengeManager s_singleton;
    public static ChallengeManager singleton
    {
        get
        {
            if (s_singleton == null)
            {
                s_singleton = FindObjectOfType<ChallengeManager>();
            }
            return s_singleton;
        }
    }

    //All Challenges Will Be Added And Created At The Scene
    public List<Base_Challenge> currentChallenge = new List<Base_Challenge>();
    //Challenge Completion
    public List<CompleteType> currentIsComplete = new List<CompleteType>();
    //Main Header Test
    public string challengeName;
    //Main Complete Flag
    public bool complete;
    //Start
    public bool startChallenge = false;
    //Triggered When Complete
    public float timeComplete = 0;
    public GameObject winLossUI;
    //Challenge Timer
    public float normalTime;
    public float silverTime;
    public float goldTime;
    //DontDestroyOnLoad
    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        if (Application.loadedLevel == 1 && startChallenge)
        {
            Destroy(gameObject);
        }

        if (!startChallenge)
        {
            return;
        }
        if (complete)
        {
            return;
        }
        if (currentChallenge.Count > 0)
        {
            for (int i = 0; i < currentChallenge.Count; i++)
            {
                // Writes by index, so it relies on StartChallenge having added one entry per
                // challenge.
                currentIsComplete[i] = currentChallenge[i].CheckForComplete();
            }
        }
        complete = !currentIsComplete.Contains(CompleteType.incomplete);
        foreach (Base_Challenge challenge in currentChallenge)
        {
            if (challenge.CheckForComplete() == CompleteType.incomplete)
            {
                complete = false;
            }
            else if (complete)
            {
                // While complete stays true, each finished challenge reaches FinishedChallenge. On
                // later frames the early return on complete keeps the panel from being set up
                // again.
                FinishedChallenge(challenge.CheckForComplete());
            }
        }
        UI_Challenge.singleton.UpdateTime(currentChallenge[0].timeSinceStart);
    }

    public void StartChallenge()
    {
        // The enabled check stops a second call from adding duplicate result entries while the
        // challenges are already running.
        if (currentChallenge.Count > 0 && currentChallenge[0].enabled == false)
        {
            for (int i = 0; i < currentChallenge.Count; i++)
            {
                currentChallenge[i].enabled = true;
                currentChallenge[i].start = true;
                currentIsComplete.Add(currentChallenge[i].CheckForComplete());
            }
        }
        startChallenge = true;
    }

    private void FinishedChallenge(CompleteType finishType)
    {
        if (currentChallenge[0] != null)
        {
            timeComplete = currentChallenge[0].timeSinceStart;
        }
        //Normal Menu
        winLossUI.SetActive(true);
        UI_SP_Win_Lose.singleton.SetCompletedTime(ReturnTime(timeComplete));
        UI_SP_Win_Lose.singleton.SetBestTime(ReturnTime(CompareTimes(timeComplete)));
        // The CompleteType value minus one picks the trophy index used by
        // UI_SP_Win_Lose.SetTrophy.
        UI_SP_Win_Lose.singleton.SetTrophy((int)finishType - 1);

    }

    public void SetChallenge(Base_Challenge challenge)
    {
        // Either way the list ends up holding only this challenge. Its limits are copied for the
        // UI_Challenge progress bars.
        if (currentChallenge.Count == 0)
        {
            currentChallenge.Add(challenge);
        }
        else
        {
            currentChallenge.Clear();
            currentChallenge.Add(challenge);
        }
        challengeName = challenge.challengeName;
        normalTime = challenge.timeLimit;
        silverTime = challenge.timeLimitSilver;
        goldTime = challenge.timeLimitGold;
    }

    /// <summary>
    /// Appends without clearing and takes the newest challenge's name, but keeps the time limits
    /// set by SetChallenge.
    /// </summary>
    public void AddChallenge(Base_Challenge challenge)
    {
        currentChallenge.Add(challenge);
        challengeName = challenge.challengeName;
    }

    public void LoadChallengeScene()
    {
        if (currentChallenge.Count != 0)
        {
            Application.LoadLevel(currentChallenge[0].sceneNumber);
        }
        else
        {
            UI_Audio.singleton.PLayError();
        }
    }
    //Tool Time
    public string ReturnTime(float _time)
    {
        // Gives minutes and whole seconds without zero padding, so 125.7 becomes "2:5".
        int seconds = Mathf.FloorToInt(_time % 60);
        int minutes = Mathf.FloorToInt(_time / 60);
        return minutes + ":" + seconds;
    }

    /// <summary>
    /// Returns Lower Time. If This Time Is Faster, Saves It In PlayerPrefs
    /// </summary>
    private float CompareTimes(float _time)
    {
        // A stored 0 means no record, so the current time becomes the best. With a stored 80, a
        // run of 95 returns 80 and saves nothing. A run of 70 is saved under challengeName and
        // returned.
        float storedTime = GetSteamBestTime(challengeName);
        if (storedTime == 0)
        {
            storedTime = _time;
        }
        if (storedTime < _time && storedTime < Mathf.Infinity)
        {
            return storedTime;
        }
        PlayerPrefs.SetFloat(challengeName, _time);
        PlayerPrefs.Save();
        return _time;
    }

    public float GetSteamBestTime(string _CName)
    {
        float steamBestTime = 0;
        // Only these five names map to a Steam stat. Any other name returns 0, which CompareTimes
        // treats as no record.
        switch (_CName)
        {
            case "Lumber":
                steamBestTime = SteamStatsAndAchievements.singleton.m_LumberTime;
                break;
            case "Stone":
                steamBestTime = SteamStatsAndAchievements.singleton.m_StoneTime;
                break;
            case "Minerals":
                steamBestTime = SteamStatsAndAchievements.singleton.m_MineralTime;
                break;
            case "BP":
                steamBestTime = SteamStatsAndAchievements.singleton.m_BuildPointTime;
                break;
            case "All":
                steamBestTime = SteamStatsAndAchievements.singleton.m_AllResourceTime;
                break;
        }
        return steamBestTime;
    }
}
