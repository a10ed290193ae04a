/*
 * Fills one room row with its name, its players as "count / max" and its map index, then shows the
 * row. Selecting the row copies the room name and map index to RoomListView as the room to join.
 */
using UnityEngine;
using UnityEngine.UI;

// One Room In The RoomListView's List; Its Button Selects The Room To Join
public class UI_Room_Info : MonoBehaviour
{
    public RoomListView roomListView;
    public Text roomName;
    public Text players;
    public Text map;

    public string room;
    public int mapNumber;

    public void SetRoomInfo(string roomTitle, string maxPlayers, string playerCount, int mapIndex)
    {
        room = roomTitle;
        mapNumber = mapIndex;
        roomName.text = roomTitle;
        players.text = playerCount + " / " + maxPlayers;
        map.text = mapIndex.ToString();
        gameObject.SetActive(true);
    }

    public void SelectRoom()
    {
        roomListView.roomToJoin = room;
        roomListView.mapToJoin = mapNumber;
    }
}
