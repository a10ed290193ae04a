using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UI_EVROVIO_Chat : Photon.MonoBehaviour
{

	/// <summary>
	/// Found lazily on first access and cached from then on.
	/// </summary>
	private static UI_EVROVIO_Chat s_singleton;
	public static UI_EVROVIO_Chat singleton {
		get {
			if (s_singleton == null) {
				s_singleton = GameObject.FindObjectOfType<UI_EVROVIO_Chat> ();
			}
			return s_singleton;
		}
	}

	public string userName;
	public Text messageText;

	public GameObject messagePrefab;
	public GameObject messageContainer;
	public List<GameObject> messageList = new List<GameObject> ();
	public List<Text> textList = new List<Text> ();
	public Button sendButton;

	public InputField inputField;
	public ScrollRect scrollRect;
	public Animator _animator;

	public float timerSinceMessage;
	public float timeToFade = 5f;

	public Image textAreaImage;

	public int teamNumber;
	bool isLocked;


	public GameObject locked;
	public GameObject unlocked;

	public AudioSource messageReceived;

	public WaitForSeconds fadeDelay = new WaitForSeconds (0.5f);

	public Color myColor = new Color ();
	public Color team1 = new Color ();
	public Color team2 = new Color ();
	public Color team3 = new Color ();
	public Color team4 = new Color ();

	void Start ()
	{
		// Only disables when both are unassigned.
		if (messagePrefab == null && messageContainer == null) {
			enabled = false;
		}
		_animator = GetComponent<Animator> ();
		// Static event; the team colour is set whenever a TeamID reports its number.
		TeamID.setTeamNumber += GetTeamColor; //get correct team color when we run the teamID event

		userName = Steam_UserInfo.singleton.steamName;
	}

	void Update ()
	{
		
		// Not typing: the chat key opens and focuses input, Cancel closes unless locked, and the
		// idle timer fades the window.
		if (inputField.isFocused == false) {
			if (KeyBindingManager.GetKeyDown(keyType.openChat))
            {
                _animator.SetBool("Open", true);
                inputField.Select();
                inputField.ActivateInputField();
            }
            else if (Input.GetButtonDown("Cancel"))
            {
                //close the chat on its own if its not locked open
                if (!isLocked)
                {
                    TurnOffMessages();
                }
            }

            // The timer only runs while the input is unfocused; focusing resets it to 0 every
            // frame.
            timerSinceMessage += Time.deltaTime;

			if (timerSinceMessage > timeToFade && isLocked == false) {
				TurnOffMessages ();
			} 
		
		} else {

			if (Input.GetButtonDown ("Cancel")) {
				if (!isLocked) {
					TurnOffMessages ();
				}
			}

			timerSinceMessage = 0;
			TurnOnMessages ();

			// else - if the message input field is open - can we send messages
			if (KeyBindingManager.GetKeyUp (keyType.submit) && inputField.text != string.Empty) {
				LocalSendMessage ();

			}
		}
			
	}

	void GetTeamColor (int teamNum)
	{
		teamNumber = teamNum;

		// Team numbers outside 1–4 keep the previous colour.
		switch (teamNum) {
		case 1:
			myColor = team1;
			break;
		case 2:
			myColor = team2;
			break;
		case 3:
			myColor = team3;
			break;
		case 4:
			myColor = team4;
			break;
		default:
			break;
		}
	}

	// turns off messages when this instance is toggled off
	void TurnOffMessages ()
	{ 
		_animator.SetBool ("Open", false);

		// Closing discards any unsent text.
		if (inputField.text != string.Empty) {
			inputField.text = string.Empty;
		}
	}

	public void TurnOnMessages ()
	{
		_animator.SetBool ("Open", true);

	}

	public void LocalSendMessage ()
	{
		if (inputField.text.ToString () != string.Empty) {

			//check to see if we used a cheat code, if so, take it over and modify the string locally.

			if (CheckIfCheat (inputField.text)) {
				// Replaced before the message is built, so other players see the placeholder
				// instead of the code.
				inputField.text = "~ Cheat Used ~";
			}

			string message = userName.ToString () + " : " + inputField.text.ToString ();

			// Colour goes as four floats; PhotonTargets.All includes the sender, so the sender's
			// own line is shown through the same RPC.
			photonView.RPC ("SendMessage", PhotonTargets.All, message, myColor.r, myColor.g, myColor.b, myColor.a);
			inputField.text = string.Empty;				
		}
	}

	bool CheckIfCheat (string code)
	{
		if (CheatManager.singleton.CheckCode (code)) {
			return true;
		}
		return false;
	}

	public void ToggleLockChat ()
	{
		isLocked = !isLocked;

		// show or hide the lock - unlocked icons

		if (isLocked == true && locked != null) {
			locked.SetActive (true);
			unlocked.SetActive (false);
		} else if (unlocked != null) {
			locked.SetActive (false);
			unlocked.SetActive (true);
		}
	}



	[PunRPC]
	// this is the network message send to each player to let them know what to set
	void SendMessage (string message, float _red, float _green, float _blue, float _alpha)
	{
		//displays a text message on the screen after sending
		GameObject go = Instantiate (messagePrefab) as GameObject; 
		go.transform.SetParent (messageContainer.transform, false);
		messageList.Add (go);

		if (messageReceived != null) {
			messageReceived.Play ();
		}

		Text t = go.GetComponent<Text> ();
		textList.Add (t);
		t.text = message;
		t.color = new Color (_red, _green, _blue, _alpha);

		// Forces layout so the new line is counted before scrolling; 0 is the bottom.
		Canvas.ForceUpdateCanvases ();
		scrollRect.verticalNormalizedPosition = 0f;

		// Either way the fade timer restarts; a closed window is reopened.
		if (_animator.GetBool ("Open") == true) {
			timerSinceMessage = 0;
		} else {
			timerSinceMessage = 0;
			TurnOnMessages ();
		}
	}

	public void SendErrorMessage (string errorMess)
	{
		string message;
		// An empty string becomes "Unknown Error"; it is broadcast to everyone in the local
		// player's colour.
		if (errorMess == string.Empty) {
			message = "Unknown Error";
		} else {
			message = errorMess;
		}

		photonView.RPC ("SendMessage", PhotonTargets.All, message, myColor.r, myColor.g, myColor.b, myColor.a);
	}
}
