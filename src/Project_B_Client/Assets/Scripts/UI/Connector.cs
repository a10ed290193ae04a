/*
 * Stretches and rotates a line image so that it joins this upgrade icon to prevUpgrade's icon edge
 * to edge. It also runs in the editor, so the line follows icons as they are moved there. In play
 * mode it draws once and then disables itself. Awake disables the component when prevUpgrade is
 * unset.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[ExecuteInEditMode]
public class Connector : MonoBehaviour
{
    public GameObject connector, prevUpgrade;
    public float connectorWidth = 3f;
    public List<GameObject> prevList = new List<GameObject>();
    private Connector prevConnectorScript;
    private RectTransform thisRT;
    private Vector3 thisConnectV3 = new Vector3();
    private Vector3 prevConnectV3 = new Vector3();
    /// <summary>
    /// Scale applied to half the rect width to place the line's endpoints on the edge of the icon's
    /// visible circle.
    /// </summary>
    public static float radius = 0.95703125f;//radius derived from the size of the image gameobject/rect scale of 1.s

    void Awake()
    {
        if (prevUpgrade == null)
        {
            enabled = false;
        }

        thisRT = GetComponent<RectTransform>();
    }

    void Start()
    {
        if(prevUpgrade != null && prevConnectorScript == null)
            prevConnectorScript = prevUpgrade.GetComponent<Connector>();
    }

    void Update()
    {
        // The endpoints must be computed before drawing. If prevUpgrade is missing,
        // GetNearestPoints returns early and the previous endpoints (zero at first) are drawn.
        GetNearestPoints();
        DrawLine(thisConnectV3, prevConnectV3);
        if (Application.isPlaying)
        {
            enabled = false;
        }
    }

    void DrawLine(Vector3 pt1, Vector3 pt2)
    {
        GameObject line = connector;
        RectTransform lineRT = line.GetComponent<RectTransform>();
        Vector3 differenceVector = pt1 - pt2;

        lineRT.sizeDelta = new Vector2(differenceVector.magnitude, connectorWidth);
        // With the pivot at left-middle, the line starts at pt2 and extends toward pt1.
        // sizeDelta.x is the distance and sizeDelta.y the thickness.
        lineRT.pivot = new Vector2(0,0.5f);
        lineRT.position = pt2;
        // Atan2 of the difference gives the line angle in degrees. For example, pt1 straight above
        // pt2 gives 90.
        float angle = Mathf.Atan2(differenceVector.y, differenceVector.x) * Mathf.Rad2Deg;
        lineRT.rotation = Quaternion.Euler(0, 0, angle);
    }

    void GetNearestPoints()
    {
        if (prevUpgrade == null) return;
        Vector3 direction = transform.position - prevUpgrade.transform.position;
        // Each endpoint is pulled inward along the joining direction by radius times half of this
        // rect's width. The previous icon's endpoint uses this icon's width, so both icons are
        // expected to be the same size.
        thisConnectV3 = transform.position - direction.normalized * radius * thisRT.rect.width/2;
        prevConnectV3 = prevUpgrade.transform.position + direction.normalized * radius * thisRT.rect.width/2;
    }
}
