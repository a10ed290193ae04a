/*
 * Logs the name of each collider that leaves this object's trigger.
 */
using UnityEngine;

public class CornerCollision : MonoBehaviour {
    void OnTriggerExit(Collider other) {
        Debug.Log("Just left " + other.transform.name);
    }
}
