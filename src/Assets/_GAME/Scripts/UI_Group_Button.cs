using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
// This is the script used when selecting a Unit or Unit Group from the bottom box

public class UI_Group_Button : MonoBehaviour {
	public List<GameObject> GOList = new List<GameObject>();
	public GameObject GOButton; 

    // icon to highlight
    public Image childImage;

    // gameobject we can use to find all of the scripts attached
    public ClickToSelect CTS_Script;

    // notification manager
    public NotificationsManager nM;

    // just some sprites to highlight on this icon
    public Sprite NPCSprite;
    public Sprite CataSprite;
    public Sprite BallistSprite;

    // this is for the lookat camera object

	public bool zoom;

	public GameObject mainCamera;
	public PVPCameraMotion cameraMotionScript;


	/// <summary>
	/// Setting this also caches the ClickToSelect and resets the icon to white; the sprite is
	/// picked by the object's exact name, and unlisted names keep the current sprite.
	/// </summary>
	public GameObject GO                {
		get {    
            return GOButton;
		}
		set {            
			GOButton = value;
			// The value must not be null, or GetComponent throws.
			CTS_Script = value.GetComponent<ClickToSelect>();
            

			// reset color to white if we are changing parents
			childImage.color = new Color(1, 1, 1, 1);

			// change the parent icon to the correct icon depending on name of GO
			switch (value.name) {
                case "NPC":
                    childImage.sprite = NPCSprite;
                    // Color converts to Vector4 and back, with w as the alpha channel.
                    Vector4 NPCColor = childImage.color;
                    NPCColor.w = 150;
                    childImage.color = NPCColor;
                    break;
                case "NPC_Red":
                    childImage.sprite = NPCSprite;
                    Vector4 NPCColor1 = childImage.color;
                    NPCColor1.w = 150;
                    childImage.color = NPCColor1;
                    break;
                case "NPC_Purple":
                    childImage.sprite = NPCSprite;
                    Vector4 NPCColor2 = childImage.color;
                    NPCColor2.w = 150;
                    childImage.color = NPCColor2;
                    break;
                case "NPC_Yellow":
                    childImage.sprite = NPCSprite;
                    Vector4 NPCColor3 = childImage.color;
                    NPCColor3.w = 150;
                    childImage.color = NPCColor3;
                    break;
                case "Catapult":
                    childImage.sprite = CataSprite;
                    Vector4 CataColor = childImage.color;
                    CataColor.w = 150;
                    childImage.color = CataColor;
                    break;
                case "Ballista":
                    childImage.sprite = BallistSprite;
                    Vector4 BaliColor = childImage.color;
                    BaliColor.w = 150;
                    childImage.color = BaliColor;
                    break;
			}
		}
	}

	// Use this for initialization
	void Start ()
	{
        // Requires scene objects named "Event Handler" and "PlayerCamera"; Find returns null
        // otherwise and the following GetComponent fails.
        nM = GameObject.Find("Event Handler").GetComponent<NotificationsManager>();

		mainCamera = GameObject.Find ("PlayerCamera");
		cameraMotionScript =  mainCamera.GetComponent<PVPCameraMotion> ();


	}

	public void GroupButtonClick()
	{
		// GO stays null until assigned; notifications get GOList while the camera moves to GO.
		if (GO != null) {
            // attempt to let notifications know who we are selecting
            nM.MenuSelect(GOList);

			if (cameraMotionScript != null) {
				cameraMotionScript.MovingToSelection (GO);
			}
		}

	}
}
