/*
 * Turns a double-click on the minimap image into a camera move. The click's offset from the
 * image's position is scaled into world units using the minimap camera's orthographic size, then
 * added to that camera's X and Z. A downward ray then finds the ground at that spot, and camToMove
 * is placed height units above the hit point.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UI_MiniMap_Camera : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    public Camera mapCam;
    public LayerMask terrainLayer;

    private bool hover;
    private Vector2 clickPos;
    private Vector2 mapPos;
    private Vector2 localClickPos;
    private Vector2 worldPos;

    public GameObject camToMove;
    public float height = 75f;
    public float defaultHeight = 175f;

    private void Awake()
    {
        mapCam = GameObject.Find("MiniMap Camera").GetComponent<Camera>();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        hover = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        hover = false;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Only the second click of a double-click, while the pointer is over the image, acts.
        if(hover == true && eventData.clickCount == 2)
        {
            Debug.Log("Clicked");

            GetPosition(eventData);
            MoveCamera();
        }
    }

    private void GetPosition(PointerEventData eventData)
    {
        clickPos = eventData.pressPosition;

        Vector3 imagePosition = eventData.pointerPressRaycast.gameObject.transform.position;
        mapPos = new Vector2(imagePosition.x, imagePosition.y);

        localClickPos = clickPos - mapPos;

        Vector3[] corners = new Vector3[4];
        eventData.pointerPressRaycast.gameObject.GetComponent<RectTransform>().GetWorldCorners(corners);

        // The first value is the image width (bottom-left to bottom-right corner), and the last
        // line turns it into world units per image unit. For example, an orthographic size of 50
        // spans 100 world units; over an image 200 wide that gives 0.5, so a click 40 units right
        // of centre lands 20 units east.
        float ratio = (corners[0] - corners[3]).magnitude;
        float mapSize = mapCam.orthographicSize * 2f;
        ratio = ((mapCam.orthographicSize * 2f) / ratio);

        Vector2 mapWorldPos = new Vector2(mapCam.transform.position.x, mapCam.transform.position.z);

        worldPos = (localClickPos * ratio) + mapWorldPos;

        Debug.Log("wor pos " + worldPos);
    }

    private void MoveCamera()
    {
        // The ray starts at height 200 and is cast straight down with no layer filter; if nothing
        // is hit, the camera stays where it is.
        Vector3 hitPos = new Vector3(worldPos.x, 200f, worldPos.y);
        Ray ray = new Ray(hitPos, Vector3.down);

        Debug.Log("Getting ready to raycast");
        RaycastHit hit;
        if(Physics.Raycast(ray, out hit))
        {
            camToMove.transform.position = hit.point + new Vector3(0, height, 0);

            Debug.Log("Hit at : " + hit.point);
        }
    }
}
