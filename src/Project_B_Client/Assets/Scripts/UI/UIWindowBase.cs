/*
 * Lets a UI window be dragged by shifting its RectTransform by the pointer's movement on each drag
 * event.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIWindowBase : MonoBehaviour, IDragHandler
{
    private RectTransform m_transform;

	// Use this for initialization
	void Start () {
        m_transform = GetComponent<RectTransform>();
	}

    #region IDragHandler Members

    public void OnDrag(PointerEventData eventData)
    {
        // Adds the screen-space delta since the previous drag event, with z kept as is. This
        // relies on Start having set m_transform.
        m_transform.position += new Vector3(eventData.delta.x, eventData.delta.y); 
    }

    #endregion
}
