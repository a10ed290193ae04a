using UnityEngine;

public class UI_Room_Info : MonoBehaviour
{
}
