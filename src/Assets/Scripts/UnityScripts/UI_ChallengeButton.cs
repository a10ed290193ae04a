/*
 * Fills a shared challenge description panel with this button's sprite and text, and shows the
 * stored best time for a named challenge.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_ChallengeButton : MonoBehaviour {
	public Sprite _Image;
    [HideInInspector]
	public string _Description;
	public Image descriptImage;
	public Text descriptionText;
	/// <summary>
	/// Static, so every button shares one lookup of the object named BestTimeText, which must exist
	/// when LoadBestTime first runs.
	/// </summary>
	static Text bestTime;

	public void LoadDescription(){
		if (_Image != null && descriptImage != null) {
			descriptImage.sprite = _Image;
		}
		if (descriptionText != null) {
			descriptionText.text = _Description;
		}

	}

	public void LoadBestTime(string _CName){
		if(_CName == string.Empty){ return;}
		if (bestTime == null) {
			bestTime = GameObject.Find ("BestTimeText").GetComponent<Text> ();
		}
		float curval = ChallengeManager.singleton.GetSteamBestTime (_CName);
		// A time of 0 is treated as no recorded time.
		if (curval != 0) {
			bestTime.text = "Best Time  " + ChallengeManager.singleton.ReturnTime (curval);
		} else {
			bestTime.text = "Best Time --:--";
		}
	}
}
