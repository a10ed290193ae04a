using UnityEngine;

[System.Serializable]
public class BrickInfo
{
    public GameObject brickGO;
    public int brickData; // 0 = brick, 1 = last brick of a segment, 2 = half brick
    public int nodeNumber;
    public int parentID;
}
