/*
 * Tracks what a wall placement preview overlaps. Trigger entries are recorded except the
 * CameraLimit object and Terrain-tagged colliders, and exits remove them. Each frame drops
 * destroyed or inactive objects, and placement is allowed only when none remain.
 */
using System.Collections.Generic;
using UnityEngine;

public class WallPlacementFeedback : MonoBehaviour {

    [HideInInspector]
    public bool canPlace = true;
    List<GameObject> collidedWith = new List<GameObject>();

    void Update() {
        collidedWith.RemoveAll(go => go == null || !go.activeInHierarchy);
        canPlace = collidedWith.Count == 0;
    }

    void OnDisable() {
        collidedWith.Clear();
        canPlace = true;
    }

    void OnTriggerEnter(Collider other) {
        if (other.name != "CameraLimit" && other.tag != "Terrain" && !collidedWith.Contains(other.gameObject)) {
            collidedWith.Add(other.gameObject);
        }
    }

    void OnTriggerExit(Collider other) {
        collidedWith.Remove(other.gameObject);
    }
}
