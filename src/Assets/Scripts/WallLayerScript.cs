/*
 * Keeps parallel lists of each child brick's position, rotation and moved flag. Each child's
 * BrickRepair gets a brickID equal to its index in those lists. GetChildren refreshes the lists
 * when build mode turns off, and CollectChildren refreshes them on demand and also records the
 * child objects.
 */
using System.Collections.Generic;
using UnityEngine;

public class WallLayerScript : MonoBehaviour
{
    public GameObject eventHandler;
    public NotificationsManager nm;
    public List<GameObject> brickGOList = new List<GameObject>();
    public List<Vector3> brickPositionList = new List<Vector3>();
    public List<Quaternion> brickRotationList = new List<Quaternion>();
    public List<bool> brickMoved = new List<bool>();

    private void Awake()
    {
        nm = NotificationsManager.singleton;
    }

    private void OnEnable()
    {
        NotificationsManager.toggleBuildMode += GetChildren;
    }
    private void OnDisable()
    {
        NotificationsManager.toggleBuildMode -= GetChildren;
    }

    /// <summary>
    /// Leaving build mode snapshots poses with every moved flag false; entering it changes nothing.
    /// Every child needs a BrickRepair.
    /// </summary>
    public void GetChildren(bool buildMode)
    {
        if (buildMode == false)
        {


            brickPositionList.Clear();
            brickRotationList.Clear();
            brickMoved.Clear();
            int brickID = 0;
            foreach (Transform child in transform)
            {
                brickPositionList.Add(child.transform.position);
                brickRotationList.Add(child.transform.rotation);
                brickMoved.Add(false);
                BrickRepair brickRepairScript = child.GetComponent<BrickRepair>();
                brickRepairScript.brickID = brickID;
                brickID++;
            }
        }
    }

    /// <summary>
    /// Takes each moved flag from BrickRepair and appends the children to brickGOList, which this
    /// method does not clear.
    /// </summary>
    public void CollectChildren()
    {
        brickPositionList.Clear();
        brickRotationList.Clear();
        brickMoved.Clear();
        int brickID = 0;
        foreach (Transform child in transform)
        {
            BrickRepair brickRepairScript = child.GetComponent<BrickRepair>();
            brickRepairScript.brickID = brickID;
            brickID++;
            brickGOList.Add(child.gameObject);
            brickPositionList.Add(child.transform.position);
            brickRotationList.Add(child.transform.rotation);
            brickMoved.Add(brickRepairScript.moved);
        }
    }
}
