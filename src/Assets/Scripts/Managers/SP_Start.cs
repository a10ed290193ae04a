/*
 * Sets up a single-player session when Photon is not connected, and otherwise switches itself off.
 * It puts Photon in offline mode with a local room, swaps the objects in toggleOff and toggleOn,
 * and picks a random team. StartGame then hides the win/lose panel, spawns the flag once, and
 * waits for AssetPlacement to report a placement. After that it raises startChallenge and starts
 * ChallengeManager.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;

public class SP_Start : MonoBehaviour
{
    //Singleton
    private static SP_Start s_singleton = null;
    public static SP_Start singleton
    {
        get
        {
            if (s_singleton == null)
            {
                s_singleton = FindObjectOfType<SP_Start>();
            }
            return s_singleton;
        }
    }

    public delegate void ChallengeStart();
    public static event ChallengeStart startChallenge;

    public GameObject spawnPoint;
    public GameObject flagPreFab;
    public int teamNumber;
    public static bool isSinglePlayer = false; //Any SP Code Can Check This To See If In SP Or Not

    private GameObject winLossUI;
    private bool flagSpawned;
    private Text counterText;

    public List<GameObject> toggleOff = new List<GameObject>();
    public List<GameObject> toggleOn = new List<GameObject>();

    private void Awake()
    {
        if (PhotonNetwork.connected)
        {
            gameObject.SetActive(false);
        }
        else
        {
            PhotonNetwork.offlineMode = true;
            if (!PhotonNetwork.inRoom)
            {
                PhotonNetwork.CreateRoom(null);
            }
            isSinglePlayer = true;
            for (int i = 0; i < toggleOff.Count; i++)
            {
                toggleOff[i].SetActive(false);
            }
            for (int i = 0; i < toggleOn.Count; i++)
            {
                toggleOn[i].SetActive(true);
            }

            // Integer Random.Range excludes its upper bound, so this gives 1 to 4, the four teams
            // Flag_Area_Color handles.
            teamNumber = Random.Range(1, 5);
            // The coroutine runs up to its first yield inside this call, so the flag is spawned
            // after teamNumber is set.
            StartCoroutine(StartGame());
            NotificationsManager.singleton.StartGame();
        }
    }

    void OnDestroy()
    {
        PhotonNetwork.offlineMode = false;
        isSinglePlayer = false;
    }

    private IEnumerator StartGame()
    {
        //Find Win Lose Object
        if (winLossUI == null)
        {
            // GameObject.Find sees only active objects, so the panel is found before it is hidden.
            // The null check stops later retries from searching again.
            winLossUI = GameObject.Find("Single Player Win Lose");
            winLossUI.SetActive(false);
        }
        //Find Counter Text For Resource Challenges
        if (counterText == null && GameObject.Find("Challenge Counter") != null)
        {
            counterText = GameObject.Find("Challenge Counter").GetComponent<Text>();
        }
        if (counterText != null)
        {
            counterText.text = "Collected : ---";
        }
        //Spawn Objects
        if (spawnPoint == null || flagPreFab == null)
        {
            yield break;
        }
        if (!flagSpawned)
        {
            GameObject flag = (GameObject)Instantiate(flagPreFab);
            flag.transform.position = spawnPoint.transform.position;
            flagSpawned = true;
        }
        if (!AssetPlacement.singleton.somethingPlaced)
        {
            // Retries every quarter second by restarting the coroutine. flagSpawned keeps the flag
            // from being spawned twice.
            yield return new WaitForSeconds(0.25f);
            StartCoroutine(StartGame());
            yield break;
        }
        //Start Challenge
        if (startChallenge != null)
        {
            startChallenge();
        }
        if (ChallengeManager.singleton != null)
        {
            ChallengeManager.singleton.winLossUI = winLossUI;
            ChallengeManager.singleton.StartChallenge();
        }
        yield break;
    }
}
