/*
 * Watches the object's ClickToSelect state. While the object is selected, it attaches this
 * object's handlers to the shared selection menu's delegates, and it removes them when the object
 * is deselected. An NPC hooks its JobAssign methods. Any other object is treated as a weapon and
 * hooks its CatapultScript and Weapon_Move methods.
 */
using UnityEngine;
using UnityEngine.UI;
using ExitGames.Client.Photon;
using UI = UnityEngine.UI;


public class Selection_Button_Assign : MonoBehaviour {

    private UI_Selected_Menu selectedMenu;
    private ClickToSelect clickToSelect;

    private JobAssign jobAssign;
    private CatapultScript cataScript;
    private Weapon_Move weaponMove;

    /// <summary>
    /// Is set once in Start from the "NPC" tag. It decides which components are looked up and which
    /// delegates are used.
    /// </summary>
    private bool isNpc;
    /// <summary>
    /// Mirrors the last selection state that was seen. It starts false, so an object already
    /// selected when it spawns gets its hooks on the first Update.
    /// </summary>
    private bool isSelected = false;

    // Use this for initialization
    void Start () {

        selectedMenu = UI_Selected_Menu.singleton;
        clickToSelect = gameObject.GetComponent<ClickToSelect>();

        if (gameObject.tag == "NPC")
        {
            isNpc = true;
            jobAssign = gameObject.GetComponent<JobAssign>();
         }
        else
        {
            cataScript = gameObject.GetComponent<CatapultScript>();
            weaponMove = gameObject.GetComponent<Weapon_Move>();
        }

    }
	
	// Update is called once per frame
	void Update () {

        //Check if selection has changed
        if (isSelected != clickToSelect.selected)
        {
            
            // Reacting only when the state changes means each add is matched by exactly one
            // remove. Adding twice would make one menu click call the handler twice.
            if (clickToSelect.selected == false)
            {
                ClearHooks();
            }
            else
            {
                AssignHooks();
            }

            // This is updated after the hooks change, so the next frame sees no difference until
            // the selection flips again.
            isSelected = clickToSelect.selected;
        }

    }

    /// <summary>
    /// Quit-job and retreat both call the same worker method.
    /// </summary>
    void AssignHooks()
    {

        if (isNpc)
        {
            selectedMenu.quitJobHook += jobAssign.RemoveUnemployedWorker;
            selectedMenu.retreatHook += jobAssign.RemoveUnemployedWorker;
        }
        else
        {
            selectedMenu.contFireHook += cataScript.ToggleContinFire;
            selectedMenu.moveHook += weaponMove.BeginMove;
            selectedMenu.stopHook += cataScript.ClearTargets;
        }
    }


    /// <summary>
    /// Must remove exactly the methods AssignHooks added. Otherwise the menu would keep calling
    /// handlers on objects that are no longer selected.
    /// </summary>
    void ClearHooks()
    {
        if (isNpc)
        {
            selectedMenu.quitJobHook -= jobAssign.RemoveUnemployedWorker;
            selectedMenu.retreatHook -= jobAssign.RemoveUnemployedWorker;
        }
        else
        {
            selectedMenu.contFireHook -= cataScript.ToggleContinFire;
            selectedMenu.moveHook -= weaponMove.BeginMove;
            selectedMenu.stopHook -= cataScript.ClearTargets;
        }
    }
}
