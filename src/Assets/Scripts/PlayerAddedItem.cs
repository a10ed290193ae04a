/*
 * Value record of a placed item's name, pose, kinematic flag and parent id.
 */
using UnityEngine;

public struct PlayerAddedItem
{
    public string name;
    public Vector3 position;
    public Quaternion rotation;
    public bool iskinematic;
    public int parentID;
}
