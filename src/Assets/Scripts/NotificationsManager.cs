/*
 * Turns mouse and keyboard input into selection, job and group actions each frame. Left clicks and
 * drags build a selection list, right clicks on work targets raise job assignments, and number
 * keys store and recall selection groups. Results go out through static events, chiefly ClickedOn,
 * so selectedGOList, GOSelected, the static selection rect and boxSelect are state shared with
 * ClickToSelect. Setup flags gate the wall-build events, and EndGameSetup hides flag areas before
 * raising exitGameSetup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class NotificationsManager : MonoBehaviour {
    static NotificationsManager s_singleton;
    /// <summary>
    /// Finds the instance with FindObjectOfType on first use and caches it; with none in the scene
    /// it returns null and searches again next time.
    /// </summary>
    public static NotificationsManager singleton {
        get {
            // If we don't have a reference then find the singleton
            if (s_singleton == null) {
                s_singleton = FindObjectOfType<NotificationsManager>();
            }
            return s_singleton;
        }
    }

    public AssetPlacement apScript;
    //Build related
    public delegate void ToggleBuildMode(bool buildMode);
    public static event ToggleBuildMode toggleBuildMode;
    private Ray ray;
    private RaycastHit hit;

    //blding Job
    public delegate void AssignJob(GameObject jobGO, bool assignedByBldg);
    public static event AssignJob assignJob;

    //GameRelated
    public delegate void ExitGameSetup();
    public static event ExitGameSetup exitGameSetup;
    public delegate void StartGameSetup();
    public static event StartGameSetup startGameSetup;

    //Selections
    public delegate void SelectUnit(List<GameObject> clickedGO);
    /// <summary>
    /// Raised with the full selection, a one-item list, or null; subscribers treat membership as
    /// selected and null as clear all.
    /// </summary>
    public static event SelectUnit ClickedOn;

    //select Rect
    public static Rect selection = new Rect(0,0,0,0);
    public RectTransform selectionBox;
    private Vector3 startClick = -Vector3.one;
    float selectWidth;
    float selectHeight;
    /// <summary>
    /// Turns true once a left drag passes 50 pixels and stays true until release; while true,
    /// BoxSelect keeps running even over UI.
    /// </summary>
    [HideInInspector]
    public bool boxSelect = false;
    public bool hover;

    //Assets
    [HideInInspector]
    public bool droppingBomb;
    public bool wallBuildMode;

    public bool gameSetup;
    public bool gameStart;

    public GameObject GOSelected;
    public List<GameObject> selectedGOList = new List<GameObject>();
    /// <summary>
    /// One flag per digit key, indexed by the digit (0 for the 0 key); true means that key has been
    /// up since the last group press.
    /// </summary>
    private List<bool> clickList = new List<bool>();

    public GameObject button1;
    public GameObject button2;
    public GameObject button3;
    public GameObject button4;
    public GameObject button5;
    public GameObject button6;
    public GameObject button7;
    public GameObject button8;
    public GameObject button9;
    public GameObject button0;
    private bool click1;
    private bool click2;
    private bool click3;
    private bool click4;
    private bool click5;
    private bool click6;
    private bool click7;
    private bool click8;
    private bool click9;
    private bool click0;

    //Chat window
    public InputField ChatInput;
    public LayerMask layersToMiss;


    //UI Stuff
    BuildingStats bldgScript;
    public GameObject BldgInfo;
    UI_Bldg_Hooks bldgInfoScript;

    void Awake() {
        for (int i = 0; i < 10; i++) {
            clickList.Add(false);
        }
        bldgInfoScript = BldgInfo.GetComponent<UI_Bldg_Hooks>();
    }

    void Update() {
        // While a bomb is being dropped, mouse selection and job assignment are skipped, but group
        // hotkeys still work.
        if (!droppingBomb) {
            BoxSelectClear();
            ToggleBldgMenu();
            ClickToAssignJob();
            BoxSelect();
        }
        AddToGroup();
        SelectGroup();
    }

    //GameRelated
    public void StartGame() {
        gameSetup = true;
        gameStart = true;
    }

    public void EndGameSetup() {
        foreach (GameObject flag in GameObject.FindGameObjectsWithTag("Flag")) {
            foreach (Transform child in flag.transform) {
                if (child.name == "Flag_Area") {
                    child.gameObject.SetActive(false);
                }
            }
        }
        gameSetup = false;
        exitGameSetup();
    }

    void ClickToAssignJob() {
        // While the right button is held, waiting lets one raycast through and blocks the rest
        // until Waiting clears it 0.2 seconds later, so holding the button assigns at most about
        // five times a second.
        if (Input.GetMouseButton(1) && !waiting) {
            waiting = true;
            StartCoroutine("Waiting");
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit, Mathf.Infinity, layersToMiss)) {
                GameObject hitGO = hit.transform.gameObject;
                // Only these building names and the Wall and Tree tags count as job targets; any
                // other hit does nothing, while a miss hides the building info panel.
                if (hitGO.name == "Quarry" || hitGO.name == "BombDepot" || hitGO.tag == "Wall" || hitGO.name == "AmmoDepot" || hitGO.name == "Catapult" ||
                            hitGO.name == "Mine" || hitGO.tag == "Tree" || hitGO.name == "Ballista" || hitGO.name == "Fletcher" || hitGO.name == "WorkShop" ||
                            hitGO.name == "Factory" || hitGO.name == "Barracks" || hitGO.name == "Construction Yard") {
                    if (hit.transform.gameObject != null) {
                        if (assignJob != null) {
                            assignJob(hitGO, false);
                        }
                    }
                }
            }
            else {
                BldgInfo.SetActive(false);
            }
        }
    }
    
    public void ToggleWallBuild() {
        // Flips the mode only after both StartGame flags are set and reports the new value to
        // toggleBuildMode listeners; the Turn On and Turn Off variants need only gameSetup.
        if (gameSetup && gameStart) {
            wallBuildMode = !wallBuildMode;
            toggleBuildMode(wallBuildMode);
        }
    }
    public void TurnOffWallBuildMode() {
        if (gameSetup) {
            toggleBuildMode(false);
            wallBuildMode = false;
        }
    }
    public void TurnOnWallBuildMode() {
        if (gameSetup) {
            toggleBuildMode(true);
            wallBuildMode = true;
        }
    }

    void ToggleBldgMenu() {
    }

    void ClickToSelectUnit() {
        ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, layersToMiss)) {
            if (hit.transform.gameObject.GetComponent<ClickToSelect>()) {
                    // Objects from other owners are ignored unless tagged Brick; ownership comes
                    // from PhotonView.isMine, so a selectable without the Brick tag needs a
                    // PhotonView here.
                    if (hit.transform.tag != "Brick" && !hit.transform.GetComponent<PhotonView>().isMine) {
                        return;
                    }

                    // Shift toggles the clicked object in or out of the current selection; a plain
                    // click replaces the selection with just that object.
                    if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) {
                        AddGOToSelected(hit.transform.gameObject);
                    }
                    else {
                        selectedGOList.Clear();
                        selectedGOList.Add(hit.transform.gameObject);
                        ClickedOn(selectedGOList);
                        GOSelected = hit.transform.gameObject;
                    }


            }
            else {
                if (GOSelected != null) {
                    // A click on something non-selectable while the selected object's
                    // BombDeliver_Apex has dropBomb set leaves the selection unchanged.
                    if (GOSelected.GetComponent<BombDeliver_Apex>() && GOSelected.GetComponent<BombDeliver_Apex>().dropBomb) {
                        return;
                    }
                }

                // Otherwise a plain click on anything non-selectable clears the selection by
                // raising ClickedOn with null, and with Shift held the selection stays. A raycast
                // that hits nothing changes nothing.
                if (!Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.RightShift)) {
                    if (ClickedOn != null) {
                        ClickedOn(null);
                        selectedGOList.Clear();
                        GOSelected = null;
                    }
                }

            }
        }
    }

    //for shift click
    public void AddGOToSelected(GameObject GO) {
        // Toggles membership; in both cases the whole list is rebroadcast and GOSelected becomes
        // this object, even when it was just removed.
        if (!selectedGOList.Contains(GO)) {
            selectedGOList.Add(GO);
            ClickedOn(selectedGOList);
            GOSelected = GO;
        }
        else {
            selectedGOList.Remove(GO);
            ClickedOn(selectedGOList);
            GOSelected = GO;
        }
    }

    public void MenuSelect(GameObject GO) {
        // A null object falls back to rebroadcasting the current selectedGOList instead of
        // clearing it.
        ClickedOn(GO != null ? new List<GameObject> { GO } : selectedGOList);
        GOSelected = GO;
    }

    public void MenuSelect(List<GameObject> GoList) {
        ClickedOn(GoList);
        GOSelected = GoList[0];
    }

    void AddToGroup() {
        // The else-if chain stores at most one group per frame, checking 1 through 9 and then 0;
        // the first held key in that order wins.
        if (((Input.GetKey(KeyCode.LeftShift) || Input.GetKeyDown(KeyCode.RightControl)))) {
            if (Input.GetKey(KeyCode.Alpha1)) {
                AddGroupToButton(button1);
            }
            else if (Input.GetKey(KeyCode.Alpha2)) {
                AddGroupToButton(button2);
            }
            else if (Input.GetKey(KeyCode.Alpha3)) {
                AddGroupToButton(button3);
            }
            else if (Input.GetKey(KeyCode.Alpha4)) {
                AddGroupToButton(button4);
            }
            else if (Input.GetKey(KeyCode.Alpha5)) {
                AddGroupToButton(button5);
            }
            else if (Input.GetKey(KeyCode.Alpha6)) {
                AddGroupToButton(button6);
            }
            else if (Input.GetKey(KeyCode.Alpha7)) {
                AddGroupToButton(button7);
            }
            else if (Input.GetKey(KeyCode.Alpha8)) {
                AddGroupToButton(button8);
            }
            else if (Input.GetKey(KeyCode.Alpha9)) {
                AddGroupToButton(button9);
            }
            else if (Input.GetKey(KeyCode.Alpha0)) {
                AddGroupToButton(button0);
            }
        }
    }

    void AddGroupToButton(GameObject but) {
        if (selectedGOList.Count > 0) {
            // Stores the first selected object and a copy of the list, so later selection changes
            // don't alter the saved group; an empty selection leaves the button's group as it was.
            but.GetComponent<UI_Group_Button>().GO = selectedGOList[0];
            but.GetComponent<UI_Group_Button>().GOList = new List<GameObject>(selectedGOList);
        }
    }

    void SelectGroup() {
        // Group keys are skipped only in the frame RightControl is released while LeftShift is
        // held, so Shift+digit both saves and then reselects that group.
        if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyUp(KeyCode.RightControl)) {

        }
        else {
            // Keys 1 to 3 recall the whole stored list through GetSelectedGroup, while 4 to 0
            // below recall only the single stored GO.
            if (Input.GetKey(KeyCode.Alpha1)) {
                GetSelectedGroup(button1, 1);
            }
            else {
                clickList[1] = true;
            }
            if (Input.GetKey(KeyCode.Alpha2)) {
                GetSelectedGroup(button2, 2);
            }
            else {
                clickList[2] = true;
            }
            if (Input.GetKey(KeyCode.Alpha3)) {
                GetSelectedGroup(button3, 3);
            }
            else {
                clickList[3] = true;
            }
            if (Input.GetKey(KeyCode.Alpha4)) {
                // Holding the key reselects every frame because ClearClickList disarms the flag.
                // Pressing 4 selects the group, releasing sets clickList[4], and pressing 4 again
                // with that GO still selected calls GroupButtonClick.
                if (button4.GetComponent<UI_Group_Button>().GO == GOSelected && clickList[4]) {
                    button4.GetComponent<UI_Group_Button>().GroupButtonClick();
                }
                else {
                    GOSelected = button4.GetComponent<UI_Group_Button>().GO;
                    // MenuSelect with a null GO rebroadcasts the current selection, so an empty
                    // slot keeps the selection but sets GOSelected to null.
                    MenuSelect(button4.GetComponent<UI_Group_Button>().GO);
                }
                ClearClickList();
            }
            else {
                clickList[4] = true;
            }
            if (Input.GetKey(KeyCode.Alpha5)) {
                if (button5.GetComponent<UI_Group_Button>().GO == GOSelected && clickList[5]) {
                    button5.GetComponent<UI_Group_Button>().GroupButtonClick();
                }
                else {
                    GOSelected = button5.GetComponent<UI_Group_Button>().GO;
                    MenuSelect(button5.GetComponent<UI_Group_Button>().GO);
                }
                ClearClickList();
            }
            else {
                clickList[5] = true;
            }
            if (Input.GetKey(KeyCode.Alpha6)) {
                if (button6.GetComponent<UI_Group_Button>().GO == GOSelected && clickList[6]) {
                    button6.GetComponent<UI_Group_Button>().GroupButtonClick();
                }
                else {
                    GOSelected = button6.GetComponent<UI_Group_Button>().GO;
                    MenuSelect(button6.GetComponent<UI_Group_Button>().GO);
                }
                ClearClickList();
            }
            else {
                clickList[6] = true;
            }
            if (Input.GetKey(KeyCode.Alpha7)) {
                if (button7.GetComponent<UI_Group_Button>().GO == GOSelected && clickList[7]) {
                    button7.GetComponent<UI_Group_Button>().GroupButtonClick();
                }
                else {
                    GOSelected = button7.GetComponent<UI_Group_Button>().GO;
                    MenuSelect(button7.GetComponent<UI_Group_Button>().GO);
                }
                ClearClickList();
            }
            else {
                clickList[7] = true;
            }
            if (Input.GetKey(KeyCode.Alpha8)) {
                if (button8.GetComponent<UI_Group_Button>().GO == GOSelected && clickList[8]) {
                    button8.GetComponent<UI_Group_Button>().GroupButtonClick();
                }
                else {
                    GOSelected = button8.GetComponent<UI_Group_Button>().GO;
                    MenuSelect(button8.GetComponent<UI_Group_Button>().GO);
                }
                ClearClickList();
            }
            else {
                clickList[8] = true;
            }
            if (Input.GetKey(KeyCode.Alpha9)) {
                if (button9.GetComponent<UI_Group_Button>().GO == GOSelected && clickList[9]) {
                    button9.GetComponent<UI_Group_Button>().GroupButtonClick();
                }
                else {
                    GOSelected = button9.GetComponent<UI_Group_Button>().GO;
                    MenuSelect(button9.GetComponent<UI_Group_Button>().GO);
                }
                ClearClickList();
            }
            else {
                clickList[9] = true;
            }
            if (Input.GetKey(KeyCode.Alpha0)) {
                if (button0.GetComponent<UI_Group_Button>().GO == GOSelected && clickList[0]) {
                    button0.GetComponent<UI_Group_Button>().GroupButtonClick();
                }
                else {
                    GOSelected = button0.GetComponent<UI_Group_Button>().GO;
                    MenuSelect(button0.GetComponent<UI_Group_Button>().GO);
                }
                ClearClickList();
            }
            else {
                clickList[0] = true;
            }
        }
    }

    void ClearClickList() {
        for (int i = 0; i < clickList.Count; i++) {
            clickList[i] = false;
        }
    }

    void GetSelectedGroup(GameObject button, int buttonNumber) {
        UI_Group_Button ugb = button.GetComponent<UI_Group_Button>();
        // A repeat press (GO already primary and key re-armed) goes to GroupButtonClick. Otherwise
        // a non-empty stored list is selected and an empty one is ignored; the flags are cleared
        // either way.
        if (ugb.GO == GOSelected && clickList[buttonNumber]) {
            ugb.GroupButtonClick();
        }
        else if (ugb.GOList.Count > 0) {
            GOSelected = ugb.GOList[0];
            MenuSelect(ugb.GOList);
        }
        ClearClickList();
    }

    void BoxSelect() {
        // Clicks on UI are ignored unless a drag is already underway, so a drag that passes over
        // UI keeps going.
        if (EventSystem.current.IsPointerOverGameObject() && !boxSelect) {
            return;
        }
        if (Input.GetMouseButtonDown(0)) {
            selectionBox.gameObject.SetActive(true);
            startClick = Input.mousePosition;
            ClickToSelectUnit();
        }
        if (Input.GetMouseButton(0)) {
            // Movement under 50 pixels from the start point is still treated as a click; the
            // single-click selection already ran on press.
            if ((startClick - Input.mousePosition).magnitude < 50) {

            }
            else {
                boxSelect = true;
                // Built from the start corner to the mouse with y flipped, then negative sizes are
                // flipped. On a 1000-pixel screen, start (300, 400) and mouse (100, 500) give x
                // 300, y 600, size -200 by -100, normalized to x 100, y 500, size 200 by 100.
                selection = new Rect(startClick.x, InvertMouseY(startClick.y), Input.mousePosition.x - startClick.x, InvertMouseY(Input.mousePosition.y) - InvertMouseY(startClick.y));
                if (selection.width < 0) {
                    selection.x = Input.mousePosition.x;
                    selection.width = -selection.width;
                }
                if (selection.height < 0) {
                    selection.y = InvertMouseY(Input.mousePosition.y);
                    selection.height = -selection.height;
                }

                selectWidth = Input.mousePosition.x - startClick.x;
                selectHeight = startClick.y - Input.mousePosition.y;
                // selectWidth and selectHeight keep their signs, so the box sits at the midpoint
                // of start and mouse in bottom-left coordinates; start (100, 500) and mouse (300,
                // 400) give (200, 450).
                selectionBox.position = new Vector2(startClick.x + selectWidth / 2, startClick.y - selectHeight / 2);
                selectionBox.sizeDelta = new Vector3(selection.width, selection.height);

                // While dragging with a non-empty selection, the list is rebroadcast every frame
                // so ClickToSelect visuals follow units entering and leaving the box.
                if (selectedGOList.Count > 0) {
                    ClickedOn(selectedGOList);
                    GOSelected = selectedGOList[0];
                }
            }
        }
    }

    void BoxSelectClear() {
        // Acts only on the frame the left button is released: it hides and zeroes the box and ends
        // box mode.
        if (Input.GetMouseButtonUp(0)) {
            selectionBox.gameObject.SetActive(false);
            startClick = -Vector3.one;
            selectionBox.sizeDelta = new Vector2(0, 0);
            selectionBox.position = new Vector2(0, 0);
            boxSelect = false;
        }
    }

    /// <summary>
    /// Converts y between bottom-left and top-left screen origins, and applying it twice returns
    /// the input; on a 1080-pixel screen, 80 becomes 1000.
    /// </summary>
    public static float InvertMouseY(float y) {
        return Screen.height - y;
    }


    bool waiting;
    IEnumerator Waiting() {
        yield return new WaitForSeconds(0.2f);
        waiting = false;
        yield return null;
    }
}
