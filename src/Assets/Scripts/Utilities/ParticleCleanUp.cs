/*
 * Destroys its own GameObject CleanUpTime seconds after Start, 10 by default, so short-lived
 * effects remove themselves.
 */
using UnityEngine;

public class ParticleCleanUp : MonoBehaviour 
{
    public float CleanUpTime = 10;
	// Use this for initialization
	void Start () 
    {
        Invoke("CleanUp", CleanUpTime);
	}
    void CleanUp()
    {
        Destroy(this.gameObject);
    }
}
