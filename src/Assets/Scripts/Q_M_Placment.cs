/*
 * Moves a placement preview to the point under the mouse and snaps it onto the nearest
 * BuildPt-tagged object when close enough. Build points are gathered once in Start. While placing
 * is true, Update raycasts and CheckDistances chooses snapped or free placement. The scroll wheel
 * sets the rotation used when not snapped.
 */
using System.Collections.Generic;
using UnityEngine;

public class Q_M_Placment : MonoBehaviour {
    public GameObject quarryPrefab;
    public GameObject minePrefab;
    public GameObject asset;
    public Transform nearBP;
    public float thresholdToSnap = 10f;
    public List<GameObject> buildPtList = new List<GameObject>();
    public bool placing = true;
    public float distance = Mathf.Infinity;
    public Quaternion setRot;
    public float distToNear;
    public Vector3 thisPos;
    public int terrainLayer;

    void Start() {
        terrainLayer = GameObject.Find("Terrain").layer;
        GetBP();
    }

    void Update() {
        if (placing) {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            LayerMask raycastMask = Physics.IgnoreRaycastLayer;
            // Inverting the Ignore Raycast mask lets the ray hit every other layer.
            raycastMask = ~raycastMask;
            if (Physics.Raycast(ray, out hit, Mathf.Infinity, raycastMask)) {
                if (hit.transform.gameObject.layer == terrainLayer || hit.transform.gameObject.layer == 2) {       //layer 2 = ignore raycast
                    CheckDistances(hit.point);
                }
            }

            if (Input.GetAxis("Mouse ScrollWheel") < 0) {
                // Each frame with scroll input turns the asset 10 degrees, and setRot remembers
                // the result for free placement.
                asset.transform.Rotate(Vector3.up * 10f);
                setRot = asset.transform.rotation;
            }
            if (Input.GetAxis("Mouse ScrollWheel") > 0) {
                asset.transform.Rotate((-Vector3.up) * 10f);
                setRot = asset.transform.rotation;
            }
        }
    }

    void GetBP() {
        buildPtList.Clear();
        GameObject[] BPs = GameObject.FindGameObjectsWithTag("BuildPt");
        foreach (GameObject bp in BPs) {
            buildPtList.Add(bp);
        }
    }

    void CheckDistances(Vector3 mousePos) {
        // Linear scan for the nearest point; with an empty list distToNear stays infinite and the
        // asset follows the mouse. With thresholdToSnap 10, a point 6 units away takes over
        // position and rotation, and one 12 units away does not.
        distToNear = Mathf.Infinity;
        distance = Mathf.Infinity;
        for (int i = 0; i < buildPtList.Count; i++) {
            distance = (buildPtList[i].transform.position - mousePos).magnitude;
            Debug.Log(buildPtList[i].name);
            if (distance < distToNear) {
                nearBP = buildPtList[i].transform;
                distToNear = distance;
            }
        }

        if (distToNear < thresholdToSnap) {
            asset.transform.position = nearBP.transform.position;
            asset.transform.rotation = nearBP.transform.rotation;
        }
        else {
            asset.transform.position = mousePos;
            asset.transform.rotation = setRot;
        }
    }
}
