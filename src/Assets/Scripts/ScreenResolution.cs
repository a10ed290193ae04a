using UnityEngine;

public class ScreenResolution : MonoBehaviour {

	// Use this for initialization
	void Start () {
        //print resolutions in console
        Resolution[] resolutions = Screen.resolutions;
        // Screen.resolutions runs from lowest to highest, so the last entry is the largest. It is
        // applied fullscreen.
        foreach (Resolution res in resolutions) {
            print(res.width + "x" + res.height);
        }
        //set to highest res
        Screen.SetResolution(resolutions[resolutions.Length - 1].width,
                                    resolutions[resolutions.Length - 1].height,
                                    true);
	}
}
