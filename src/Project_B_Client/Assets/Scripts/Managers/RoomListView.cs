/*
 * Fills a fixed pool of room entry widgets from the Photon lobby room list and joins the selected
 * room. Photon calls OnReceivedRoomListUpdate when the lobby list changes. UpdateRoomList then
 * writes each room, in order, into the next entry of roomList and hides the entries left over.
 * JoinSelectedRoom relies on roomToJoin and mapToJoin having been set first.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class RoomListView : Photon.MonoBehaviour
{
    public Button joinRoom, cancel;
    public Scrollbar scrollBar;
    public string roomToJoin;
    public int mapToJoin;

    public List<UI_Room_Info> roomList = new List<UI_Room_Info>();

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnReceivedRoomListUpdate()
    {
            UpdateRoomList();
        
    }


    void UpdateRoomList()
    {
        if (PhotonNetwork.insideLobby)
        {
            RoomInfo[] tempList = PhotonNetwork.GetRoomList();
            Debug.Log("Num Rooms : " + tempList.Length);
            int i = 0;
            foreach (RoomInfo room in tempList)
            {
                string roomName = room.name;
                string maxPlayers = room.maxPlayers.ToString();
                string playerCount = room.playerCount.ToString();
                // Every room must carry the custom property "C0" holding an int. A missing key
                // fails the cast to int and throws.
                int mapIndex = (int)room.customProperties["C0"];
                // Rooms beyond the pool size are skipped. For example, 7 rooms with 5 entries
                // shows the first 5, and with 3 rooms the last 2 entries are hidden.
                if (i < roomList.Count) roomList[i++].SetRoomInfo(roomName, maxPlayers, playerCount, mapIndex);
            }
            while (i < roomList.Count) roomList[i++].gameObject.SetActive(false);

        }
    }


    public void JoinSelectedRoom()
    {
        // The literal string "null" marks no selection; this is not a null check.
        if (roomToJoin != "null")
        {
            PhotonNetwork.JoinRoom(roomToJoin);
            // The level is loaded right after the join request, using mapToJoin as the build
            // index.
            PhotonNetwork.LoadLevel(mapToJoin);
        }
    }
}
