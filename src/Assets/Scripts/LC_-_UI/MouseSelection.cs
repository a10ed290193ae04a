using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The selection is static, so every instance of this script shares the same highlighted object.
/// </summary>
public class MouseSelection : MonoBehaviour {

       
	RaycastHit hit;
    Ray ray;

    public LauncherControl launcherControl;

    public static GameObject currentlySelected;
    public static List<GameObject> selectedList;

    private static Vector3 mouseDownPoint;

    void Awake(){
        mouseDownPoint = Vector3.zero;
    }

    void Update(){

        // a ray is starting from the mouse position. Cast it straight forward, unless physics hits it
        ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        // A click that hits no collider is ignored completely, so the current selection and active
        // launcher stay as they are.
        if (Physics.Raycast(ray, out hit, Mathf.Infinity)){

            if(Input.GetMouseButtonDown(0)){
                // This is only updated when the press hits a collider. Otherwise the next release
                // is compared against an older press point.
                mouseDownPoint = hit.point;
            }

            // when the mouse button comes up... and there is no drag
            if (Input.GetMouseButtonUp(0) && DidUserClickLeftMouseButton(hit.point)){
                //if the raycast hits the terrain, do something, if it is a selectable object, do something else

                // if you hit the terrain
                if (hit.collider.name == "Terrain"){
                    DeselectGameObjectsSelected();
                    Debug.Log("Hit Terrain");

                    CleanUpSelection();
                }

                // if you hit a catapult
                else if (hit.collider.tag == "Catapult"){
                    Debug.Log("Select Catap");
                    SetActiveSelection(hit.collider.gameObject);

                    // change the active launcher
                    launcherControl.activeLauncher = hit.collider.gameObject;
                }

                else if (hit.collider.tag == "NPC"){
                    Debug.Log("Hit NPC");

                    CleanUpSelection();

                }

                else if (hit.collider.tag == "Brick"){
                    Debug.Log("Hit Brick");

                    CleanUpSelection();
                }
                else{
                    DeselectGameObjectsSelected();
                    Debug.Log("Not Selectable");

                    CleanUpSelection();
                }

            }
         }
    }

    void CleanUpSelection()
    {
        // we deleselect stuff, so no launcher should be active
        launcherControl.activeLauncher = null;

    }

    void SetActiveBrickSelection(){
        
    }

    // set a new currentlySelected stuff
	void SetActiveSelection(GameObject target)
    {
		// get a reference to yourself, set this one as currently selected, check if the currently selected is not the same, then we deselect it if there are not any other selectables left to deslect
		if (target.transform.FindChild("Selected") && currentlySelected != target)
        {
			target.transform.FindChild("Selected").gameObject.SetActive(true);

			if (currentlySelected != null)
            {
				// This assumes the previous selection also has a "Selected" child.
				currentlySelected.transform.FindChild("Selected").gameObject.SetActive(false);
            }

			currentlySelected = target;
		}
	}



    /// <summary>
    /// Press and release count as a click if each axis differs by less than 1.5 units. This is a
    /// box, not a sphere: (0,0,0) to (1.4,0,1.4) counts, although the distance is about 1.98, but
    /// (0,0,0) to (1.5,0,0) does not.
    /// </summary>
    public bool DidUserClickLeftMouseButton(Vector3 hitPoint){
        float gracePoint = 1.5f;
        if (mouseDownPoint.x < hitPoint.x + gracePoint && mouseDownPoint.x > hitPoint.x - gracePoint &&
           mouseDownPoint.y < hitPoint.y + gracePoint && mouseDownPoint.y > hitPoint.y - gracePoint &&
           mouseDownPoint.z < hitPoint.z + gracePoint && mouseDownPoint.z > hitPoint.z - gracePoint){
            return true;
        }
        return false;
    }

    public static void DeselectGameObjectsSelected(){
        if (currentlySelected != null){
            currentlySelected.transform.FindChild("Selected").gameObject.active = false;
            currentlySelected = null;
        }
    }


}
