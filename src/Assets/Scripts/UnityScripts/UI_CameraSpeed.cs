/*
 * Binds the camera settings widgets to the RTS camera and to PlayerPrefs. Enabling loads the saved
 * values into the widgets and pushes them to the camera, Update pushes the widget values every
 * frame, and disabling saves them. Free rotation and its angle are only saved and loaded here, not
 * pushed to the camera.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_CameraSpeed : MonoBehaviour {
	static UI_CameraSpeed s_singleton;
	public static UI_CameraSpeed singleton {
		get {
			if (s_singleton == null) {
				s_singleton = FindObjectOfType<UI_CameraSpeed> ();
			}
			return s_singleton;
		}
	}
	public Toggle useMSW;
	bool MSW;
	public Slider minSpeed;
	int minSpeedVal;
	public Slider maxSpeed;
	int maxSpeedVal;
	public Slider acceleration;
	int accelerationVal;
    public Toggle freeCamRot;
    public Slider camRotAngle;

    public RTS_Camera_1 cameraScript;

    void Start () {
		MSW = useMSW.isOn;
		minSpeedVal = (int)minSpeed.value;
		maxSpeedVal = (int)maxSpeed.value;
		accelerationVal = (int)acceleration.value;
	}

	void OnEnable(){
		GetPlayerPrefs ();
		SetCameraSetting ();
	}

	void OnDisable(){
		SetPlayerPrefs ();
		SetCameraSetting();
	}

	void Update () {
        SetCameraSetting ();
	}

    public void InitializePrefs()
    {
        GetPlayerPrefs();
        SetCameraSetting();

    }

	/// <summary>
	/// Slider values are truncated to int, so 5.7 becomes 5. The cached fields are refreshed before
	/// the null check, so saving still has current values when no camera script is set.
	/// </summary>
	public void SetCameraSetting(){
		minSpeedVal = (int)minSpeed.value;
		maxSpeedVal = (int)maxSpeed.value;
		accelerationVal = (int)acceleration.value;
		MSW = useMSW.isOn;
        if(cameraScript == null)
        {
            return;
        }
		cameraScript.minPanSpeed = minSpeedVal;
		cameraScript.maxPanSpeed = maxSpeedVal;
		cameraScript.panTimeConstant = accelerationVal;
		cameraScript.useMSW = MSW;
	}

	void SetPlayerPrefs(){
		// Booleans are stored as 1 or 0 ints.
		PlayerPrefs.SetInt ("minSpeedVal", minSpeedVal);
		PlayerPrefs.SetInt ("maxSpeedVal", maxSpeedVal);
		PlayerPrefs.SetInt ("accelerationVal", accelerationVal);
		if (MSW == true) {
			PlayerPrefs.SetInt ("useMSW", 1);
		} else {
			PlayerPrefs.SetInt ("useMSW", 0);
		}
        if(freeCamRot.isOn){
            PlayerPrefs.SetInt("Free Rot Camera", 1);
        }
        else
        {
            PlayerPrefs.SetInt("Free Rot Camera", 0);
        }
        PlayerPrefs.SetFloat("Rot Angle", camRotAngle.value);
	}

	void GetPlayerPrefs(){
		// Defaults when nothing is saved: min 50, max 250, acceleration 5, useMSW off.
		minSpeed.value = PlayerPrefs.GetInt ("minSpeedVal", 50);
		maxSpeed.value = PlayerPrefs.GetInt ("maxSpeedVal", 250);
		acceleration.value = PlayerPrefs.GetInt ("accelerationVal", 5);
		int msw = PlayerPrefs.GetInt ("useMSW", 0);
		if (msw == 0) {
			MSW = false;
			useMSW.isOn = false;
		} else {
			MSW = true;
			useMSW.isOn = true;
		}
        // No default is given, so a missing key reads as 0, leaving free rotation off and the
        // angle at 0. Only exactly 1 turns it on, whereas any nonzero useMSW value does.
        int freeCam = PlayerPrefs.GetInt("Free Rot Camera");
        if(freeCam == 1)
        {
            freeCamRot.isOn = true;
        }
        else
        {
            freeCamRot.isOn = false;
        }
        camRotAngle.value = PlayerPrefs.GetFloat("Rot Angle");

    }

}
