/*
 * Drives interactive placement of buildings, units, flags, traps and mines. PlaceAsset checks
 * funds and turns on a matching preview object held in a serialized field. A self-restarting
 * coroutine then moves that preview to the mouse's raycast hit each frame, and a left click places
 * it if it is within range of one of the player's flags and passes the preview's PlacementFeedback
 * check. Mines and quarries instead snap to tagged build points. NetworkPlaceAsset spawns the real
 * object through Photon under the preview's name, charges the economy and records the build count;
 * holding Ctrl re-arms the same preview after each placement, and right click or Escape cancels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon;

public class AssetPlacement : Photon.MonoBehaviour
{
    //SINGLETON
    static private AssetPlacement s_singleton;
    /// <summary>
    /// Lazily finds the scene's AssetPlacement on first access and caches it; returns null if none
    /// exists.
    /// </summary>
    static public AssetPlacement singleton
    {
        get {
            if (s_singleton == null)
            {
                s_singleton = FindObjectOfType<AssetPlacement>();
            }
            return s_singleton;
        }
    }

    //EVENTS
    public delegate void PlacingAsset(string asset);
    public delegate void PlacedMine();

    static public event PlacingAsset Placing;
    /// <summary>
    /// Raised after a networked placement whose spawned object is tagged Mine, and only when it has
    /// subscribers.
    /// </summary>
    static public event PlacedMine minePlaced;

    /// <summary>
    /// While placing is true, UpdatePlacement tracks and places the current preview; hover suspends
    /// all of that handling while the pointer is over UI, as reported through CheckForHover.
    /// </summary>
    private bool placing = false;
    private bool hover = false;

    /// <summary>
    /// The active preview, which is one of the serialized prefab fields below; it is shown and
    /// hidden with SetActive rather than instantiated, and is null when nothing is being placed.
    /// </summary>
    private GameObject asset;
    private Vector3 assetPosition;
    /// <summary>
    /// Holds the preview's current rotation so Shift-scroll turns and a snapped mine's orientation
    /// carry over to the networked spawn.
    /// </summary>
    private Quaternion assetRotation;
    private Rigidbody assetRigidBody;
    private PlacementFeedback placementScript;

    /// <summary>
    /// Maximum distance in world units between the mouse hit and the nearest build point for a mine
    /// or quarry to snap to that point.
    /// </summary>
    public float thresholdToSnap = 20f;
    //CHECKS
    public int terrainLayer;
    private Ray ray;
    private RaycastHit hit;
    public LayerMask layerMask;

    //Assets
    public GameObject worker, flag, catapult, ballista, warehouse, bombDepot,
        ammoDepot, lumberMill, fletcher, plagueTrap, fireTrap, campFire, mine, barracks, constructionYard;
    private GameObject prefabToPlace;

    //Costs
    private UI_CostChecker lastAssetCost;

    //Check for thing placed bool
    public bool somethingPlaced = false;

    //Check if flag nearby
    public List<GameObject> myFlagList = new List<GameObject>();
    public List<GameObject> otherFlagList = new List<GameObject>();
    public List<FlagRange> frScript = new List<FlagRange>();

    //Show BuildPts:
    public List<GameObject> buildPtList = new List<GameObject>();
    /// <summary>
    /// Holds each build point's QM_BuildPts at the same index as its object in buildPtList;
    /// CheckDistances relies on that pairing.
    /// </summary>
    public List<QM_BuildPts> bptScript = new List<QM_BuildPts>();

    //UI:
    public UI_List WeaponsList, NPCList;
    private NPC_Color_Selection colorSelectionScript;

    //Building
    public List<GameObject> buildingsList = new List<GameObject>();
    private void Awake()
    {
        // Terrain hits are recognized by the layer of the object named Merged Landscape, so that
        // object must exist when this component wakes.
        terrainLayer = GameObject.Find("Merged Landscape").layer;
        colorSelectionScript = this.gameObject.GetComponent<NPC_Color_Selection>();
    }

    private void Start()
    {
        GetBP();
    }

    private void OnEnable()
    {
        // Started by name so that StopCoroutine with the same string in OnDisable can stop it.
        StartCoroutine("UpdatePlacement");
        UI_HoverEvent.Hovering += CheckForHover;
    }

    private void OnDisable()
    {
        StopCoroutine("UpdatePlacement");
        UI_HoverEvent.Hovering -= CheckForHover;
    }

    /// <summary>
    /// Does one frame of placement work, yields a frame and then starts a fresh copy of itself, so
    /// it runs once per frame until the component is disabled.
    /// </summary>
    IEnumerator UpdatePlacement()
    {
        if (placing && (!hover))
        {
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            if (Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask))
            {
                // Layer 2 is Unity's Ignore Raycast layer, which PlaceAsset gives the preview; a
                // hit on any other layer leaves the preview where it is.
                if (hit.transform.gameObject.layer == terrainLayer || hit.transform.gameObject.layer == 2)
                {


                    assetPosition = hit.point;

                    if (asset != null)
                    {
                        // Mines and quarries are positioned by CheckDistances so they can snap to
                        // build points. Previews without a Rigidbody, and NPCs, are moved by
                        // setting the transform; the rest use MovePosition.
                        if (asset.name == "Quarry" || asset.name == "Mine")
                        {
                            CheckDistances(hit.point);
                        }
                        else if (assetRigidBody == null || asset.tag == "NPC")
                        {
                            asset.transform.position = hit.point;
                        }
                        else
                        {
                            assetRigidBody.MovePosition(hit.point);
                        }
                    }
                }
               
            }

            // GetMouseButton is true on every held frame, but placement below happens only on the
            // press frame through GetMouseButtonDown.
            if (Input.GetMouseButton(0))
            {
                if (asset != null)
                {
                    bool canPlace;
                    // A preview without PlacementFeedback is always allowed to place.
                    if (placementScript == null)
                    {
                        canPlace = true;
                    }
                    else
                    {
                        canPlace = placementScript.canPlace;
                    }

                    // FlagNear reads the preview's position, which the raycast step above has
                    // already moved this frame.
                    if (FlagNear(asset.transform.position) && canPlace)
                    {
                        // With Ctrl, placement repeats. Once the stored cost is affordable, the
                        // object is spawned and PlaceAsset is called on the same preview to turn
                        // it back on. Without a stored cost nothing happens.
                        if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
                        {

                            if (Input.GetMouseButtonDown(0))
                            {
                                if (lastAssetCost != null)
                                {
                                    if (lastAssetCost.CanAfford())
                                    {
                                        NetworkPlaceAsset(asset);
                                        PlaceAsset(asset);
                                    }
                                    else
                                    {
                                        placing = false;
                                        asset = null;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without Ctrl, a single object is spawned and placement ends.
                            if (Input.GetMouseButtonDown(0))
                            {
                                NetworkPlaceAsset(asset);
                                asset.SetActive(false);
                                placing = false;
                                asset = null;
                            }
                        }

                    }
                    else if (asset.tag == "Mine")
                    {
                        // Rejections give a hint: mines get their own message, and a flag gets no
                        // hint from this branch.
                        UI_HintPopUp.singleton.AddHint("Mines can only be placed at specific points", true);
                    }
                    else if (asset.tag != "Flag")
                    {
                        UI_HintPopUp.singleton.AddHint("Not Close Enough to a Flag", true);
                    }
                    
                    // Set on every frame the left button is held with a preview, whether or not
                    // anything was placed.
                    somethingPlaced = true;
                }
            }

            // Right click or Escape hides the preview and cancels placement.
            if (Input.GetMouseButton(1) || Input.GetKey(KeyCode.Escape))
            {
                asset.SetActive(false);
                placing = false;
                asset = null;
            }

            // Shift plus scroll turns the preview 10 degrees about the vertical axis for each
            // frame the wheel moves, one way for back and the other for forward, and stores the
            // result for the networked spawn.
            if (Input.GetAxis("Mouse ScrollWheel") < 0f) // back
            {
                if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                {
                    asset.transform.Rotate(Vector3.up * 10f);
                    assetRotation = asset.transform.rotation;
                }
            }

            if (Input.GetAxis("Mouse ScrollWheel") > 0f) // fordward
            {
                if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                {
                    asset.transform.Rotate(-Vector3.up * 10f);
                    assetRotation = asset.transform.rotation;
                }
            }

        }

        yield return null;
        StartCoroutine("UpdatePlacement");
    }

    /// <summary>
    /// Starts placement for a prefab. NPCs and flags are looked up by tag and everything else by
    /// name. Nothing changes if the economy reports insufficient funds, and an unrecognized key
    /// ends with placing off and no preview.
    /// </summary>
    public void PlaceAsset(GameObject Prefab)
    {
        
        prefabToPlace = Prefab;
        string tocheck = Prefab.name;
        GameObject thingtoInstantiate = null;
        if (Prefab.tag == "NPC" || Prefab.tag == "Flag")
        {
            tocheck = Prefab.tag;
        }
       

        if(!Enconomy_Manager.singleton.CheckFunds(tocheck))
        {
            return;
        }

        // Hides the preview already on screen before switching to another.
        if (placing == true)
        {
            asset.SetActive(false);
        }

        // Maps the lookup key to a preview field; for example, a prefab named WorkShop turns on
        // the lumberMill preview, and an unlisted name falls to the default.
        switch (tocheck)
        {
            case "Catapult":
                placing = true;
                thingtoInstantiate = catapult;
                break;
            case "Ballista":
                placing = true;
                thingtoInstantiate = ballista;
                break;
            case "BombDepot":
                placing = true;
                thingtoInstantiate = bombDepot;
                break;
            case "NPC":
                placing = true;
                thingtoInstantiate = worker;
                break;
            case "AmmoDepot":
                placing = true;
                thingtoInstantiate = ammoDepot;
                break;
            case "Flag":
                placing = true;
                thingtoInstantiate = flag;
                break;
            case "Warehouse":
                placing = true;
                thingtoInstantiate = warehouse;
                break;
            case "WorkShop":
                placing = true;
                thingtoInstantiate = lumberMill;
                break;
            case "Mine":
                placing = true;
                thingtoInstantiate = mine;
                break;
            case "Fire Trap":
                placing = true;
                thingtoInstantiate = fireTrap;
                break;
            case "Plague Trap":
                placing = true;
                thingtoInstantiate = plagueTrap;
                break;
            case "Fletcher":
                placing = true;
                thingtoInstantiate = fletcher;
                break;
            case "CampFire":
                placing = true;
                thingtoInstantiate = campFire;
                break;
            case "Barracks":
                placing = true;
                thingtoInstantiate = barracks;
                break;
            case "Construction Yard":
                placing = true;
                thingtoInstantiate = constructionYard;
                break;
            default:
                Debug.Log("Nothing to Place");
                thingtoInstantiate = null;
                placing = false;
                break;
        }
       
        asset = thingtoInstantiate;
        if (asset == null)
        {
            return;
        }
        asset.SetActive(true);

        // Cached per preview because UpdatePlacement and CheckDistances use these every frame.
        assetRigidBody = asset.GetComponent<Rigidbody>();
        placementScript = asset.GetComponent<PlacementFeedback>();

        assetRotation = asset.transform.rotation;


        // The preview's name becomes the Photon prefab name in NetworkPlaceAsset, so NPCs and
        // flags take the variant currently chosen in NPC_Color_Selection. Other previews keep the
        // lookup key, so a repeat PlaceAsset on the same preview finds it again.
        if (Prefab.tag == "NPC" || Prefab.tag == "Flag")
        {
            if(Prefab.tag == "NPC")
            {
                asset.name = NPC_Color_Selection.singleton.NPCToPlace.name;
            }
            else
            {
                asset.name = NPC_Color_Selection.singleton.FlagToPlace.name;
            }


        }
        else
        {
            asset.name = tocheck;
        }

        
        // Puts the preview on the Ignore Raycast layer.
        asset.layer = 2;
    }

    /// <summary>
    /// Hides the preview. When connected, it spawns the real object over Photon at the preview's
    /// position with assetRotation, charges for it and counts it with Build_Costs. NPC and flag
    /// previews are renamed to their tag after the spawn, so the spawn uses the chosen variant name
    /// but the spawned object ends up named NPC or Flag. When not connected, the preview is only
    /// moved to layer 0 and nothing is spawned or charged.
    /// </summary>
    private void NetworkPlaceAsset(GameObject networkAsset)
    {
        asset.SetActive(false);
        
        string assetTag = networkAsset.tag;

        if (PhotonNetwork.connected && networkAsset != null)
        {
            GameObject placedAsset = PhotonNetwork.Instantiate(networkAsset.name, networkAsset.transform.position, assetRotation, 0);
            MakePurhcase(networkAsset);
            if (assetTag == "NPC")
            {
                Build_Costs.singleton.RegisterNum("NPC", 1);
                networkAsset.name = "NPC";
            }
            else if(assetTag == "Flag")
            {
                Build_Costs.singleton.RegisterNum("Flag", 1);
                networkAsset.name = "Flag";
            }
            else
            {
                Build_Costs.singleton.RegisterNum(networkAsset.name, 1);
            }

            placedAsset.name = networkAsset.name;
            
            placedAsset.layer = 0;
            // Only objects with exactly these tags are tracked in buildingsList.
            if (placedAsset.tag == "WareHouse" || placedAsset.tag == "Mine" || placedAsset.tag == "Fletcher" 
                || placedAsset.tag == "Ammo Depot" || placedAsset.tag == "BombDepot" || placedAsset.tag == "WorkShop")
            {
				buildingsList.Add (placedAsset);
            }

            if (placedAsset.tag == "Mine" && minePlaced != null)
            {
                minePlaced();
            }
        }
        else
        {
            networkAsset.layer = 0;
        }
       
    }

    /// <summary>
    /// Returns true when pos is strictly inside the range of any of the player's flags, measured on
    /// the horizontal XZ plane only. For example, a flag at x 0, z 0 with range 20 and pos at x 12,
    /// z 16 gives distance 20, which does not count.
    /// </summary>
    public bool FlagNear(Vector3 pos)
    {
        bool flagNear = false;
        foreach (GameObject fr in myFlagList)
        {
            if(fr != null)
            {
                FlagRange script = fr.GetComponent<FlagRange>();
                if(script != null)
                {
                    float range = script.flagRange;
                    float dist;
                    Vector2 posXZ = new Vector2(pos.x, pos.z);
                    Vector2 fposXZ = new Vector2(fr.transform.position.x, fr.transform.position.z);
                    dist = (posXZ - fposXZ).magnitude;

                    if (dist < range)
                    {
                        flagNear = true;
                    }

                    //Generic Flag Extra Check:
                    if(asset != null)
                    if (asset.name == "Flag_Generic" && dist < (0.5f * range))
                    {
                        // When placing Flag_Generic, any flag closer than half its range rejects
                        // at once, even if an earlier flag already matched; with range 20 that
                        // means closer than 10.
                        UI_HintPopUp.singleton.AddHint("Flags can't be too close to other flags", true);
                        UI_Audio.singleton.PLayError();
                        return false;
                    }
                }
            }
        }
        return flagNear;
    }   

    /// <summary>
    /// Collects every object tagged BuildPt, with its QM_BuildPts, into the two parallel lists;
    /// called once from Start.
    /// </summary>
    private void GetBP()
    {
        buildPtList.Clear();
        GameObject[] array = GameObject.FindGameObjectsWithTag("BuildPt");
        foreach(GameObject go in array)
        {
            buildPtList.Add(go);
            bptScript.Add(go.GetComponent<QM_BuildPts>());
        }
    }

    /// <summary>
    /// Finds the build point nearest the mouse hit by full 3D distance and snaps to it when it is
    /// within thresholdToSnap; otherwise the preview follows the mouse. With the default of 20, a
    /// point 15 units away snaps and one 25 away does not. Needs at least one build point and a
    /// PlacementFeedback on the preview.
    /// </summary>
    private void CheckDistances(Vector3 mousePos)
    {
        float dist = Mathf.Infinity;
        float tempDist = Mathf.Infinity;
        Transform marker = asset.transform;
        QM_BuildPts closestMarker = buildPtList[0].GetComponent<QM_BuildPts>();

        for (int i = 0; i < buildPtList.Count; i++)
        {
            tempDist = (buildPtList[i].transform.position - mousePos).magnitude;
            if(tempDist < dist)
            {
                marker = buildPtList[i].transform;
                closestMarker = bptScript[i];
                dist = tempDist;
            }
        }

        if(dist < thresholdToSnap)
        {
            // Keeps only one build point marked as snapped at a time.
            for (int i = 0; i < bptScript.Count; i++)
            {
                if (bptScript[i] != closestMarker && bptScript[i].isSnapped)
                {
                    bptScript[i].isSnapped = false;
                }
            }
            // Only a preview named Mine jumps to the marker's mine outline pose; a quarry records
            // the snap without moving.
            if(asset.name == "Mine")
            {
                asset.transform.position = closestMarker.mineOutline.transform.position;
                asset.transform.rotation = closestMarker.mineOutline.transform.rotation;
            }
            closestMarker.isSnapped = true;
            placementScript.MineIsSnapped(true);
        }
        else
        {
            asset.transform.position = mousePos;
            asset.transform.rotation = assetRotation;
            closestMarker.isSnapped = false;
            placementScript.MineIsSnapped(false);
        }
        // Stores the resulting rotation so a snapped pose is kept after the preview leaves the
        // point.
        assetRotation = asset.transform.rotation;
    }

    /// <summary>
    /// Saves the cost checker used by Ctrl placement; until it is set, Ctrl-clicks place nothing.
    /// </summary>
    public void StoreLastCost(UI_CostChecker _cost)
    {
        lastAssetCost = _cost;
    }

    /// <summary>
    /// Charges the economy by tag for NPCs and flags, and otherwise by the name of the current
    /// preview field rather than the parameter.
    /// </summary>
    private void MakePurhcase(GameObject _assetToPurchase)
    {
        string asset;

        if(_assetToPurchase.tag == "NPC" || _assetToPurchase.tag == "Flag")
        {
            asset = _assetToPurchase.tag;
            Enconomy_Manager.singleton.MakePurchase(asset);
        }
        else
        {
            Enconomy_Manager.singleton.MakePurchase(this.asset.name);
        }
       
    }

    /// <summary>
    /// Handler for UI_HoverEvent.Hovering, subscribed only while this component is enabled.
    /// </summary>
    private void CheckForHover(bool isHover)
    {
        hover = isHover;
    }
}
