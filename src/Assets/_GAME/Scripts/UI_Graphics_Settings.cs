/*
 * Fills the monitor dropdown from the connected displays and restores the saved graphics and
 * monitor choices from PlayerPrefs. Each choice is saved again whenever it is applied. Graphics
 * choices 0–2 set the matching quality level, and the monitor choice is only stored here.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UI_Graphics_Settings : MonoBehaviour
{
	public Dropdown graphicsDropDown;
	public Dropdown displayDropDown;

	void Start ()
	{
		Debug.Log ("Displays " + Display.displays.Length);
		SetDisplayDropDowns ();

		// Setting the value and then calling GraphicsSetting reapplies the saved level, which
		// defaults to 1 when nothing is stored.
		graphicsDropDown.value = PlayerPrefs.GetInt ("GraphicsLevel", 1);
		GraphicsSetting ();

		displayDropDown.value = PlayerPrefs.GetInt ("UnitySelectMonitor", 0);
		DisplaySettings ();
	}

	public void GraphicsSetting ()
	{
		int graphicsChoice = graphicsDropDown.value;

		switch (graphicsChoice) {
		case 0:
			QualitySettings.SetQualityLevel (0);
			break;
		case 1:
			QualitySettings.SetQualityLevel (1);
			break; 
		case 2:
			QualitySettings.SetQualityLevel (2);
			break;
		default:
			break;
		}

		PlayerPrefs.SetInt ("GraphicsLevel", graphicsChoice);
		PlayerPrefs.Save ();
	}

	void SetDisplayDropDowns ()
	{

		List<string> displayOptions = new List<string> ();

		for (int i = 0; i < Display.displays.Length; i++) {
			displayOptions.Add ("Monitor " + (i + 1));
		}
		displayDropDown.AddOptions (displayOptions);

	}

	public void DisplaySettings ()
	{
		// we set up the display drop down, and grab the list of displays. We limit the user to that amount
		int selectedDisplay = displayDropDown.value;

		// This only clamps values above the display count; with 2 displays, a value of 3 is stored
		// as 2.
		if (selectedDisplay > Display.displays.Length) {

			selectedDisplay = Display.displays.Length;
		}
			
		PlayerPrefs.SetInt ("UnitySelectMonitor", selectedDisplay);
		PlayerPrefs.Save ();

	}
}
