/*
 * Raises a finished wall by whole courses of bricks. WallBuilder_3.PlaceBricks fills brickInfo and
 * wallInfo with the base course. When the owner selects one of the wall's bricks outside wall
 * build mode, Update shows a level button whose click raises wallHeightDesired. Update then builds
 * the second course locally from brickInfo with half-brick offsets, and each higher course through
 * the AddLevel RPC, which copies the base or second course upward so the two patterns alternate.
 * Every course is bought through BrickManager, and the component switches itself off after the
 * exitGameSetup notification.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WallHeight : Photon.MonoBehaviour
{
    public Canvas wallUI;
    public Text numLayers;
    public Button addLayer;
    public Button removeLayer;
    public bool selected;
    WallSync wallSyncScript;
    public List<ClickToSelect> childSelected = new List<ClickToSelect>();
    public List<BrickScript> childBrickScript = new List<BrickScript>();
    public NotificationsManager nm;
    public GameObject brickPrefab_1;
    public GameObject brickPrefab_2;
    public GameObject brickPrefab_3;
    public GameObject halfBrickPrefab;
    bool bricksMeasured;
    float brickLength;
    float brickHeight;
    float brickWidth;
    /// <summary>
    /// Target course count; ButtonAddLevel sets it to one above wallHeightActual.
    /// </summary>
    public int wallHeightDesired = 3;
    /// <summary>
    /// Courses now standing, counting the base course as 1.
    /// </summary>
    public int wallHeightActual = 1;
    /// <summary>
    /// Update builds nothing once wallHeightActual reaches this.
    /// </summary>
    public int maxHeight = 6;
    bool toggleAddLayer;//true == add layer, false == remove layer
    /// <summary>
    /// Set by the level button and cleared by Update once the target is handled.
    /// </summary>
    bool updateWallHeight;
    /// <summary>
    /// Base-course entries in laying order, with brickData 2 for a starting half brick, 1 for a
    /// segment's last brick and 0 otherwise.
    /// </summary>
    public List<BrickInfo> brickInfo = new List<BrickInfo>();
    public List<WallInfo> wallInfo = new List<WallInfo>();
    /// <summary>
    /// Base and second courses; AddLevel copies one of them for each higher level.
    /// </summary>
    private List<GameObject> firstLayer = new List<GameObject>();
    private List<GameObject> secondLayer = new List<GameObject>();
    bool secondLevelExists;
    bool gameSetup = true;

    private void OnEnable()
    {
        NotificationsManager.exitGameSetup += FinishGameSetup;
    }
    private void OnDisable()
    {
        NotificationsManager.exitGameSetup -= FinishGameSetup;
    }

    void Awake()
    {
        // Only the owner's copy keeps its UI and Update; other clients hide the canvas and disable
        // the component.
        if (!photonView.isMine)
        {
            Debug.Log("Not my wall");
            wallUI.enabled = false;
            this.enabled = false;
        }
        nm = NotificationsManager.singleton;
        wallSyncScript = GetComponent<WallSync>();
    }

    void Update()
    {
        if (gameSetup)
        {
            if (CheckIfChildSelected() == true && nm.wallBuildMode == false)
            {
                wallUI.enabled = true;
                numLayers.text = "Levels : " + wallHeightActual;
                // Removing before adding leaves one listener on the button however many frames the
                // UI stays shown.
                addLayer.onClick.RemoveListener(ButtonAddLevel);
                addLayer.onClick.AddListener(ButtonAddLevel);
            }
            else
            {
                addLayer.onClick.RemoveListener(ButtonAddLevel);
                wallUI.enabled = false;

            }
            if (toggleAddLayer == true)
            {
                if (bricksMeasured == false)
                {
                    MeasureBricks();
                    CreateFirstLayerList();
                }
                CreateSecondLevel();
                toggleAddLayer = false;
            }
            if (updateWallHeight == true)
            {
                // At or above maxHeight nothing is built and updateWallHeight stays set.
                if (wallHeightActual >= maxHeight)
                    return;
                // Brick sizes and the base-course list are gathered once, on the first build.
                if (bricksMeasured == false)
                {
                    MeasureBricks();
                    CreateFirstLayerList();
                }
                // The second course comes from CreateSecondLevel rather than AddLevel, since its
                // bricks are offset from the base course.
                if (secondLevelExists == false && wallHeightDesired > 1)
                {
                    CreateSecondLevel();
                }
                if (wallHeightActual < wallHeightDesired && secondLevelExists == true)
                {
                    int patternOrder;
                    int buildPasses = wallHeightDesired - wallHeightActual;
                    for (int i = 0; i < buildPasses; i++)
                    {
                        // Even wallHeightActual copies the base course and odd copies the second.
                        // Trace: the first click makes CreateSecondLevel build course 2. The next
                        // click targets 3, and 2 is even, so the base course is copied at level 2.
                        // The click after that copies the second course at level 3.
                        if (wallHeightActual % 2 == 0)
                        {
                            patternOrder = 1;
                        }
                        else
                        {
                            patternOrder = 2;
                        }
                        // Each pass buys one brick per base entry. On failure the target drops by
                        // one and Update returns before clearing updateWallHeight, so the next
                        // frame re-checks against the lowered target.
                        if (BrickManager.singleton.BuyBricks(brickInfo.Count) == false)
                        {
                            wallHeightDesired--;
                            return;
                        }
                        // The level sent is the current wallHeightActual, which AddLevel
                        // multiplies by brickHeight for the new course's height.
                        int[] layerParameters = { patternOrder, wallHeightActual };
                        photonView.RPC("AddLevel", PhotonTargets.All, layerParameters);
                    }
                }
                updateWallHeight = false;
            }
        }
        else
        {
            // Once setup ends the UI is hidden and the component disables itself.
            addLayer.onClick.RemoveListener(ButtonAddLevel);
            wallUI.enabled = false;
            this.enabled = false;
        }
    }

    void FinishGameSetup()
    {
        gameSetup = false;
    }

    /// <summary>
    /// True when any tracked ClickToSelect is selected, false for an empty list; the result is also
    /// stored in selected.
    /// </summary>
    public bool CheckIfChildSelected()
    {
        bool returnValue = false;
        foreach (ClickToSelect _selected in childSelected)
        {
            if (_selected.selected == true)
            {
                returnValue = true;
            }
        }
        selected = returnValue;
        return returnValue;
    }
    public void AddChildSelected(GameObject brick)
    {
        childSelected.Add(brick.GetComponent<ClickToSelect>());
        childBrickScript.Add(brick.GetComponent<BrickScript>());
    }

    public void RBCountDown()
    {
    }

    /// <summary>
    /// Ignored while a height change is pending, so several clicks before Update runs raise the
    /// target by one only.
    /// </summary>
    void ButtonAddLevel()
    {
        if (updateWallHeight == false)
        {
            wallHeightDesired = wallHeightActual + 1;
            updateWallHeight = true;
        }
    }

    void ButtonRemoveLevel()
    {
        wallHeightDesired--;
        updateWallHeight = true;
    }

    /// <summary>
    /// Builds one brick above each brickInfo entry after buying them all at once; a failed purchase
    /// lowers the target and leaves secondLevelExists false. Each brick sits one brickHeight above
    /// its base brick and moves along that brick's forward. Over a starting half brick it moves a
    /// quarter length; elsewhere it moves half a length, which staggers the joints.
    /// </summary>
    void CreateSecondLevel()
    {
        int numberOfBricksLayerTwo = brickInfo.Count;
        if (BrickManager.singleton.BuyBricks(numberOfBricksLayerTwo) == false)
        {
            wallHeightDesired--;
            return;
        }
        for (int i = 0; i < numberOfBricksLayerTwo; i++)
        {
            // Bricks are made only in a Photon room during setup; secondLevelExists and
            // wallHeightActual are set after the loop either way.
            if (PhotonNetwork.inRoom && gameSetup)
            {
                GameObject firstBrick = brickInfo[i].brickGO;
                Vector3 newBrickPos;
                // An empty GameObject serves as a scratch transform for the brick's position and
                // LookAt rotation.
                GameObject placeHolder = new GameObject();
                placeHolder.name = "Found it";
                string randomBrick;
                bool prefabIsHalf = false;
                if (brickInfo[i].brickData == 2)
                {
                    newBrickPos = firstBrick.transform.position + (firstBrick.transform.forward * 0.25f * brickLength) + Vector3.up * brickHeight;
                    randomBrick = ChooseRandomBrick().name;
                }
                else
                {
                    // The final base entry gets a half brick a quarter length in, closing the
                    // stagger at the wall's end.
                    if (i == brickInfo.Count - 1)
                    {
                        newBrickPos = firstBrick.transform.position + (firstBrick.transform.forward * 0.25f * brickLength) + Vector3.up * brickHeight;
                        randomBrick = halfBrickPrefab.name;
                        prefabIsHalf = true;
                    }
                    else
                    {
                        newBrickPos = firstBrick.transform.position + (firstBrick.transform.forward * 0.5f * brickLength) + Vector3.up * brickHeight;
                        randomBrick = ChooseRandomBrick().name;
                    }
                }
                placeHolder.transform.position = newBrickPos;
                // At a segment end followed by another segment, the brick goes half a brick length
                // short of the next segment's first brick, on that segment's line. It is turned to
                // face that brick so it bridges the corner.
                if (brickInfo[i].brickData == 1 && i != brickInfo.Count - 1)
                {
                    Vector3 brickPos = placeHolder.transform.position;
                    // A forward z rounding to 0 means the next segment runs along x. With
                    // brickLength 2, a next brick at x = 10 and this brick at x = 8 give x = 9, on
                    // the next brick's z.
                    if (Mathf.RoundToInt(brickInfo[i + 1].brickGO.transform.forward.z) == 0)
                    {
                        float xPos;
                        if (brickInfo[i + 1].brickGO.transform.position.x > brickPos.x)
                        {
                            xPos = brickInfo[i + 1].brickGO.transform.position.x - (brickLength * 0.5f);
                        }
                        else
                        {
                            xPos = brickInfo[i + 1].brickGO.transform.position.x + (brickLength * 0.5f);
                        }
                        float yPos = brickPos.y;
                        float zPos = brickInfo[i + 1].brickGO.transform.position.z;
                        Vector3 tempPos = new Vector3(xPos, yPos, zPos);
                        placeHolder.transform.position = tempPos;
                    }
                    else
                    {
                        float xPos, yPos, zPos;
                        if (brickInfo[i + 1].brickGO.transform.position.z > brickPos.z)
                        {
                            zPos = brickInfo[i + 1].brickGO.transform.position.z - (brickLength * 0.5f);
                        }
                        else
                        {
                            zPos = brickInfo[i + 1].brickGO.transform.position.z + (brickLength * 0.5f);
                        }
                        yPos = brickPos.y;
                        xPos = brickInfo[i + 1].brickGO.transform.position.x;
                        Vector3 tempPos = new Vector3(xPos, yPos, zPos);
                        placeHolder.transform.position = tempPos;
                    }
                    Vector3 tempTransform = new Vector3(brickInfo[i + 1].brickGO.transform.position.x, placeHolder.transform.position.y, brickInfo[i + 1].brickGO.transform.position.z);
                    placeHolder.transform.LookAt(tempTransform);
                }
                else
                {
                    // All other bricks copy the rotation of the brick beneath them.
                    placeHolder.transform.rotation = firstBrick.transform.rotation;
                }

                GameObject brick = GetBrick(placeHolder.transform.position, placeHolder.transform.rotation, prefabIsHalf);
                brick.name = randomBrick;
                secondLayer.Add(brick);
                WallInfo tempWallInfo;
                tempWallInfo.brick = brick;
                tempWallInfo.layer = 2;
            }
        }
        secondLevelExists = true;
        wallHeightActual = 2;
    }

    [PunRPC]
    void AddLevel(int[] layerParameters)
    {
        int patternOrder;
        if (layerParameters[0] == 2)
        {
            patternOrder = layerParameters[0];
        }
        else
        {
            patternOrder = 1;
        }
        List<GameObject> tempList;
        if (patternOrder == 2)
        {
            tempList = secondLayer;
        }
        else
        {
            tempList = firstLayer;
        }
        foreach (GameObject brick in tempList)
        {
            float newYPos = ((layerParameters[1] * brickHeight) + firstLayer[0].transform.position.y);
            Vector3 newPos = new Vector3(brick.transform.position.x, newYPos, brick.transform.position.z);
            GameObject brickGO;
            if (brick.name != halfBrickPrefab.name)
            {
                string randomBrick = ChooseRandomBrick().name;
                brickGO = GetBrick(newPos, brick.transform.rotation, false);
            }
            else
            {
                brickGO = GetBrick(newPos, brick.transform.rotation, true);
            }
            brickGO.transform.rotation = RotateBricks(brickGO.transform);
            brickGO.transform.parent = transform;
            brickGO.transform.rotation = RotateBricks(brickGO.transform);
            brickGO.name = brick.name;
        }
        wallHeightActual++;
    }

    /// <summary>
    /// Same renderer-bounds measurement as WallBuilder_3.Awake, done once on demand.
    /// </summary>
    void MeasureBricks()
    {
        brickLength = brickPrefab_1.GetComponent<Renderer>().bounds.max.z - brickPrefab_1.GetComponent<Renderer>().bounds.min.z;
        brickHeight = brickPrefab_1.GetComponent<Renderer>().bounds.max.y - brickPrefab_1.GetComponent<Renderer>().bounds.min.y;
        brickWidth = brickPrefab_1.GetComponent<Renderer>().bounds.max.x - brickPrefab_1.GetComponent<Renderer>().bounds.min.x;
        bricksMeasured = true;
    }

    /// <summary>
    /// Collects the layer-1 bricks recorded by WallBuilder_3.PlaceBricks, in laying order; it runs
    /// once because it is tied to bricksMeasured.
    /// </summary>
    void CreateFirstLayerList()
    {
        foreach (WallInfo wallInfo in wallInfo)
        {
            if (wallInfo.layer == 1)
            {
                firstLayer.Add(wallInfo.brick);
            }
        }
    }

    GameObject ChooseRandomBrick()
    {
        GameObject randomBrick;

        int randNum = UnityEngine.Random.Range(0, 3);

        switch (randNum)
        {
            case 0:
                randomBrick = brickPrefab_1;
                break;
            case 1:
                randomBrick = brickPrefab_2;
                break;
            case 2:
                randomBrick = brickPrefab_3;
                break;
            default:
                randomBrick = brickPrefab_1;
                break;
        }
        return randomBrick;
    }

    /// <summary>
    /// Flips the given transform 180 degrees about y, z or x with equal chance and returns its new
    /// rotation. Both arguments are ints, so the int overload of Range gives 0, 1 or 2.
    /// </summary>
    Quaternion RotateBricks(Transform rot)
    {
        float randNum = UnityEngine.Random.Range(0, 3);
        if (randNum >= 2)
        {
            rot.Rotate(0, 180, 0);
        }
        else if (randNum >= 1)
        {
            rot.Rotate(0, 0, 180);
        }
        else
        {
            rot.Rotate(180, 0, 0);
        }
        return rot.rotation;
    }

    /// <summary>
    /// Besides placing the brick, this parents it to this wall, registers it with WallSync and
    /// activates it.
    /// </summary>
    GameObject GetBrick(Vector3 position, Quaternion rotation, bool isHalf)
    {
        GameObject brick = BrickManager.singleton.RequestBrick(isHalf);
        brick.transform.position = position;
        brick.transform.rotation = rotation;
        brick.transform.parent = transform;
        wallSyncScript.AddBrickToWall(brick, isHalf, false);
        brick.SetActive(true);
        return brick;
    }

    void LocalSetParent(GameObject brick, GameObject parent)
    {
        brick.transform.parent = parent.transform;
    }

    [PunRPC]
    void SetParent(int[] parentingInfo)
    {
        PhotonView child = PhotonView.Find(parentingInfo[0]);
        PhotonView parent = PhotonView.Find(parentingInfo[1]);
        child.transform.parent = parent.transform;
    }
}
