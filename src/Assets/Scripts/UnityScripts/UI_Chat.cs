/*
 * Runs the Photon Chat client behind the game's chat panel. Start connects with a random user
 * name, and Update pumps the client and handles focusing the input field. The listener callbacks
 * drive the UI: connecting subscribes to Global, each subscription creates a text area keyed by
 * channel name, and incoming messages become text objects in their channel's area. ChangeChannel
 * shows one area and posts a status line, while SendMsg publishes to the current channel. The
 * object survives scene loads so the connection persists.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;
using ExitGames.Client.Photon.Chat;
using UnityEngine.UI;
using System.Collections.Generic; //Required Library
using ExitGames.Client.Photon; //Required library

public class UI_Chat : MonoBehaviour,IChatClientListener {

	public string AppID;
	public InputField inputField;
	public string curChannel;
	public GameObject curChatTextArea;
	public GameObject chatContainer;
	public GameObject chatText;
	public GameObject chatTextArea;
	/// <summary>
	/// Maps a channel name to its text area; filled only by OnSubscribed.
	/// </summary>
	private Dictionary<string, GameObject> ChatChannels = new Dictionary<string, GameObject>();
	public Scrollbar scrollbar;
    public GameObject roomChatBut;
    public GameObject globalChatBut;
    public Color myChatColor;
    public Color otherChatColor;
    public Color statusColor;

    string[] chatChannels;
	private string msgText;
	private ExitGames.Client.Photon.Chat.ChatClient chatClient;
    private string userName;
    private bool chatTog = false;
    void Start (){

        // Random.Range with ints excludes the upper bound, so names run from Hank0 to Hank999;
        // OnGetMessages compares senders with this name to label the player's own lines.
        userName = "Hank" + Random.Range(0, 1000);
        DontDestroyOnLoad (gameObject);
		// Keeps Update, and so Service, running while the window is unfocused.
		Application.runInBackground = true; //Lets the application run in background
		chatClient = new ChatClient (this);
		//Next step is to connect to the Photon network.
		chatClient.Connect (AppID, "0.1", new AuthenticationValues (userName)); //appid and version. Appid could be null
		inputField.DeactivateInputField ();
	}

	void Update(){
		if (inputField != null) {
			msgText = inputField.text;
		}
		if (chatClient != null) {
			chatClient.Service (); // make sure to call this regularly! it limits effort internally, so calling often is ok!
		}
            
		// Releasing Submit while the field is unfocused focuses it; pressing Escape while it is
		// focused releases it.
		if (!inputField.isFocused && Input.GetButtonUp ("Submit")) {
				inputField.Select ();
				inputField.ActivateInputField ();
		}
		if (inputField.isFocused && Input.GetKey (KeyCode.Escape)) {
			inputField.Select ();
			inputField.DeactivateInputField ();
		}
	}

	public void OnApplicationQuit(){
		if (chatClient != null) {
			chatClient.Disconnect ();
		}
	}

	public void OnDisconnected(){
		chatClient.Unsubscribe(new string[]{"Global"});
	}

	public void OnConnected(){
		chatClient.Subscribe (new string[]{ "Global" });
	}

	void OnJoinedRoom(){
		// Subscribes to a channel named after the current room; ChangeChannel("Room") looks for
		// this name.
		chatClient.Subscribe (new string[]{ PhotonNetwork.room.name });
	}

	public void OnChatStateChange(ChatState state){

	}

	public void DebugReturn(DebugLevel level, string message){
	}

	public void OnGetMessages(string channelName,string[] senders, object[] messages){
		for(int i = 0; i < senders.Length; i++){
			GameObject textObject = Instantiate (chatText) as GameObject;
			// The indexer throws if a message arrives for a channel with no area.
			GameObject cTextArea = ChatChannels [channelName];
			textObject.transform.SetParent (cTextArea.transform, false);
			Text chatObject = textObject.GetComponent<Text> ();
			string senderName = string.Empty;
			if (senders [i] == userName) {
				senderName = "me";
				chatObject.color = myChatColor;
			} else {
				senderName = senders [i];
				chatObject.color = otherChatColor;
			}
			chatObject.text = senderName + " : " + messages [i].ToString ();
		}
		// Resets the scroll now and again after 0.2 seconds through DelayedScroll, so the value is
		// reapplied after the content has grown.
		scrollbar.value = 0;
		StartCoroutine("DelayedScroll");
	}

	public void OnSubscribed(string[] channels, bool[] results){
		for (int i = 0; i < channels.Length; i++) {
			GameObject textObject = Instantiate (chatTextArea) as GameObject;
			textObject.transform.SetParent (chatContainer.transform, false);
			textObject.name = channels [i];
			// Dictionary.Add throws on a duplicate name, so a second subscription result for the
			// same channel fails here.
			ChatChannels.Add (channels [i], textObject);
			ChangeChannel (channels [i]);
		}
	}

	public void OnUnsubscribed(string[] channels){
	}

	public void OnPrivateMessage(string sender, object message, string channelName){

	}

	public void OnStatusUpdate(string user, int status, bool gotMessage, object message){

	}


	public void ChangeChannel(string channel){
        // "Room" maps to the room's channel only when in a room whose channel is already
        // subscribed. Otherwise, if Global exists, curChannel becomes the given name when known
        // and Global when not, while curChatTextArea is set to the Global area. If Global is
        // missing too, nothing changes. Example: "Room" while not in a room becomes Global.
        if(channel == "Room" && PhotonNetwork.inRoom && ChatChannels.ContainsKey(PhotonNetwork.room.name))
        {
            curChannel = PhotonNetwork.room.name;
            curChatTextArea = ChatChannels[curChannel];
        }
        else if(ChatChannels.ContainsKey("Global"))
        {
            curChannel = ChatChannels.ContainsKey(channel) ? channel : "Global";
            curChatTextArea = ChatChannels["Global"];
        }
        else
        {
            return;
        }

        // Shows only the area for curChannel and hides every other.
        foreach (string key in ChatChannels.Keys) {
            if (key != curChannel) {
                ChatChannels[key].SetActive(false);
            }
            else
            {
                ChatChannels[key].SetActive(true);
            }
        }
        // - adds status text to the channel.

        GameObject textObject = Instantiate(chatText) as GameObject;
        GameObject cTextArea = ChatChannels[curChannel];
        textObject.transform.SetParent(cTextArea.transform, false);
        textObject.AddComponent<ParticleCleanUp>();
        Text chatObject = textObject.GetComponent<Text>();

        chatObject.color = statusColor; //change the color
        chatObject.fontStyle = FontStyle.Italic; //change the style

        // The status line goes into the new channel's area.
        chatObject.text = "Changed to " + curChannel + " channel";
        scrollbar.value = 0;
        StartCoroutine("DelayedScroll");
	}

	public void EndEdit(){
		// Sends only when the edit ended with Submit pressed this frame, so leaving the field by
		// clicking elsewhere does not send.
		if (Input.GetButtonDown ("Submit")) {
			SendMsg ();
		}
	}

	public void SendMsg(){
		// msgText is the field text as copied in Update; empty text is not sent.
		if(msgText != string.Empty){
			chatClient.PublishMessage(curChannel, msgText);
			inputField.text = string.Empty;
		}
	}
	System.Collections.IEnumerator DelayedScroll(){
		yield return new WaitForSeconds (0.2f);
		scrollbar.value = 0;
		yield return null;
	}

}
