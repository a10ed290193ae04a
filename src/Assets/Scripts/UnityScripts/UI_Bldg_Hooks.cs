/*
 * Drives the floating panel for a selected building. Each frame it shows the panel when the
 * selected object exists and is not tagged NPC, Weapon or Brick, and moves it beside the cursor
 * while the left button is held over the world. Building scripts fill the text fields through the
 * Update methods and subscribe to the button delegates, which the Button actions invoke when the
 * UI buttons are pressed. Destruction takes two steps: ToggleDestruct swaps in the confirm button,
 * then Destruct fires selfDestruct. Hover state from UI_HoverEvent stops repositioning while the
 * pointer is over hovered UI.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems; // must include this!

public class UI_Bldg_Hooks : MonoBehaviour {
	static UI_Bldg_Hooks s_singleton;
	/// <summary>
	/// Lazily finds the scene instance on first access and caches it; while none exists it returns
	/// null and searches again on the next access.
	/// </summary>
	public static UI_Bldg_Hooks singleton {
		get {
			if (s_singleton == null) {
				s_singleton = FindObjectOfType<UI_Bldg_Hooks> ();
			}
			return s_singleton;
		}
	}
    private NotificationsManager nm;
	public GameObject selectedBuildingMenu;
	public delegate void Bldg_Hooks();
	public Bldg_Hooks button1Event;
	public Bldg_Hooks button2Event;
	public Bldg_Hooks button3Event;
	public Bldg_Hooks button4Event;
	public Bldg_Hooks selfDestruct;
	/// <summary>
	/// Hooks that return bool; the button actions call them without using the result.
	/// </summary>
	public delegate bool Worker_Hook();
	public Worker_Hook addWorker;
	public Worker_Hook addRecruit1;
	public Worker_Hook addRecruit2;
	public Worker_Hook addRecruit3;
	public Worker_Hook addRecruit4;
	public Image buildingImage;
	public GameObject button1;
	public Image but1Icon;
	public Text but1ToolTip;
	public GameObject button2;
	public Image but2Icon;
	public Text but2ToolTip;
	public GameObject button3;
	public Image but3Icon;
	public Text but3ToolTip;
	public GameObject button4;
	public Image but4Icon;
	public Text but4ToolTip;
	public GameObject destructButton;
	public GameObject reallyButton;
	public Text bldgName;
	public Text workers;
	public Text bldgInfo;
	public Text bldgInventory;
	public Text bldgDamage;
	private RectTransform _rectTransform;
	public LayerMask UILayer;
	bool hover = false;

    /// <summary>
    /// Panel size captured once in Start, used in MoveToMouse as the distance from a screen edge
    /// that counts as too close.
    /// </summary>
    private Vector2 placementSize;

	void Start(){
		_rectTransform = selectedBuildingMenu.GetComponent<RectTransform> ();
        nm = NotificationsManager.singleton;
        placementSize.x = _rectTransform.rect.width;
		placementSize.y = _rectTransform.rect.height;
	}

	void OnEnable(){
		// Subscribed while enabled and removed on disable, so a disabled panel does not receive
		// hover changes from the static event.
		UI_HoverEvent.Hovering += CheckForHover;
	}

	void OnDisable(){
		UI_HoverEvent.Hovering -= CheckForHover;
	}


	void Update () {
        if(nm.GOSelected != null && nm.GOSelected.tag != "NPC" && nm.GOSelected.tag != "Weapon" && nm.GOSelected.tag != "Brick")
        {
			selectedBuildingMenu.SetActive(true);
			MoveToMouse(nm.GOSelected);
		}
		else {
			selectedBuildingMenu.SetActive (false);
		}
	}

	public void UpdateName(string title){
		bldgName.text = title;
	}

	public void UpdateDamage(float damage){
		// Clears the info text, so UpdateDamage must run first; UpdateWorkers and UpdateInventory
		// append after it. Example: damage 42.7 shows "Damage : 42% ".
		bldgInfo.text = string.Empty;
		bldgInfo.text += "Damage : " + Mathf.FloorToInt (damage).ToString () + "% \n";
	}

	public void UpdateWorkers(int curNum, int maxNum){
		bldgInfo.text += "\nWorkers: " + curNum + " / " + maxNum + "\n";
	}

	public void UpdateInfo(string info){
	}

	public void UpdateInventory(string info){
		bldgInfo.text += info;
	}

	/// <summary>
	/// Invokes button1Event, then addWorker, then addRecruit1, each only if it has subscribers.
	/// </summary>
	public void Button1Action(){
		if (button1Event != null) {
			button1Event ();
		}
		if (addWorker != null) {
			addWorker ();
		}
		if (addRecruit1 != null) {
			addRecruit1 ();
		}
	}

	public void Button2Action(){
		if (button2Event != null) {
			button2Event ();
		}
		if (addRecruit2 != null) {
			addRecruit2 ();
		}
	}

	public void Button3Action(){
		if (button3Event != null) {
			button3Event ();
		}
		if (addRecruit3 != null) {
			addRecruit3 ();
		}
	}

	public void Button4Action(){
		if (button4Event != null) {
			button4Event ();
		}
		if (addRecruit4 != null) {
			addRecruit4 ();
		}
	}

	public void Destruct(){
		// The confirm button is hidden only when a handler was present.
		if (selfDestruct != null) {
			selfDestruct ();
			reallyButton.SetActive (false);
		}
	}

	public void ShowRecruit3(bool show){
		button3.SetActive (show);
	}

	public void ShowRecruit4(bool show){
		button4.SetActive (show);
	}

	public void ToggleDestruct(){
		if (destructButton != null && reallyButton != null) {
			destructButton.SetActive (false);
			reallyButton.SetActive (true);
		}
	}

	public void ResetDestruct(){
		if (destructButton != null && reallyButton != null) {
			destructButton.SetActive (true);
			reallyButton.SetActive (false);
		}
	}

	public void MoveToMouse(GameObject selectedGO){
		// Repositions only while the left button is held and the pointer is not over a UI object,
		// so the panel follows the click that selected something.
		if (EventSystem.current.IsPointerOverGameObject () || !Input.GetMouseButton(0)) {
			return;
		}
		if (hover) {
			return;
		}
		Vector2 mousePos =  Input.mousePosition;
		Vector2 dirToSpawn = new Vector2 ();
		if (mousePos.x < Screen.width/2) {
			dirToSpawn.x = 1;
		} else {
			dirToSpawn.x = -1;
		}
		if (mousePos.y > Screen.height/2) {
			dirToSpawn.y = -1;
		} else {
			dirToSpawn.y = 1;
		}
		float padding = 30;
		// Screen.width/2 is integer division here. Horizontally the panel goes right (1) when the
		// cursor is in the left half near the left edge, or in the right half with room to the
		// right; otherwise it goes left (-1). Example with width 1920, panel 300 wide, padding 30:
		// x 200 goes right to 380, x 800 goes left to 620, x 1500 goes right to 1680, x 1700 goes
		// left to 1520. The vertical tests below apply the same rule with height.
		if (mousePos.x < Screen.width/2 && mousePos.x < placementSize.x + padding) {
				dirToSpawn.x = 1; 
				} else if (mousePos.x > Screen.width / 2 && Screen.width - mousePos.x > placementSize.x + padding) {
				dirToSpawn.x = 1;
				} else {
				dirToSpawn.x = -1;
				}
		if (mousePos.y < Screen.height/2 && mousePos.y < placementSize.y + padding) {
				dirToSpawn.y = 1; 
				} else if (mousePos.y > Screen.height / 2 && Screen.height - mousePos.y > placementSize.y + padding) {
				dirToSpawn.y = 1;
				} else {
				dirToSpawn.y = -1;
				}
		// Offsets the panel center by padding plus half its current size, so its near edge sits
		// padding pixels from the cursor.
		mousePos.x += dirToSpawn.x * (padding + (_rectTransform.rect.width / 2));
		mousePos.y += dirToSpawn.y * (padding + (_rectTransform.rect.height / 2));
		_rectTransform.position = new Vector3 (mousePos.x, mousePos.y, 0);

	}


	void CheckForHover(bool isHover){
		hover = isHover;
	}

}
