/*
 * Keeps a capture flag's range in step with Stats_Manager and registers the flag with the scene's
 * AssetPlacement. Start reads the projector bubble from Flag_Area_Color and sizes it to the range.
 * It then sorts the flag into AssetPlacement's own-flag or other-flag list by offline mode,
 * ownership and view ID, and links each own flag both ways with buildings inside the range. While
 * enabled it listens for Stats_Manager.flagStatsUpdate and resizes the bubble whenever the shared
 * range changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FlagRange : MonoBehaviour {

    public float flagRange;
    public bool showRange = false;
    public GameObject rangeBubble;

    public bool isMyFlag;

    private static bool watchFlags = false;

    private PhotonView pv;

    public List<GameObject> nearBuildings = new List<GameObject>();

    public AssetPlacement assetPlaceScript;

    void OnEnable()
    {
        Stats_Manager.flagStatsUpdate += UpdateStats;
    }
    void OnDisable()
    {
        Stats_Manager.flagStatsUpdate -= UpdateStats;
    }

    /// <summary>
    /// Unlike ToggleBubble, the setter also records the state, and it needs rangeBubble to be
    /// assigned because it calls SetActive without a null check.
    /// </summary>
    public bool ShowRange
    { 
        get { return showRange; }
        set 
        { 
            rangeBubble.SetActive(value); 
            showRange = value; 
        }
    }
	// Use this for initialization
	void Start () 
    {
        GetRangeBubble();
        SetRange();

        pv = this.GetComponent<PhotonView>();
        assetPlaceScript = GameObject.Find("Placement Manager").GetComponent<AssetPlacement>();

        // Offline, every flag not tagged Placement counts as the player's own. Online, a view ID
        // of 0 keeps the flag out of both lists.
        if (PhotonNetwork.offlineMode)
        {
            if (this.gameObject.tag != "Placement")
            {
                assetPlaceScript.myFlagList.Add(this.gameObject);
            }

            if (!watchFlags)
            {
                watchFlags = true;
            }
            FindNearbyBuildings();
        }
        else if (pv != null)
        {
            isMyFlag = this.GetComponent<PhotonView>().isMine;
            if (isMyFlag && this.GetComponent<PhotonView>().viewID != 0)
            {
                assetPlaceScript.myFlagList.Add(this.gameObject);

                if (!watchFlags)
                {
                    watchFlags = true;
                }
                FindNearbyBuildings();
            }
            else if (this.GetComponent<PhotonView>().viewID != 0)
            {
                assetPlaceScript.otherFlagList.Add(this.gameObject);
            }
        }

        //only allow one bubble to be on at one time
        assetPlaceScript.frScript.Add(this);

        GameObject sMan = GameObject.Find("Stats");
        Stats_Manager stats = sMan.GetComponent<Stats_Manager>();

        flagRange = stats.flagRange;
	}
    void GetRangeBubble()
    {
        rangeBubble = this.gameObject.GetComponent<Flag_Area_Color>().rangeBubble;
    }
    /// <summary>
    /// If the bubble is not yet available, the coroutine waits and calls SetRange again, so it
    /// keeps polling every 0.1 seconds until Flag_Area_Color supplies one.
    /// </summary>
    public void SetRange()
    {
        flagRange = Stats_Manager.singleton.flagRange;
        if (rangeBubble == null)
        {
            StartCoroutine("WaitForBubble");
        }
        else
        {
            // A projector's orthographic size is half the projected extent, so the bubble reaches
            // flagRange from the flag in each direction, matching the distance test in
            // FindNearbyBuildings.
            rangeBubble.GetComponent<Projector>().orthographicSize = flagRange;
        }       
    }
    IEnumerator WaitForBubble()
    {
        yield return new WaitForSeconds(0.1f);
        GetRangeBubble();
        SetRange();
    }
    /// <summary>
    /// Uses straight-line distance, strictly below flagRange, and records the link on both sides:
    /// the building goes into nearBuildings and this flag into that building's
    /// BuildingStats.nearFlags. Only Start calls it, so a later range change does not relink
    /// buildings.
    /// </summary>
    void FindNearbyBuildings()
    {
        for (int i = 0; i < assetPlaceScript.buildingsList.Count; i++)
        {
            float distance = (assetPlaceScript.buildingsList[i].transform.position - transform.position).magnitude;
            if (distance < flagRange)
            {
                nearBuildings.Add(assetPlaceScript.buildingsList[i]);
                assetPlaceScript.buildingsList[i].GetComponent<BuildingStats>().nearFlags.Add(this.gameObject);
            }
        }
    }
	
    public void ToggleBubble(bool toggle)
    {
        if (rangeBubble != null)
        {
            rangeBubble.SetActive(toggle);
        }
    }
    void UpdateStats()
    {
        flagRange = Stats_Manager.singleton.flagRange;
        SetRange();
    }
}
