/*
 * Knocks a tree over once fallDown is set. It plays the sound, disables the standing collider,
 * enables the tree collider, makes its rigidbody dynamic and applies an impulse torque. It then
 * clears the flag so the fall happens once per setting.
 */
using UnityEngine;
using System.Collections;
 
public class ChopTreeDown : MonoBehaviour {
     
    public bool fallDown;
     
    Rigidbody rb;
     
    public Collider parentCol;
    
    public Collider treeCol;
    
    public float torque;
    
    public AudioSource treeAudio;
     
    // Use this for initialization
    void Start() {
        // The rigidbody sits on treeCol's object, not on this one.
        rb = treeCol.gameObject.GetComponent<Rigidbody>();
    }
     
    // Update is called once per frame
    void Update() {

        if (fallDown ) {
        StartCoroutine(FallDown());
        }
    }

    IEnumerator FallDown() {
        if (fallDown) {
            
            treeAudio.Play();

            parentCol.enabled = false;
            treeCol.enabled = true;
            rb.isKinematic = false;
            // Applies the same impulse about the x and z axes, so the tree tips diagonally.
            rb.AddTorque(torque, 0, torque, ForceMode.Impulse);
            fallDown = false;
            yield break;
        }
    }
     
}
