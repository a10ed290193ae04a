/*
 * Stores the number of the player who last hit this object.
 */
using UnityEngine;

public class LastHitBy : MonoBehaviour
{
    public int hitByPlayer;

    public void lastHitBy(int player)
    {
        hitByPlayer = player;
    }
}
