/*
 * Colours a placement preview by overlap: while any counted object is inside its trigger, the red
 * mesh replaces the normal one and canPlace is false. Trigger enter and exit keep the collidedWith
 * set, and Update turns it into visuals every frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlacementFeedback : MonoBehaviour {

    public MeshRenderer orgMR;
    public MeshRenderer redMR;
    [HideInInspector]
    public bool canPlace = true;
    List<GameObject> collidedWith = new List<GameObject>();

    public LayerMask ignoreLayer;

    Rigidbody rb;

    void Start() {
        rb = GetComponent<Rigidbody>();
        if (rb == null) {
            return;
        }
        // Kinematic keeps physics from moving the preview while it still raises trigger events.
        rb.isKinematic = true;
    }

    void Update() {
        if (collidedWith.Count == 0) {
            orgMR.enabled = true;
            redMR.enabled = false;
            canPlace = true;
        }
        else {
            orgMR.enabled = false;
            redMR.enabled = true;
            canPlace = false;
        }
    }

    void OnDisable() {
        orgMR.enabled = true;
        redMR.enabled = false;
        canPlace = true;
    }

    void OnTriggerEnter(Collider other) {
        // Skips objects whose layer bit is set in ignoreLayer; e.g. layer 8 tests bit 256.
        if (((1 << other.gameObject.layer) & ignoreLayer) != 0) {
            return;
        }

        if (other.name != "CameraLimit" && other.tag != "Terrain" && !collidedWith.Contains(other.gameObject)) {
            collidedWith.Add(other.gameObject);
        }
    }

    void OnTriggerExit(Collider other) {
        if (((1 << other.gameObject.layer) & ignoreLayer) != 0) {
            return;
        }
        if (other.name != "CameraLimit" && collidedWith.Contains(other.gameObject)) {
            collidedWith.Remove(other.gameObject);
        }
    }

    public void MineIsSnapped(bool isSnapped) {
        // Writes the same fields Update sets, and the next Update recalculates them from
        // collidedWith.
        if (isSnapped) {
            orgMR.enabled = true;
            redMR.enabled = false;
            canPlace = true;
        }
        else {
            orgMR.enabled = false;
            redMR.enabled = true;
            canPlace = false;
        }
    }
}
