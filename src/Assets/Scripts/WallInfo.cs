/*
 * Pairs a brick object with the layer it sits on.
 */
using UnityEngine;

[System.Serializable]
public struct WallInfo
{
    public GameObject brick;
    public int layer;
}
