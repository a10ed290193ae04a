using UnityEngine;

public class BrickSelection : MonoBehaviour
{
    GameObject selectionGO;

    public bool selected;


	// Use this for initialization
	void Start () 
    {
	
	}

    // What to do when this brick is clicked on
    void OnMouseDown()
    {
        // Also sees what to do when one if more than one brick is selected
        if (Input.GetKey(KeyCode.LeftShift))
        {
            // Shift-click selects every sibling under the same parent. Each child must have both
            // BrickSelection and a Renderer.
            selectionGO = transform.parent.gameObject;
            foreach (Transform child in selectionGO.transform)
            {
                child.gameObject.GetComponent<BrickSelection>().selected = true;
                child.GetComponent<Renderer>().material.SetColor("_Color", Color.red);
            }
        }

        else
        {
            selectionGO = this.gameObject;
            // Renderer.material gives this object its own material instance, so only this brick
            // turns red.
            this.GetComponent<Renderer>().material.SetColor("_Color", Color.red);
            selected = true;
        }
    }
}
