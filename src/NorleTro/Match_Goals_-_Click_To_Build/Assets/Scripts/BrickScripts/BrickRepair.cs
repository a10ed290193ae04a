/*
 * Remembers a brick's original pose and marks it moved, mirroring the moved flag into its parent
 * WallLayerScript's array at index brickID.
 */
using UnityEngine;

public class BrickRepair : MonoBehaviour 
{
    public bool pickMeUp = false;
    public bool moved;
    public bool Moved
    {
        get
        {
            return moved;
        }
        set
        {
            moved = value;
            // Store the data in the Wall Script
            wallLayerScript.brickMoved[brickID] = value;
        }
    }
    public Vector3 originalPosition;
    public Quaternion originalRotation;
    public int brickID;
    public WallLayerScript wallLayerScript;

    // Use this for initialization
    void Start()
    {
        // Moved's setter uses this reference, so this lookup must run before Moved is set.
        wallLayerScript = transform.parent.GetComponent<WallLayerScript>();
    }

    public void SetPosition()
    {
        this.originalPosition = this.transform.position;
        this.originalRotation = this.transform.rotation;
    }

    public void BrickMoved()
    {
        wallLayerScript.brickMoved[brickID] = true;
        Moved = true;
        pickMeUp = true;
    }
}
