/*
 * In the editor, snaps a UI element to a grid whose step is a fraction of the element's own width
 * and height whenever it moves. In play mode it disables itself. Update notices a move by
 * comparing against the last stored position, recomputes the steps, and rounds x and y.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UI_Snap : MonoBehaviour {
    public RectTransform _rectTransform;
    public int snapFraction = 4;

    private Vector3 lastPos;
    private Vector3 newPos = new Vector3();
    private int xSnap = 10, ySnap = 10;
	// Use this for initialization
	void Start () {
        if (Application.isPlaying)
            enabled = false;

        _rectTransform = GetComponent<RectTransform>();
        lastPos = _rectTransform.position;
	}
	
	// Update is called once per frame
	void Update () {
        if (_rectTransform == null)
        {
            _rectTransform = GetComponent<RectTransform>();
            lastPos = _rectTransform.position;
        }
        if(lastPos != _rectTransform.position)
        {
            // The steps are the rect size divided by snapFraction and rounded to whole units. For
            // example, width 200 with snapFraction 4 gives a step of 50.
            xSnap = RoundTo(_rectTransform.rect.width / snapFraction, 1);
            ySnap = RoundTo(_rectTransform.rect.height / snapFraction, 1);
            _rectTransform.position = GetSnappedPos(_rectTransform.position);
            // Storing the snapped position stops the snap itself from counting as a move on the
            // next frame.
            lastPos = _rectTransform.position;
        }
	}

    Vector3 GetSnappedPos(Vector3 pos)
    {
        newPos.x = RoundTo(pos.x, xSnap);
        newPos.y = RoundTo(pos.y, ySnap);
        newPos.z = pos.z;

        return newPos;
    }

    int RoundTo(float num, int roundAmount)
    {
        // Rounds to the nearest multiple, with ties going down. For example, with step 50, 137 has
        // remainder 37, which is above 25, so it gives 150. 125 has remainder 25, which is not
        // above 25, so it gives 100.
        if(num % roundAmount > roundAmount/2f)
                return Mathf.CeilToInt(num / roundAmount) * roundAmount;
            return Mathf.FloorToInt(num / roundAmount) * roundAmount;
    }

    /// <summary>
    /// Moves the anchors onto the element's current corners and zeroes the offsets, keeping its
    /// place while making it scale with the parent. For example, parent width 400 with anchorMin.x
    /// 0 and offsetMin.x 40 gives an anchorMin.x of 0.1.
    /// </summary>
    void SetAnchorsToCorners(RectTransform t)
    {
        RectTransform p = t.parent as RectTransform;

        if (p == null)
            return;

        Vector2 newAnchorsMin = new Vector2(
            t.anchorMin.x + t.offsetMin.x / p.rect.width,
            t.anchorMin.y + t.offsetMin.y / p.rect.height
            );
        Vector2 newAnchorsMax = new Vector2(
            t.anchorMax.x + t.offsetMax.x / p.rect.width,
            t.anchorMax.y + t.offsetMax.y / p.rect.height
            );

        t.anchorMin = newAnchorsMin;
        t.anchorMax = newAnchorsMax;
        t.offsetMin = t.offsetMax = new Vector2(0, 0);
    }
}
