/*
 * Gives one bomb from this object's BombDepotScript to any entering object with a BombDropping
 * component, while stock remains.
 */
using UnityEngine;

public class BombDepotTrigger : MonoBehaviour
{
	private BombDepotScript bombDepotScript;

	void Awake()
	{
		bombDepotScript = GetComponent<BombDepotScript> ();
	}

	void OnTriggerEnter(Collider other)
	{
        if (other.gameObject.GetComponent<BombDropping>() && bombDepotScript.numBombs > 0)
        {
            other.gameObject.GetComponent<BombDropping>().hasBomb = true;
            bombDepotScript.numBombs -= 1;
        }
	}
}
