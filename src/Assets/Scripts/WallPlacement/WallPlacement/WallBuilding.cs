/*
 * Builds a brick path with a LineRenderer. B toggles build mode, and each left click raycasts and
 * adds a corner point. After the first point, each frame stretches the line to the cursor and lays
 * bricks from the cursor back toward the last corner. On a click, bricks past the current count
 * are destroyed and the lists are emptied without destroying the rest, so that segment's bricks
 * stay in the scene and the next segment starts fresh.
 */
using UnityEngine;
using System.Collections.Generic;

public class WallBuilding : MonoBehaviour {

    public bool buildMode = false;
    public GameObject brick;
    public LineRenderer lineRender;
    /// <summary>
    /// Count of line points so far: wallPoints[i - 1] is the latest corner, and i is the vertex
    /// index that the cursor end takes.
    /// </summary>
    public int i;
    public int layerMask;
    public List<Vector3> wallPoints;

    public float brickLength;
    public int numberOfBricks;

    public Vector3 wallVector;
    public Vector3 brickVector;
    public List<Vector3> brickPoints;

    public List<Transform> brickPos;
    GameObject tempBrick;

    private Ray ray;
    private RaycastHit hit;

    void Start()
    {
        lineRender = this.GetComponent<LineRenderer>();

        // Spacing is the brick's x extent plus 5%.
        brickLength = (brick.GetComponent<Renderer>().bounds.max.x - brick.GetComponent<Renderer>().bounds.min.x) * 1.05f;
        layerMask = 8;
    }
	void Update () 
    {
        if (buildMode && wallPoints.Count != 0)
        {
            // DrawToMouse runs first so hit holds this frame's cursor point; if the ray misses,
            // hit keeps the previous point.
            DrawToMouse();            
            if (wallPoints.Count > 0)
            {                
                numberOfBricks = NumberOfBricks();
                PlaceBricks(numberOfBricks);
            }
        }
            if (Input.GetKeyDown("b"))
            {
                buildMode = !buildMode;
                wallPoints.Clear();
                i = 0;
            }
            if (buildMode && Input.GetMouseButtonDown(0))
            {
                if(numberOfBricks < brickPoints.Count)
                {
                    Debug.Log("# of Bricks = " + numberOfBricks);
                    for (int j = brickPoints.Count - 1; j >= numberOfBricks; j--)
                    {
                        brickPoints.RemoveAt(j);
                        Destroy(brickPos[j].gameObject);
                        brickPos.RemoveAt(j);
                        Debug.Log("Destroy Bricks");
                        Debug.Log("j = " + j);
                    }
                }
                AddLinePoint();
            }

	}
    void PlaceBricks(int bricks)
    {
        // Dividing the vector by its length in brick units leaves one brick length along it: 1.05
        // units over brickLength 0.21 is 5, so brickVector is 0.21 long. A zero length is set to 1
        // to avoid dividing by zero, which leaves a zero vector.
        wallVector = wallPoints[i - 1] - hit.point;
        float magnitude = Vector3.Magnitude(wallVector);

        if(magnitude == 0)
        {
            magnitude = 1.0f;
        }
        else
        {
            magnitude = magnitude / brickLength;
        }
        brickVector = wallVector / magnitude;

        for (int j = 0; j < bricks; j++)
        {
            if (j + 1 > brickPoints.Count)
            {

                brickPoints.Add(hit.point + brickVector * j);
                tempBrick = Instantiate(brick, brickPoints[j], this.transform.rotation) as GameObject;
                brickPos.Add(tempBrick.transform);
            }
            else
            {
                brickPoints[j] = hit.point + brickVector * j;
                brickPos[j].position = brickPoints[j];
            }
        }
    }
    int NumberOfBricks()
    {
        // Rounds up: 1.0 / 0.21 = 4.76 gives 5 bricks, and the cursor on the corner gives 0.
        float wallLength = Vector3.Distance(wallPoints[i - 1], hit.point);
        int numberBricks = Mathf.CeilToInt(wallLength / brickLength);
        return numberBricks;
    }
    void DrawToMouse()
    {
        ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out hit))
        {
            lineRender.SetVertexCount(i + 1);            
            lineRender.SetPosition(i, hit.point);
        }
    }
    void AddLinePoint()
    {
        ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out hit))
        {
            lineRender.SetVertexCount(i + 1);
            lineRender.SetPosition(i, hit.point);
            wallPoints.Add(hit.point);
            i++;
            brickPoints.Clear();
            brickPos.Clear();
        }
    }
}
