/*
 * Keeps a build point that shows a mine outline while the build menu is open and drops itself from
 * placement when a mine lands too close. While enabled, it listens to the build menu open event
 * from UI_BuildMenu_Toggle and the mine placed event from AssetPlacement. It stops listening on
 * disable. isSnapped ties the outline's visibility to whether something has snapped here.
 */
using UnityEngine;

public class QM_BuildPts : MonoBehaviour {

    public GameObject mineOutline;
    public AssetPlacement placementScript;

    private UI_BuildMenu_Toggle buildMenuToggle;

    private bool _isSnapped;
    /// <summary>
    /// Setting true hides the outline and setting false shows it. mineOutline must be assigned
    /// before this is set.
    /// </summary>
    public bool isSnapped
    {
        get { return _isSnapped; }
        set
        {
            if (value) mineOutline.SetActive(false);
            else mineOutline.SetActive(true);
            _isSnapped = value;
        }
    }

    void OnEnable()
    {
        if (placementScript == null)
            placementScript = AssetPlacement.singleton;

        if (buildMenuToggle == null)
            buildMenuToggle = UI_BuildMenu_Toggle.singleton;

        // These subscriptions are removed in OnDisable with equal delegates (same target and
        // method), so a disabled point no longer reacts to either event.
        UI_BuildMenu_Toggle.BuildMenuOpen += new UI_BuildMenu_Toggle.BuildMenuOn(ToggleOutline);
        AssetPlacement.minePlaced += new AssetPlacement.PlacedMine(CheckDistance);
    }

    void OnDisable()
    {
        UI_BuildMenu_Toggle.BuildMenuOpen -= new UI_BuildMenu_Toggle.BuildMenuOn(ToggleOutline);
        AssetPlacement.minePlaced -= new AssetPlacement.PlacedMine(CheckDistance);
    }
	// Use this for initialization
	void Start ()
    {
        buildMenuToggle = UI_BuildMenu_Toggle.singleton;
        placementScript = AssetPlacement.singleton;
	    
        // Searches only the direct children for one named "Mine Outline" and hides it. If several
        // children match, the last one wins.
        foreach (Transform t in gameObject.transform)
        {
            if (t.name == "Mine Outline")
            {
                mineOutline = t.gameObject;
                mineOutline.SetActive(false);
            }
        }
	}

    void ToggleOutline(bool isOn)
    {
        // The outline shows only when the menu opens on a point that is not snapped. Every other
        // case hides it.
        if (isOn && !isSnapped)
        {
            if (mineOutline != null) mineOutline.SetActive(true);
        }
        else
        {
            if (mineOutline != null) mineOutline.SetActive(false);
        }
    }

    void CheckDistance()
    {
        GameObject[] allMines = GameObject.FindGameObjectsWithTag("Mine");
        float distance;
        foreach (GameObject mine in allMines)
        {
            distance = (mine.transform.position - transform.position).magnitude;
            // Any mine closer than 20 units (for example one at distance 15) removes this point
            // from both AssetPlacement lists and deactivates it. Deactivating also triggers
            // OnDisable and unsubscribes.
            if (distance < 20)
            {
                AssetPlacement.singleton.buildPtList.Remove(gameObject);
                AssetPlacement.singleton.bptScript.Remove(this);
                gameObject.SetActive(false);
            }
        }
    }
}
