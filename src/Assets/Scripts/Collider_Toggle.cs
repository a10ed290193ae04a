/*
 * On start, a local instance switches off its own and its children's colliders and makes
 * rigidbodies kinematic, skipping anything tagged "Ignore Toggle", then leaves exceptCollider on
 * as a trigger; a non-local instance just disables exceptCollider.
 */
using UnityEngine;

public class Collider_Toggle : MonoBehaviour {

    public Collider exceptCollider;
    public bool isLocal;

    void Start() {
        if (isLocal) {
            Collider[] cols = GetComponents<Collider>();
            foreach (Collider col in cols) {
                if (col.tag != "Ignore Toggle") {
                    col.enabled = false;
                }
            }

            Collider[] childCols = GetComponentsInChildren<Collider>();
            foreach (Collider col in childCols) {
                if (col.tag != "Ignore Toggle") {
                    col.enabled = false;
                }
            }

            Rigidbody[] rbs = GetComponentsInChildren<Rigidbody>();
            foreach (Rigidbody rb in rbs) {
                if (rb.tag != "Ignore Toggle") {
                    rb.isKinematic = true;
                }
            }

            // Runs after the loops, so exceptCollider ends enabled as a trigger even if one of
            // them had just disabled it.
            if (exceptCollider != null) {
                exceptCollider.enabled = true;
                exceptCollider.isTrigger = true;
            }
        }
        if (!isLocal && exceptCollider != null) {
            exceptCollider.enabled = false;
        }

    }

}
