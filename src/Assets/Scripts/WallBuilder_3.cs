/*
 * Lets the local player lay brick walls by clicking snapped nodes on the terrain, and shares each
 * wall through Photon. A toggleBuildMode notification drives StartBuildMode, which creates a
 * networked wall parent and sets readyToBuild. While that flag holds, Update starts the BuildWall
 * coroutine each frame to move the cursor and the stretched placeholder and to add a node on left
 * click. Each node after the first makes PlaceBricks buy bricks from BrickManager, lay one
 * segment, and record every brick in the parent's WallHeight lists so later levels can be stacked
 * on it. Right click or a cleared flag turns build mode off and restores the placeholder.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WallBuilder_3 : Photon.MonoBehaviour
{
    public NotificationsManager nm;
    public AssetPlacement assetPlaceScrit;
    /// <summary>
    /// Set by StartBuildMode and cleared in PlaceBricks when bricks cannot be bought; Update reads
    /// it every frame.
    /// </summary>
    bool readyToBuild;
    Ray ray;
    RaycastHit hit;
    int terrainLayer;
    /// <summary>
    /// Nodes of the wall being built, in click order; each consecutive pair bounds one segment. It
    /// is cleared when a new wall starts, and every node after the first shares the first node's
    /// height.
    /// </summary>
    public List<GameObject> NodeList = new List<GameObject>();
    public GameObject wallCursor;
    public GameObject brickPrefab_1;
    public GameObject brickPrefab_2;
    public GameObject brickPrefab_3;
    public GameObject halfBrickPrefab;
    public float brickLength;
    public float brickHeight;
    public float brickWidth;
    public GameObject brickPlaceHolder;
    /// <summary>
    /// phPos, phRot and phScale are the placeholder pose captured in Awake and restored by
    /// ResetPlaceHolder.
    /// </summary>
    public Vector3 phPos;
    public Quaternion phRot;
    public Vector3 phScale;
    /// <summary>
    /// Base rotation that RotatePlaceHolder returns to before any extra turn.
    /// </summary>
    Quaternion placeHolderRotation;
    public Rigidbody phRigidBody;
    WallPlacementFeedback wallFBScript;
    public GameObject wallNode;
    public GameObject wallParentPrefab;
    WallHeight wallParentScript;
    WallSync wallsyncScript;
    GameObject wallParent;
    List<BrickInfo> brickInfo;
    /// <summary>
    /// StartBuildMode ignores toggles while this is false.
    /// </summary>
    public bool gameSetup = true;

    private void OnEnable()
    {
        NotificationsManager.toggleBuildMode += StartBuildMode;
    }
    private void OnDisable()
    {
        NotificationsManager.toggleBuildMode -= StartBuildMode;
    }

    void Awake()
    {
        // GameObject.Find returns null when no object named "Merged Landscape" exists, so reading
        // its layer would then throw; this layer identifies terrain hits in BuildWall and
        // BuildCursorFollowMouse.
        terrainLayer = GameObject.Find("Merged Landscape").layer;
        wallCursor.SetActive(false);
        // Brick sizes come from the world-space renderer bounds of the first prefab: length along
        // z, height along y, width along x. They set the snap step, the brick count per segment
        // and the offsets used throughout.
        brickLength = brickPrefab_1.GetComponent<Renderer>().bounds.max.z - brickPrefab_1.GetComponent<Renderer>().bounds.min.z;
        brickHeight = brickPrefab_1.GetComponent<Renderer>().bounds.max.y - brickPrefab_1.GetComponent<Renderer>().bounds.min.y;
        brickWidth = brickPrefab_1.GetComponent<Renderer>().bounds.max.x - brickPrefab_1.GetComponent<Renderer>().bounds.min.x;
        brickPrefab_1.tag = "Brick";
        brickPrefab_2.tag = "Brick";
        brickPrefab_3.tag = "Brick";

        // The pose is captured before the placeholder is hidden, so it can be put back later.
        placeHolderRotation = brickPlaceHolder.transform.rotation;
        phPos = brickPlaceHolder.transform.position;
        phRot = brickPlaceHolder.transform.rotation;
        phScale = brickPlaceHolder.transform.localScale;
        brickPlaceHolder.SetActive(false);
        // canPlace on this component gates left clicks in BuildWall.
        wallFBScript = brickPlaceHolder.GetComponent<WallPlacementFeedback>();
    }

    private void Update()
    {
        // Right click ends build mode through the notifications manager whether or not a wall is
        // in progress.
        if (Input.GetMouseButtonUp(1))
        {
            nm.TurnOffWallBuildMode();
            ResetPlaceHolder();
        }

        if (readyToBuild)
        {
            // A new coroutine starts on every frame in build mode; BuildWall does its work before
            // its first yield, so each run handles one frame of cursor movement and clicks.
            StartCoroutine("BuildWall");
            brickPlaceHolder.SetActive(true);
        }
        else
        {
            // While not building, build mode is turned off and the placeholder reset again on
            // every frame.
            nm.TurnOffWallBuildMode();
            ResetPlaceHolder();
        }
    }

    public void StartBuildMode(bool modeToggle)
    {
        // Toggles outside a Photon room or after setup are ignored, and readyToBuild keeps its
        // previous value.
        if (PhotonNetwork.inRoom && gameSetup == true)
        {

            readyToBuild = modeToggle;
            if (modeToggle == true)
            {
                // Each start of build mode network-instantiates a fresh wall parent at the origin;
                // its WallSync and WallHeight receive every brick laid until the mode ends.
                wallParent = PhotonNetwork.Instantiate(wallParentPrefab.name, Vector3.zero, Quaternion.identity, 0);
                wallsyncScript = wallParent.GetComponent<WallSync>();
                wallParentScript = wallParent.GetComponent<WallHeight>();
                NodeList.Clear();
            }
            if (modeToggle == false)
            {
                // With fewer than two nodes PlaceBricks never ran, so the parent holds no bricks
                // and is destroyed on the network.
                if (wallParent != null && NodeList.Count < 2)
                {
                    PhotonNetwork.Destroy(wallParent);
                    wallParent = null;
                }
                wallCursor.SetActive(false);
            }

        }
    }

    /// <summary>
    /// Raycasts from the mouse and acts only when the hit is near a flag according to
    /// assetPlaceScrit.FlagNear: it moves the cursor, refreshes the placeholder and handles a left
    /// click.
    /// </summary>
    IEnumerator BuildWall()
    {
        Vector3 placementPoint = Vector3.zero;

        ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        if (Physics.Raycast(ray, out hit))
        {
            if (assetPlaceScrit.FlagNear(hit.point))
            {
                BuildCursorFollowMouse(hit);
                // The placeholder only shows a segment once a start node exists.
                if (NodeList.Count > 0)
                {
                    StretchPlaceHolder();
                    PlacePlaceHolder();
                }
                if (Input.GetMouseButtonDown(0))
                {
                    // A blocked placeholder plays the error sound and drops the click without
                    // adding a node.
                    if (wallFBScript.canPlace == false)
                    {
                        UI_Audio.singleton.PLayError();
                        yield break;
                    }
                    // Nodes go only on the terrain layer, and never on an object named "Water".
                    if (hit.transform.gameObject.layer == terrainLayer && hit.transform.gameObject.name != "Water")
                    {
                        if (NodeList.Count == 0)
                        {
                            // The first node is snapped to whole units on x and z, with y rounded
                            // up by RoundVector; its height then holds for the whole wall.
                            placementPoint = RoundVector(hit.point, 1);
                            GameObject tempGO = Instantiate(wallNode, placementPoint, Quaternion.identity) as GameObject;
                            tempGO.transform.parent = wallParent.transform;
                            NodeList.Add(tempGO);
                        }
                        else
                        {
                            int previousNode = NodeList.Count - 1;
                            Vector3 nodePosition = NodeList[previousNode].transform.position;
                            Vector3 newNodePosition = FindNearestPoint(hit.point, nodePosition);
                            // Later nodes share the first node's height, so this difference is the
                            // rounded-up rise of the hit above the last node. With bricks 0.5
                            // high, a hit 0.3 above gives 1 and is refused, while a hit 0.7 below
                            // gives 0 and is accepted.
                            if (Mathf.Abs((newNodePosition.y - NodeList[0].transform.position.y)) > brickHeight / 2)
                                yield break;
                            // Flattening to the first node's height keeps every segment level.
                            newNodePosition = new Vector3(newNodePosition.x, NodeList[0].transform.position.y, newNodePosition.z);
                            // A click that snaps onto the last node would give a zero-length
                            // segment, so it is ignored.
                            if (newNodePosition == nodePosition)
                                yield break;
                            GameObject tempGO = Instantiate(wallNode, newNodePosition, Quaternion.identity) as GameObject;
                            tempGO.transform.parent = wallParent.transform;
                            NodeList.Add(tempGO);
                            PlaceBricks();
                        }
                    }
                }
            }
        }
        yield return null;
    }

    /// <summary>
    /// Snaps x and z to the nearest multiple of nearestInt but always rounds y up to a whole
    /// number, whatever the step. Example: (3.6, 0.2, -1.4) with step 1 gives (4, 1, -1).
    /// </summary>
    Vector3 RoundVector(Vector3 tempVector, int nearestInt)
    {
        int x = RoundIntToNearest(tempVector.x, nearestInt);
        int y = Mathf.CeilToInt(tempVector.y);
        int z = RoundIntToNearest(tempVector.z, nearestInt);
        return new Vector3(x, y, z);
    }

    /// <summary>
    /// Divides by the step, rounds and multiplies back: 7.4 with step 3 gives 2.47, then 2, then 6.
    /// Mathf.RoundToInt sends exact halves to the even integer, so 5 with step 2 gives 2.5, then 2,
    /// then 4. The step must be at least 1.
    /// </summary>
    int RoundIntToNearest(float value, int nearestInt)
    {
        float x = value / nearestInt;
        int returnValue = Mathf.RoundToInt(x);
        returnValue *= nearestInt;
        return returnValue;
    }

    /// <summary>
    /// Snaps the offset from prevPoint to multiples of floor(brickLength), then keeps only the
    /// larger of the x and z moves so segments stay axis-aligned. Example with brickLength 2,
    /// prevPoint (10,0,10) and hit (15.3,0.4,11.2): the offset (5.3,0.4,1.2) snaps to (6,1,2),
    /// giving (16,1,12). x differs by 6 against 2 for z, so the result is (16,1,10). Equal
    /// differences choose the z axis.
    /// </summary>
    Vector3 FindNearestPoint(Vector3 hitPoint, Vector3 prevPoint)
    {
        Vector3 tempV = RoundVector(hitPoint - prevPoint, Mathf.FloorToInt(brickLength)) + prevPoint;
        float xDifference = Mathf.Abs(prevPoint.x - tempV.x);
        float zDifference = Mathf.Abs(prevPoint.z - tempV.z);
        if (xDifference > zDifference)
        {
            tempV = new Vector3(tempV.x, tempV.y, prevPoint.z);
            // The placeholder turns here as a side effect, so cursor tracking and node placement
            // both orient it.
            RotatePlaceHolder(false);
        }
        else
        {
            tempV = new Vector3(prevPoint.x, tempV.y, tempV.z);
            RotatePlaceHolder(true);
        }
        return tempV;
    }

    bool IsEven(float value)
    {
        float isEven = Mathf.Round(value / 2) - (value / 2);
        bool returnVal;
        if (isEven == 0)
        {
            returnVal = true;
        }
        else
        {
            returnVal = false;
        }
        return returnVal;
    }

    /// <summary>
    /// Shows the cursor on terrain hits. Before the first node it sits at the hit snapped to whole
    /// units; afterwards it sits at the point FindNearestPoint snaps from the last node.
    /// </summary>
    void BuildCursorFollowMouse(RaycastHit hit)
    {
        if (hit.transform.gameObject.layer == terrainLayer && wallCursor != null)
        {
            if (wallCursor.activeSelf == false)
            {
                wallCursor.SetActive(true);
            }

            Vector3 lastNodePlacement;

            if (NodeList.Count == 0)
            {
                lastNodePlacement = RoundVector(hit.point, 1);
                wallCursor.transform.position = lastNodePlacement;
            }
            else
            {
                lastNodePlacement = NodeList[NodeList.Count - 1].transform.position;
                wallCursor.transform.position = FindNearestPoint(hit.point, lastNodePlacement);
            }
        }
    }

    /// <summary>
    /// Sets the placeholder's z scale to NumberOfBricks times the rounded brick length, halved with
    /// integer division. Five bricks of length 2 give 5*2/2 = 5; three bricks of length 1 give 3/2
    /// = 1.
    /// </summary>
    void StretchPlaceHolder()
    {
        int brickNumber = NumberOfBricks() * (Mathf.RoundToInt(brickLength)) / 2;
        Vector3 tempPlaceHolder = new Vector3(brickPlaceHolder.transform.localScale.x, brickPlaceHolder.transform.localScale.y, brickNumber);
        brickPlaceHolder.transform.localScale = tempPlaceHolder;
    }

    /// <summary>
    /// Moves the placeholder through its Rigidbody along the line from the last node to the cursor.
    /// With distance D above L/2 and brick length L, this lands D/2 + L/4 from the node; for D = 6
    /// and L = 2, (6 - 1)/2 = 2.5 plus 1 gives 3.5.
    /// </summary>
    void PlacePlaceHolder()
    {
        int index = NodeList.Count - 1;
        Vector3 wallDirection = (wallCursor.transform.position - NodeList[index].transform.position).normalized;
        Vector3 distFromStart = (wallCursor.transform.position - (NodeList[index].transform.position + wallDirection * brickLength / 2)) / 2;
        Vector3 desiredPosition = distFromStart + ((distFromStart.normalized * brickLength / 2)) + NodeList[index].transform.position;
        phRigidBody.MovePosition(desiredPosition);
    }

    /// <summary>
    /// Whole bricks between the last node and the cursor, rounded to nearest: a distance of 6 with
    /// length 2 gives 3.
    /// </summary>
    int NumberOfBricks()
    {
        int index = NodeList.Count - 1;
        float distFromStart = Vector3.Magnitude(NodeList[index].transform.position - wallCursor.transform.position);
        int numberOFBricks = Mathf.RoundToInt(distFromStart / brickLength);
        return numberOFBricks;
    }

    /// <summary>
    /// Lays the segment that ends at the newest node, so it needs at least two nodes. The count is
    /// the segment length over brickLength rounded up, and the step is the segment divided by that
    /// count. Six units with length 2 give 3 bricks 2 apart; 5 units give 3 bricks about 1.67
    /// apart.
    /// </summary>
    void PlaceBricks()
    {
        Vector3 start;
        Vector3 wallDirection;
        GameObject brick;

        int index = NodeList.Count - 1;
        wallDirection = NodeList[index].transform.position - NodeList[index - 1].transform.position;
        float numberOfBricksNeeded = wallDirection.magnitude / brickLength;
        int roundNumberOfBricks = Mathf.CeilToInt(numberOfBricksNeeded);

        start = wallDirection / roundNumberOfBricks;

        // All bricks for the segment are bought up front. On failure building stops, and when this
        // was the first segment the networked parent is destroyed.
        if (BrickManager.singleton.BuyBricks(roundNumberOfBricks) == false)
        {
            readyToBuild = false;
            if (NodeList.Count <= 2)
                PhotonNetwork.Destroy(wallParent);
            return;
        }

        Vector3 wallStart;

        if (NodeList.Count != 2)
        {
            // Later segments start past the corner: half a brick width plus half a brick length
            // beyond the previous node.
            wallStart = NodeList[index - 1].transform.position + start.normalized * brickWidth / 2 + start.normalized * 0.5f * brickLength;
        }
        else
        {
            // Only the first segment can open with a half brick, and only when both rounded spans
            // are whole multiples of floor(brickLength). The first full brick then starts three
            // quarters of a length in. C# % keeps the sign, so a span of -6 with step 2 still
            // tests as zero.
            int xComp = Mathf.RoundToInt(NodeList[0].transform.position.x - NodeList[1].transform.position.x);
            int zComp = Mathf.RoundToInt(NodeList[0].transform.position.z - NodeList[1].transform.position.z);
            if (xComp % Mathf.FloorToInt(brickLength) == 0 && zComp % Mathf.FloorToInt(brickLength) == 0)
            {
                wallStart = NodeList[index - 1].transform.position + Vector3.Normalize(start) * 0.75f * brickLength;
                // The half brick sits on the first node and is turned to face the newest node.
                GameObject halfBrick = GetBrick(NodeList[0].transform.position, brickPlaceHolder.transform.rotation, true);
                halfBrick.name = halfBrickPrefab.name;
                halfBrick.transform.parent = wallParent.transform;
                halfBrick.SetActive(true);
                LocalSetParent(halfBrick, wallParent);
                halfBrick.transform.LookAt(NodeList[NodeList.Count - 1].transform);
                BrickInfo tempInfo;
                tempInfo = new BrickInfo();
                tempInfo.brickGO = halfBrick;
                // brickData 2 marks this starting half brick; WallHeight.CreateSecondLevel offsets
                // the brick above it by a quarter length.
                tempInfo.brickData = 2;
                tempInfo.nodeNumber = NodeList.Count - 1;
                tempInfo.parentID = wallParent.GetPhotonView().viewID;
                WallInfo _wallInfo;
                _wallInfo = new WallInfo();
                _wallInfo.brick = halfBrick;
                // Layer 1 entries are what WallHeight.CreateFirstLayerList collects as the base
                // course.
                _wallInfo.layer = 1;
                wallParentScript.wallInfo.Add(_wallInfo);
                halfBrick.GetComponent<Rigidbody>().isKinematic = true;
                halfBrick.GetComponent<BrickScript>().onGround = true;
                wallsyncScript.AddBrickToWall(halfBrick, true, true);
                wallParentScript.brickInfo.Add(tempInfo);
            }
            else
            {
                // Otherwise the first brick starts one unit along the segment from the first node.
                wallStart = NodeList[index - 1].transform.position + start.normalized;
            }
        }

        for (int i = 0; i < roundNumberOfBricks; i++)
        {
            Vector3 pos = wallStart + (start * i);
            // Only the random prefab's name is used; the brick object itself comes from
            // BrickManager.
            GameObject randomBrick = ChooseRandomBrick();
            brick = GetBrick(pos, brickPlaceHolder.transform.rotation, false);
            brick.name = randomBrick.name;
            brick.transform.parent = wallParent.transform;
            brick.SetActive(true);
            // Facing the newest node points each brick's forward along the segment, which
            // WallHeight relies on when offsetting the next course.
            brick.transform.LookAt(NodeList[NodeList.Count - 1].transform);
            LocalSetParent(brick, wallParent);
            BrickInfo tempInfo;
            tempInfo = new BrickInfo();
            tempInfo.brickGO = brick;
            // brickData 1 marks a segment's last brick and 0 the rest; CreateSecondLevel uses 1 to
            // find corners.
            if (i == roundNumberOfBricks - 1)
            {
                tempInfo.brickData = 1;
            }
            else
            {
                tempInfo.brickData = 0;
            }
            // nodeNumber is the index of the node that ends this segment; parentID is the wall
            // parent's Photon view ID.
            tempInfo.nodeNumber = NodeList.Count - 1;
            tempInfo.parentID = wallParent.GetPhotonView().viewID;
            wallParentScript.brickInfo.Add(tempInfo);
            WallInfo _wallInfo;
            _wallInfo = new WallInfo();
            _wallInfo.brick = brick;
            _wallInfo.layer = 1;
            wallParentScript.wallInfo.Add(_wallInfo);
            brick.GetComponent<BrickScript>().onGround = true;
            brick.GetComponent<Rigidbody>().isKinematic = true;
            wallsyncScript.AddBrickToWall(brick, false, true);
        }
    }

    /// <summary>
    /// true restores the base rotation for z runs; false applies the base rotation, then 270
    /// degrees about y for x runs.
    /// </summary>
    void RotatePlaceHolder(bool RotPH)
    {
        if (RotPH)
        {
            brickPlaceHolder.transform.rotation = placeHolderRotation;
        }

        else
        {
            brickPlaceHolder.transform.rotation = placeHolderRotation;
            brickPlaceHolder.transform.Rotate(new Vector3(0, 270, 0));
        }
    }

    void RemoveLastNode()
    {
        int lastNode = NodeList.Count - 1;
        Destroy(NodeList[lastNode]);
        NodeList.RemoveAt(lastNode);
    }

    void RemoveAllNodes()
    {
        GameObject parentGO = NodeList[0].transform.parent.gameObject;
        foreach (GameObject g in NodeList)
        {
            Destroy(g);
        }
        NodeList.Clear();
        Destroy(parentGO);
        nm.TurnOffWallBuildMode();
    }

    void AddItemToPlayerList(GameObject item)
    {
        PlayerAddedItem playerAddedItem;
        playerAddedItem.name = item.name;
        playerAddedItem.position = item.transform.position;
        playerAddedItem.rotation = item.transform.rotation;
        playerAddedItem.iskinematic = true;
        playerAddedItem.parentID = wallParent.GetPhotonView().viewID;
    }

    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so only 0, 1 or 2 occur.
    /// </summary>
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
    /// Asks BrickManager for a full or half brick and places it; the caller parents and activates
    /// it.
    /// </summary>
    GameObject GetBrick(Vector3 position, Quaternion rotation, bool isHalf)
    {
        GameObject brick = BrickManager.singleton.RequestBrick(isHalf);
        brick.transform.position = position;
        brick.transform.rotation = rotation;
        return brick;
    }

    void LocalSetParent(GameObject brick, GameObject parent)
    {
        brick.transform.parent = parent.transform;
    }

    /// <summary>
    /// Restores the pose captured in Awake and hides the placeholder.
    /// </summary>
    void ResetPlaceHolder()
    {
        brickPlaceHolder.transform.position = phPos;
        brickPlaceHolder.transform.rotation = phRot;
        brickPlaceHolder.transform.localScale = phScale;
        brickPlaceHolder.SetActive(false);
    }

    /// <summary>
    /// Payload [0] is the child's Photon view ID and [1] the parent's; the child is reparented
    /// under the parent.
    /// </summary>
    [PunRPC]
    void SetParent(int[] parentingInfo)
    {
        PhotonView child = PhotonView.Find(parentingInfo[0]);
        PhotonView parent = PhotonView.Find(parentingInfo[1]);
        child.transform.parent = parent.transform;
    }

    /// <summary>
    /// [0] is a Photon view ID; a [1] of 0 makes its Rigidbody kinematic, and any other value makes
    /// it dynamic.
    /// </summary>
    [PunRPC]
    void ToggleIsKinematic(int[] KinematicInfo)
    {
        PhotonView tempView = PhotonView.Find(KinematicInfo[0]);
        if (KinematicInfo[1] == 0)
        {
            tempView.GetComponent<Rigidbody>().isKinematic = true;
        }
        else
        {
            tempView.GetComponent<Rigidbody>().isKinematic = false;
        }
    }
}
