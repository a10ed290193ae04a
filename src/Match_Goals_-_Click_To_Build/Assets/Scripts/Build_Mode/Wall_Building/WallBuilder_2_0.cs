/*
 * Lets the player drag out a wall of networked bricks with the mouse while build mode is on. Each
 * frame, Update reads the modifier keys and runs BuildWall. BuildWall raycasts the cursor to fix a
 * start point on the first press and tracks an end point while the button is held.
 * CalculateWallPoints lays out evenly spaced positions that follow the terrain, and CreateBricks
 * and UpdateBrickPosition reuse or spawn bricks to fill them. Releasing the button ends the mode,
 * turns physics on and destroys unused bricks. Brick kinematics and parenting reach all clients
 * through RPCs keyed by PhotonView IDs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WallBuilder_2_0 : MonoBehaviour
{
    public NotificationsManager nm;

    RaycastHit hit;
    Ray ray;

    Vector3 wallPoint1;
    Vector3 wallPoint2;

    public GameObject brickGO;
    float brickLength;
    float brickHeight;

    public GameObject wallSegmentPrefab;
    public GameObject parentSegment;

    int segmentNumber = 0;

    public int terrainLayer;

    float brickPointHeight;
    float wallPointHeight;

    bool stacked;

    bool snapToGrid = false;

    bool staggered = true;

    public bool buildMode = false;

    List<Vector3> brickPoints = new List<Vector3>();

    public List<GameObject> bricks = new List<GameObject>();
    public List<GameObject> AllBricks = new List<GameObject>();

    void OnEnable()
    {
        NotificationsManager.toggleBuildMode += StartBuildMode;
    }

    void OnDisable()
    {
        NotificationsManager.toggleBuildMode -= StartBuildMode;
    }

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        // The footprint is taken from the prefab's z and y bounds and padded by 5% so neighbouring
        // bricks leave a small gap; a brick 0.2 high gives a 0.21 step.
        brickLength = (brickGO.GetComponent<Renderer>().bounds.max.z - brickGO.GetComponent<Renderer>().bounds.min.z) * 1.05f;
        brickHeight = (brickGO.GetComponent<Renderer>().bounds.max.y - brickGO.GetComponent<Renderer>().bounds.min.y) * 1.05f;

        brickGO.tag = "Brick";
        terrainLayer = GameObject.Find("Terrain").layer;
    }

    // Update is called once per frame
    void Update()
    {
        if (buildMode)
        {
            // Holding Left Alt puts a stacked course directly over the bricks below instead of
            // offsetting it by half a brick.
            if (Input.GetKey(KeyCode.LeftAlt))
            {
                staggered = false;
            }
            else
            {
                staggered = true;
            }

            // Left Shift rounds the start and end points to whole units, except when stacking on
            // an existing brick.
            if (Input.GetKey(KeyCode.LeftShift))
            {            
                snapToGrid = true;
            }
            else
            {
                snapToGrid = false;
            }

            // A release ends the mode only once at least one brick exists, so a release before any
            // drag is ignored.
            if (Input.GetMouseButtonUp(0) && bricks.Count > 0)
            {
                buildMode = !buildMode;
                ToggleIsKinematic(false);
                CleanUpBricks();
                nm.TurnOffWallBuildMode();
                Debug.Log("Turning Off Build Mode");
            }
            // This is started every frame; BuildWall has no wait before its work, so it runs to
            // the end within the same frame.
            StartCoroutine("BuildWall");
        }
    }


    /// <summary>
    /// Resetting wallPoint1 to zero here means the next press picks a new start point.
    /// </summary>
    public void StartBuildMode(bool mode)
    {
        Debug.Log("Starting Building mode");
        // Turn On Build Mode
        if (mode)
        {
            buildMode = true;
            wallPoint1 = new Vector3();
            wallPoint2 = new Vector3();
            bricks.Clear();
            brickPoints.Clear();
            ToggleIsKinematic(true);
        }
        // Turn Off Build Mode
        if (!mode)
        {
            buildMode = false;
            ToggleIsKinematic(false);
        }
    }

    IEnumerator BuildWall()
    {
        ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out hit))
        {
            // Vector3.zero doubles as "no start point yet", so only the first press of a drag sets
            // it.
            if (Input.GetMouseButton(0) && wallPoint1 == Vector3.zero)
            {
                if (hit.transform.gameObject.layer == terrainLayer)
                {
                    wallPoint1 = hit.point;
                }
                else
                {
                    // When the ray hits an object rather than terrain, the point snaps to the
                    // object's centre, raised to the top of its renderer, so the new course sits
                    // on it.
                    wallPoint1 = hit.transform.position;
                    if (hit.transform.gameObject.GetComponent<Renderer>())
                    {
                        wallPoint1.y = hit.transform.gameObject.GetComponent<Renderer>().bounds.max.y;
                    }
                }

                // Building on a brick adds to that brick's segment; otherwise a new networked
                // segment is spawned and numbered.
                if (hit.transform.tag == "Brick")
                {
                    stacked = true;
                    parentSegment = hit.transform.parent.gameObject;
                }
                else
                {
                    stacked = false;
                    parentSegment = PhotonNetwork.Instantiate("WallSegment", Vector3.zero, Quaternion.identity, 0);
                    parentSegment.name = "Segment_" + segmentNumber;
                    segmentNumber++;
                }
            }

            // Once a start exists, the end point follows the cursor every frame, using the same
            // terrain and object rules as the start.
            if (wallPoint1 != Vector3.zero)
            {
                if (hit.transform.gameObject.layer == terrainLayer)
                {
                    wallPoint2 = hit.point;
                }
                else
                {
                    wallPoint2 = hit.transform.position;
                    if (hit.transform.gameObject.GetComponent<Renderer>())
                    {
                        wallPoint2.y = hit.transform.gameObject.GetComponent<Renderer>().bounds.max.y;
                    }
                }
            }
            if (snapToGrid && !stacked)
            {
                wallPoint1 = new Vector3(Mathf.RoundToInt(wallPoint1.x), wallPoint1.y, Mathf.RoundToInt(wallPoint1.z));
                wallPoint2 = new Vector3(Mathf.RoundToInt(wallPoint2.x), wallPoint2.y, Mathf.RoundToInt(wallPoint2.z));
            }
        }
        if (wallPoint1 != Vector3.zero)
        {
            CalculateWallPoints();
        }

        yield return null;
    }

    void CalculateWallPoints()
    {
        // Only horizontal distance counts here; height comes from the terrain probes below.
        Vector3 wallVector = wallPoint2 - wallPoint1;
        wallVector.y = 0;
        float wallDistance = Vector3.Magnitude(wallVector);
        // The +1.25 adds a brick once the last one would be at least three-quarters covered. With
        // brickLength 1 and a distance of 3.8, floor(5.05) gives 5 bricks, and a zero-length drag
        // still gives 1.
        int numOfBricks = Mathf.FloorToInt((wallDistance / brickLength) + 1.25f);
        Vector3 brickIncrement = Vector3.Normalize(wallVector) * brickLength;

        brickPoints.Clear();
        // For a new wall, the half-length offset puts the first brick's end at the start point. On
        // a stack, the offset staggers the joints against the course below; unstaggered (Alt), the
        // first brick is centred over the brick that was hit.
        if (!stacked || staggered)
        {
            brickPoints.Add(wallPoint1 + (brickIncrement / 2) + new Vector3(0f, brickHeight / 2f, 0f));
        }
        else
        {
            brickPoints.Add(wallPoint1 + new Vector3(0f, brickHeight / 2f, 0f));
        }

        for (int i = 1; i < numOfBricks; i++)
        {
            brickPoints.Add(brickPoints[i - 1] + brickIncrement);

            // Probes cast down from 50 units above the brick and above the start point. Only
            // terrain hits update the height fields, so any other hit keeps the previous values.
            Vector3 brickPoint = brickPoints[i] + new Vector3(0f, 50f, 0f);
            Vector3 wallPoint = wallPoint1 + new Vector3(0f, 50f, 0f);

            Ray brickRay = new Ray(brickPoint, -Vector3.up);
            Ray wallRay = new Ray(wallPoint, -Vector3.up);
            RaycastHit tempHit;

            if (Physics.Raycast(brickRay, out tempHit))
            {
                if (tempHit.transform.gameObject.layer == terrainLayer)
                {
                    brickPointHeight = tempHit.point.y;
                }
            }

            if (Physics.Raycast(wallRay, out tempHit))
            {
                if (tempHit.transform.gameObject.layer == terrainLayer)
                {
                    wallPointHeight = tempHit.point.y;
                }
            }

            // Each brick is lifted by how much higher the ground under it is than the ground under
            // the start. For example, a first brick at y 0.6, with ground at 1.2 under brick i and
            // 1.0 under the start, gives y 0.8.
            float yDifference = brickPointHeight - wallPointHeight;


            Vector3 temp = brickPoints[i];
            temp.y = brickPoints[0].y + yDifference;
            brickPoints[i] = temp;
        }
        CreateBricks(numOfBricks);
    }

    void CreateBricks(int numOfBricks)
    {
        // Only the shortfall is spawned, and the list never shrinks while dragging, so shortening
        // and then lengthening the wall reuses bricks.
        if (bricks.Count < numOfBricks)
        {
            for (int i = bricks.Count; i < numOfBricks; i++)
            {
                GameObject tempBrick = PhotonNetwork.Instantiate("BrickPreFab", Vector3.zero, Quaternion.identity, 0);

                // A second value of 0 makes the brick kinematic on every client, so it holds its
                // preview pose.
                int[] toggleData = { tempBrick.GetComponent<PhotonView>().viewID, 0 };
                GetComponent<PhotonView>().RPC("ToggleIsKinematic", PhotonTargets.All, toggleData);

                // Parenting by view IDs makes each client attach the brick to the same segment.
                int[] parentData = { tempBrick.GetComponent<PhotonView>().viewID, parentSegment.GetComponent<PhotonView>().viewID };
                GetComponent<PhotonView>().RPC("SetParent", PhotonTargets.All, parentData);

                tempBrick.GetComponent<BrickRepair>().enabled = true;
                tempBrick.GetComponent<BrickScript>().enabled = true;

                bricks.Add(tempBrick);
            }
        }
        // Move into position
        UpdateBrickPosition(numOfBricks);
    }

    void UpdateBrickPosition(int numberOfBricks)
    {
        for (int i = 0; i < numberOfBricks; i++)
        {
            bricks[i].transform.position = brickPoints[i];

            // Get The Position We Look At
            Vector3 lookPosition;
            // Every brick faces the end point except the last, which faces back toward the start.
            if (i == numberOfBricks - 1)
            {
                lookPosition = new Vector3(wallPoint1.x, bricks[i].transform.position.y, wallPoint1.z);
            }
            else
            {
                lookPosition = new Vector3(wallPoint2.x, bricks[i].transform.position.y, wallPoint2.z);
            }
            bricks[i].transform.LookAt(lookPosition);
        }
        // Surplus bricks are parked far below the map instead of destroyed, ready for reuse if the
        // drag grows again.
        for (int i = numberOfBricks; i < bricks.Count; i++)
        {
            Vector3 tempPos = bricks[i].transform.position;
            tempPos.y = -1000f;
            bricks[i].transform.position = tempPos;
        }
    }

    void CleanUpBricks()
    {
        // On release, bricks beyond the final layout count are destroyed across the network.
        for (int i = brickPoints.Count; i < bricks.Count; i++)
        {
            PhotonNetwork.Destroy(bricks[i]);
        }
    }

    /// <summary>
    /// This covers AllBricks, not just this wall's bricks. move true sends flag 0 (kinematic);
    /// false sends 1 (physics on).
    /// </summary>
    void ToggleIsKinematic(bool move)
    {
        foreach (GameObject brick in AllBricks)
        {
            int[] setIsKinematic;
            if (move)
            {
                setIsKinematic = new int[] { brick.GetComponent<PhotonView>().viewID, 0 };
            }
            else
            {
                setIsKinematic = new int[] { brick.GetComponent<PhotonView>().viewID, 1 };
            }
            GetComponent<PhotonView>().RPC("ToggleIsKinematic", PhotonTargets.All, setIsKinematic);
        }
    }

    /// <summary>
    /// The payload is {child view ID, parent view ID}.
    /// </summary>
    [PunRPC]
    void SetParent(int[] parentingInfo)
    {
        PhotonView.Find(parentingInfo[0]).transform.parent = PhotonView.Find(parentingInfo[1]).transform;
    }

    /// <summary>
    /// The payload is {brick view ID, flag}; 0 sets kinematic and any other value clears it. The
    /// "ToggleIsKinematic" RPC, called with an int array, lands on this overload.
    /// </summary>
    [PunRPC]
    void ToggleIsKinematic(int[] KinematicInfo)
    {
        if (KinematicInfo[1] == 0)
        {
            PhotonView.Find(KinematicInfo[0]).GetComponent<Rigidbody>().isKinematic = true;
        }
        else
        {
            PhotonView.Find(KinematicInfo[0]).GetComponent<Rigidbody>().isKinematic = false;
        }
    }
}
