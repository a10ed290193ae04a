/*
 * Draws a LineRenderer polyline through the wall nodes of the WallBuilder_3 on the object named
 * "Wall Manager".
 */
using System.Collections.Generic;
using UnityEngine;

public class WallParent : MonoBehaviour
{
    List<GameObject> NodeGO = new List<GameObject>();
    LineRenderer nodeLines;
    public WallBuilder_3 wallBuilderScript;
    void Awake()
    {
        nodeLines = GetComponent<LineRenderer>();
        wallBuilderScript = GameObject.Find("Wall Manager").GetComponent<WallBuilder_3>();
    }
    /// <summary>
    /// Shares the builder's node list, then sizes the line to one vertex per node at each node's
    /// position.
    /// </summary>
    public void AddNode()
    {
        NodeGO = wallBuilderScript.NodeList;
        nodeLines.SetVertexCount(NodeGO.Count);
        for (int i = 0; i < NodeGO.Count; i++)
        {
            nodeLines.SetPosition(i, NodeGO[i].transform.position);
        }
    }
}
