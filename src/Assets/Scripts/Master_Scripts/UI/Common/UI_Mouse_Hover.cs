using UnityEngine;
using UnityEngine.EventSystems;

public class UI_Mouse_Hover : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Needs an EventSystem in the scene; logs on every frame the pointer is over UI.
        if (EventSystem.current.IsPointerOverGameObject())
        {
            Debug.Log("over Ui");
        }
    }
}
