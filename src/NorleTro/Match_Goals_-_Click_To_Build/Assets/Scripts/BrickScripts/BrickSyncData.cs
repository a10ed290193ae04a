/*
 * Holds a brick's object together with its position, rotation and velocities, serialized as one
 * value.
 */
using UnityEngine;

[System.Serializable]
public struct BrickSyncData
{
    public GameObject brickGO;
    public Vector3 position;
    public Quaternion rotation;
    public Vector3 velocity;
    public Vector3 angluarVel;
}
