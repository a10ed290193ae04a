/*
 * Picks the NPC prefab and icon material for the local player's team and exposes them through
 * NPCToPlace, TeamIcon and FlagToPlace, which other scripts reach through the lazily found
 * singleton. When offline, the team number is read once from SP_Start in Start. Otherwise Update
 * keeps polling teamIDScript until it gets a positive team number. SetTeamColors then picks the
 * matching assets and disables the component, which stops the polling.
 */
using UnityEngine;

public class NPC_Color_Selection : MonoBehaviour {
    private static NPC_Color_Selection s_singleton;
    public GameObject Team1_NPC, Team2_NPC, Team3_NPC, Team4_NPC, genericFlag;
    public Material Team1_Icon, Team2_Icon, Team3_Icon, Team4_Icon;
    public GameObject NPCToPlace, FlagToPlace;
    public Material TeamIcon;
    public TeamID teamIDScript;
    public int teamNum;

    /// <summary>
    /// Finds the scene instance on first access and caches it. It returns null if no instance
    /// exists.
    /// </summary>
    public static NPC_Color_Selection singleton
    {
        get
        {
            if (s_singleton == null)
            {
                s_singleton = FindObjectOfType<NPC_Color_Selection>();
            }
            return s_singleton;
        }
    }

    void Start()
    {
        if (PhotonNetwork.offlineMode)
        {
            teamNum = SP_Start.singleton.teamNumber;
            SetTeamColors();
            FlagToPlace = genericFlag;
            // Offline, Update never runs, so the team chosen at start is final even if SP_Start
            // gave 0.
            enabled = false;
        }
        FlagToPlace = genericFlag;
    }

    void Update()
    {
        SetTeamColors();
    }

    void SetTeamColors()
    {
        // A teamNum of zero or less means no team yet. The value is copied from teamIDScript and
        // checked again on the next frame.
        if (teamNum > 0)
        {
                switch (teamNum)
                {
                    case 1:
                        NPCToPlace = Team1_NPC;
                        TeamIcon = Team1_Icon;
                        break;
                    case 2:
                        NPCToPlace = Team2_NPC;
                        TeamIcon = Team2_Icon;
                        break;
                    case 3:
                        NPCToPlace = Team3_NPC;
                        TeamIcon = Team3_Icon;
                        break;
                    case 4:
                        NPCToPlace = Team4_NPC;
                        TeamIcon = Team4_Icon;
                        break;
                    // Any team number above 4 falls back to the team 4 assets.
                    default:
                        NPCToPlace = Team4_NPC;
                        TeamIcon = Team4_Icon;
                        break;
                }
            // Disabling here stops Update, so the selection is made once per enable.
            enabled = false;
        }
        else
        {
            teamNum = teamIDScript.teamNumber;
        }
    }
}
