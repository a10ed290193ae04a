/*
 * Holds a carried-bomb flag and a bomb prefab for other scripts.
 */
using UnityEngine;

public class BombDropping : MonoBehaviour
{

    public bool hasBomb = false;
    public GameObject bombPreFab;
}
