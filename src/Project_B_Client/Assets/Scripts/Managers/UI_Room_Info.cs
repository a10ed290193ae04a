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

    public void SetRoomInfo(string n, string p, string c, int m)
    {
        room = n;
        mapNumber = m;
        roomName.text = n;
        players.text = c + " / " + p;
        map.text = m.ToString();
        gameObject.SetActive(true);
    }

    public void SelectRoom()
    {
        roomListView.roomToJoin = room;
        roomListView.mapToJoin = mapNumber;
    }
}
