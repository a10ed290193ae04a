/*
 * Walks a nav agent back and forth between two waypoint objects. The agent switches destination
 * once it comes within 2 units of either one.
 */
using UnityEngine;

public class EnemyMovementTest : MonoBehaviour {

    public GameObject wp1;
    public GameObject wp2;
    public float distance1;
    public float distance2;

    public UnityEngine.NavMeshAgent navAgent;

	// Use this for initialization
	void Start () {
        navAgent = gameObject.GetComponent<UnityEngine.NavMeshAgent>();

        navAgent.destination = wp1.transform.position;
	}
	
	// Update is called once per frame
	void Update () {
        // The distances are recomputed every frame and kept public so they can be watched.
        distance1 = (wp1.transform.position - transform.position).magnitude;
        distance2 = (wp2.transform.position - transform.position).magnitude;

        if (distance1 < 2)
            navAgent.destination = wp2.transform.position;

        if (distance2 < 2)
            navAgent.destination = wp1.transform.position;
	
	}
}
