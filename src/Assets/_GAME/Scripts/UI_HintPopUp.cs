using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UI_HintPopUp : MonoBehaviour {

	private static UI_HintPopUp s_singleton;
	public static UI_HintPopUp singleton {
		get {
			if (s_singleton == null) {
				s_singleton = GameObject.FindObjectOfType<UI_HintPopUp>();
			}
			return s_singleton;
		}
	}

	public bool showingHint;

	UI_Hint_Fade hintFadeScript;

	public List<HintText> hintList = new List<HintText>();

	public List<HintText> showNowList = new List<HintText>();

	public Text hintText;

	public WaitForSeconds wait = new WaitForSeconds (1f);
	public WaitForSeconds showHintTime = new WaitForSeconds (7.5f);

	void OnEnable()
	{
		hintFadeScript = UI_Hint_Fade.singleton;

		hintText.transform.parent.gameObject.SetActive (true);

		StartCoroutine ("HintPlayer");
	}

	void OnDisable ()
	{
		StopCoroutine ("HintPlayer");
	}

	/// <summary>
	/// Shows one hint per pass, showNowList before hintList, each for 7.5 s, then restarts itself.
	/// </summary>
	IEnumerator HintPlayer ()
	{
		// if we're not playing a game - wait 1 second and repeat
        if (!NotificationsManager.singleton.gameStart)
        {
            yield return wait;
            StartCoroutine("HintPlayer");
            yield break;
        }

		// if the fade script isn't ready - wait 1 second and repeat
		if (hintFadeScript.isReady) {
			// start with all of our playNow hints - changed to a different list now.
			if (showNowList.Count > 0) {
				hintText.text = showNowList [0].hText;
				hintFadeScript.PopUp ();

				yield return showHintTime;

				hintFadeScript.PopDown ();

				// Removed only after display, so AddHint still treats the showing hint as queued.
				showNowList.Remove (showNowList [0]);
			} else if (hintList.Count > 0) {
				hintText.text = hintList [0].hText;
				hintFadeScript.PopUp ();

				yield return showHintTime;

				hintFadeScript.PopDown ();

				hintList.Remove (hintList [0]);
			}
		} else {
			yield return wait;
		}



		// Waits a frame even when both lists are empty, so an empty queue is polled every frame.
		yield return null;


		StartCoroutine ("HintPlayer");

		yield return null;
	}

	public void TurnOffHints()
	{
		HideHints ();
		// Disabling runs OnDisable, which stops the hint coroutine.
		enabled = false;
	}

	void HideHints()
	{
		hintText.transform.parent.gameObject.SetActive (false);
	}

	/// <summary>
	/// Text already in either queue is ignored, using exact string comparison; once shown and
	/// removed, the same text can be queued again.
	/// </summary>
	public void AddHint(string hintText, bool playNow)
	{
		// check to see the hint isn't in the queue following one -- 
		foreach (HintText hInt in hintList) {
			if (hInt.hText == hintText) {
				return;
			}
		}

		// check showing queue
		foreach (HintText hInst in showNowList) {
			if (hInst.hText == hintText) {
				return;
			}
		}


		HintText newHintText = new HintText ();

		newHintText.hText = hintText;
		newHintText.playNow = playNow;

		if (playNow) {
			showNowList.Add (newHintText);
		} else {
			hintList.Add (newHintText);
		}

	}



	}

// class to hold the bools and strings for hintvaluee
[System.Serializable]
public class HintText
{
	public string hText;
	public bool playNow;
}
