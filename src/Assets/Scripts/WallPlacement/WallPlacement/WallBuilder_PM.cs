/*
 * Lets the player drag out a straight row of bricks with the mouse. Build mode is entered through
 * the public StartWallMode call and held in a static field, and any instance whose Update runs
 * while the mode is on starts a BuildWall pass. Holding the left button lays bricks from the drag
 * start to the cursor under a new Layer parent. Releasing the button fixes the wall, flips brick
 * physics and clears the mode. Stacking height is kept relative to the terrain, and bricks turn
 * only about the vertical axis.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WallBuilder_PM : MonoBehaviour
{
    //Raycasting
    private Ray ray;
    private RaycastHit hit;

    //Wall Builder
    public static bool buildMode;
    public bool staggerBrick;
    public bool snapToGrid;

    //Wall Variables
    private float stagFloat;
    public float stackHeight;
    public bool onGround;
    public List<Vector3> wallPoints = new List<Vector3>();
    public float wallLength;

    //Brick Variables
    public List<Vector3> brickPoints = new List<Vector3>();
    public List<GameObject> brickGO = new List<GameObject>();
    public List<BrickScript> brickScript = new List<BrickScript>();
    public List<GameObject> brickOverlap;
    public GameObject brick;
    public GameObject firstBrick;
    public float brickLength;
    public float brickHeight;
    public int numberOfBricks;

    //Layer Stuff
    private GameObject layer;
    private int layerNumber = 0;

    void Start()
    {
        // Spacing and height carry a 5% margin; a brick 0.2 units deep gives 0.21 between centres.
        brickLength = (brick.GetComponent<Renderer>().bounds.max.z - brick.GetComponent<Renderer>().bounds.min.z) * 1.05f;
        brickHeight = (brick.GetComponent<Renderer>().bounds.max.y - brick.GetComponent<Renderer>().bounds.min.y) * 1.05f;
    }
    void Update()
    {
        if (buildMode)
        {
            StartCoroutine(BuildWall());
        }
    }

    /// <summary>
    /// Each call flips the mode and resets the drag lists. Turning the mode on creates a new
    /// Layer_n parent for the next bricks, turning it off hides the placeholder, and both flip
    /// brick physics.
    /// </summary>
    public void StartWallMode()
    {
        buildMode = !buildMode;
        wallPoints.Clear();
        brickPoints.Clear();
        brickGO.Clear();
        brickOverlap.Clear();
        brickScript.Clear();
        if (!buildMode)
        {
            RemovePlaceHolder();
        }
        if (buildMode)
        {
            layer = new GameObject();
            layer.name = "Layer_" + layerNumber;
            layerNumber++;
        }
        ToggleIsKinematic();
    }
    IEnumerator BuildWall()
    {
        ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out hit))
        {
            if (hit.transform.gameObject.tag == "Brick" || hit.transform.gameObject.tag == "Foundation")
            {
                Vector3 tempV3;
                tempV3.x = hit.transform.position.x;

                tempV3.y = hit.transform.gameObject.GetComponent<Renderer>().bounds.max.y;
                Debug.Log(hit.transform.gameObject.GetComponent<Renderer>().bounds.max.y);
                tempV3.z = hit.transform.position.z;
                // Here stackHeight is the top of the hit object above the terrain under the hit
                // point, because CalculateBrickPoints adds it to the terrain height sampled at
                // each brick. A top at y = 3 over terrain at y = 1 stacks bricks 2 units up.
                stackHeight = tempV3.y - Terrain.activeTerrain.SampleHeight(hit.point);
                hit.point = tempV3;
            }
            else
            {
                stackHeight = 0;
            }
            if (snapToGrid)
            {
                hit.point = new Vector3(Mathf.Round(hit.point.x), Mathf.Round(hit.point.y), Mathf.Round(hit.point.z));
            }
            MovePlaceHolder();
            if (Input.GetMouseButton(0) && buildMode)
            {
                if (wallPoints.Count == 0)
                {
                    wallPoints.Add(hit.point);
                }
                if (wallPoints.Count == 1)
                {
                    CalculateBrickPoints(wallPoints[0], hit.point);
                }
                CalculateBrickPoints(wallPoints[0], hit.point);
                PlaceBricks();
            }
            // The drag branch above does not run on the release frame, because GetMouseButton is
            // then false; this branch needs a drag already in progress.
            if (Input.GetMouseButtonUp(0) && buildMode && wallPoints.Count == 1)
            {
                wallPoints.Add(hit.point);
                CalculateBrickPoints(wallPoints[0], wallPoints[1]);
                PlaceBricks();
                ChangeBrickLayer();
                ToggleIsKinematic();
                CleanUpBuildMode();
                buildMode = false;
            }
        }
        yield return null;
    }
    /// <summary>
    /// Overlap objects are destroyed here but stay in brickOverlap until StartWallMode next clears
    /// it.
    /// </summary>
    void CleanUpBuildMode()
    {
        foreach (BrickScript bs in brickScript)
        {
        }
        //Destroy all objects in brickOverlap list
        foreach (GameObject go in brickOverlap)
        {
            Destroy(go);
        }
        RemovePlaceHolder();
    }
    /// <summary>
    /// Each call inverts isKinematic on every Brick-tagged object, so the resulting state depends
    /// on the number of earlier calls. Triggers are turned off for all of them.
    /// </summary>
    void ToggleIsKinematic()
    {
        GameObject[] bricksLevel = GameObject.FindGameObjectsWithTag("Brick");
        foreach (GameObject go in bricksLevel)
        {
            go.GetComponent<Rigidbody>().isKinematic = !go.GetComponent<Rigidbody>().isKinematic;
            go.GetComponent<Collider>().isTrigger = false;
        }
    }
    void ChangeBrickLayer()
    {
        for (int i = 0; i < brickGO.Count; i++)
        {
            brickGO[i].layer = 0;
            Debug.Log(brickGO[i].transform.rotation.x);
        }
    }
    void PlaceBricks()
    {
        if (brickPoints.Count > 0)
        {
            numberOfBricks = NumberOfBricks(wallLength);
            if (brickGO.Count > numberOfBricks)
            {
                RemoveExtraBricks();
            }
            if (brickGO.Count < numberOfBricks)
            {
                AddBricks();
            }
        }
        // Brick k goes to brickPoints[k + 1]. The look target takes the brick's own height, so
        // bricks turn toward the placeholder only about the vertical axis.
        for (int i = 1; i < (brickGO.Count + 1); i++)
        {
            brickGO[i - 1].transform.position = brickPoints[i]; 
            Vector3 lookAt;
            lookAt = firstBrick.transform.position;
            lookAt.y = brickGO[i - 1].transform.position.y;
            brickGO[i - 1].transform.LookAt(lookAt);
        }
    }
    void RemoveExtraBricks()
    {
        // Removes from the end so lower indices stay valid and brickGO and brickScript stay
        // aligned; i > 0 stops at the first element.
        for (int i = brickGO.Count; i > numberOfBricks - 1; i--)
        {
            if (i > 0)
            {
                Destroy(brickGO[i - 1].gameObject);
                brickScript.RemoveAt(i - 1);
                brickGO.RemoveAt(i - 1);
            }
        }
    }
    void AddBricks()
    {
        GameObject instantiatedBrick;
        for (int i = 0; i < numberOfBricks; i++)
        {
            if (i + 1 > brickGO.Count)
            {
                // New bricks take this object's rotation and go on layer 2, Unity's Ignore Raycast
                // layer, so the cursor ray passes through them. They stay triggers until the wall
                // is finished.
                instantiatedBrick = Instantiate(brick, brickPoints[i + 1], transform.rotation) as GameObject;
                instantiatedBrick.layer = 2;
                instantiatedBrick.GetComponent<Collider>().isTrigger = true;
                instantiatedBrick.transform.parent = layer.transform;
                brickScript.Add(instantiatedBrick.GetComponent<BrickScript>());
                brickGO.Add(instantiatedBrick);
            }
        }
    }
    private void RemovePlaceHolder()
    {
        // Parks the placeholder 1000 units down instead of deactivating it.
        firstBrick.transform.position = new Vector3(firstBrick.transform.position.x, -1000, firstBrick.transform.position.z);
    }
    void MovePlaceHolder()
    {
        firstBrick.transform.position = hit.point + new Vector3(0, (brickHeight / 2), 0);
    }
    void CalculateBrickPoints(Vector3 point1, Vector3 point2)
    {
        Vector3 wallVector;
        wallLength = Vector3.Magnitude(point2 - point1);
        wallVector = point2 - point1;
        Vector3 oneBrickVector = brickLength * Vector3.Normalize(wallVector);
        float brickY;
        Vector3 mousePoint;

        if (staggerBrick)
        {
            stagFloat = 0.5f;
        }
        else
        {
            stagFloat = 0f;
        }
        // Point i lies (i - 1 + stagger) brick lengths from point1, so point 0 is one brick behind
        // the start and never gets a brick. A half-length stagger shifts the whole row. The list
        // grows as needed and keeps extra points from longer drags.
        for (int i = 0; i < NumberOfBricks(wallLength) + 1; i++)
        {
            if (i + 1 > brickPoints.Count)
            {
                mousePoint = point1 + oneBrickVector * (i - 1 + stagFloat);
                mousePoint = new Vector3(mousePoint.x, 0, mousePoint.z);
                brickY = Terrain.activeTerrain.SampleHeight(mousePoint) + (brickHeight / 2) + stackHeight;
                mousePoint = new Vector3(mousePoint.x, brickY, mousePoint.z);
                brickPoints.Add(mousePoint);
            }
            else
            {
                mousePoint = point1 + oneBrickVector * (i - 1 + stagFloat);
                mousePoint = new Vector3(mousePoint.x, 0, mousePoint.z);
                brickY = Terrain.activeTerrain.SampleHeight(mousePoint) + (brickHeight / 2) + stackHeight;
                mousePoint = new Vector3(mousePoint.x, brickY, mousePoint.z);
                brickPoints[i] = mousePoint;
            }
        }
    }
    int NumberOfBricks(float wallLength)
    {
        // Floor of length / brickLength, plus one: a 1.0-unit wall with 0.21 spacing gives 5
        // bricks, and a zero-length wall gives 1.
        return (Mathf.FloorToInt((wallLength / brickLength) + 1));
    }
}
