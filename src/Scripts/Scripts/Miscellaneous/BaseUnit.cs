/*
 * Moves a NavMeshAgent unit along a list of waypoints that are snapped to the NavMesh, and shows
 * each waypoint with a pooled marker object. MoveToNextPoint is called repeatedly to steer toward
 * the current waypoint. In patrol mode the route reverses at its end; otherwise each reached
 * waypoint hands its marker back to the pool, and the route is cleared after the last one.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseUnit : MonoBehaviour {

	public LayerMask terrainLayer;
	[HideInInspector]
	public List<Vector3> waypoints = new List<Vector3>();
	public int waypt;
	public GameObject patrolMarker;
	public List<GameObject> markerList = new List<GameObject>();
	public List<GameObject> unUsedMarkers = new List<GameObject>();
	public bool patrol = false;
	[HideInInspector]
	public Ray ray;
	[HideInInspector]
	public RaycastHit hit;

	public ClickToSelect selectScript;
	public NavMeshAgent navAgent;

	public virtual void MoveToNextPoint()
	{
		if (waypoints.Count == 0)
		{ 
			return;}
		if (waypt >= waypoints.Count)
		{
			waypt = 0;
		}
		// Arrival is judged by straight-line distance against the agent's stopping distance. The
		// destination is only reset when it differs, so repeated calls don't restart pathing.
		if (DistanceToPoint(waypoints[waypt]) > navAgent.stoppingDistance)
		{
			if (navAgent.destination != waypoints[waypt])
			{
				navAgent.SetDestination(waypoints[waypt]);
			}
		}
		else if (patrol)
		{
			waypt++;
			if (waypt >= waypoints.Count)
			{
				// Reversing makes the route ping-pong. With A,B,C, reaching C makes waypt 3, the
				// list becomes C,B,A and waypt 0 points at C, which is already reached, so the
				// next call heads to B.
				waypoints.Reverse();
				waypt = 0;
			}
		} else {
			waypt++;
			// Markers are added in waypoint order, so the front marker belongs to the waypoint
			// just reached; it moves to the reuse pool.
			unUsedMarkers.Add(markerList[0].gameObject);
			markerList.RemoveAt(0);
			if(waypt >= waypoints.Count){
				waypoints.Clear();
				waypt = 0;
			}
		}
	}

	public void AddWaypoint(Vector3 wp)
	{	
		NavMeshHit HIT;
		// A point with no NavMesh within 2 units is dropped, and no marker is made for it.
		if(!NavMesh.SamplePosition(wp, out HIT, 2f, NavMesh.AllAreas)){
			return;
		}
		waypoints.Add(HIT.position);
		
		AddPatrolMarker(HIT.position);
	}

	public void AddPatrolMarker(Vector3 pos){
		if(unUsedMarkers.Count == 0){
			GameObject go = Instantiate(patrolMarker, pos, Quaternion.identity) as GameObject;
			markerList.Add(go);
		}
		else{
			unUsedMarkers[0].SetActive(true);
			unUsedMarkers[0].transform.position = pos;
			markerList.Add(unUsedMarkers[0]);
			unUsedMarkers.RemoveAt(0);
		}
	}

	public float DistanceToPoint(Vector3 point)
	{
		return (transform.position - point).magnitude;
	}

	public void ClearMarkers()
	{
		for (int i = 0; i < markerList.Count; i++)
		{
			markerList[i].SetActive(false);
		}
		markerList.Clear();
	}

	public void ToggleMarkers()
	{
		if (markerList.Count == 0) { return; }
		// The first marker's active state stands for current visibility, so markers are only
		// switched after the selection has changed.
		if (selectScript.selected != markerList[0].GetActive())
		{
			for (int i = 0; i < markerList.Count; i++)
			{
				markerList[i].SetActive(selectScript.selected);
			}
			for(int i = 0; i < unUsedMarkers.Count; i++){
				unUsedMarkers[i].SetActive(selectScript.selected);
			}
		}
	}

	public virtual void SetPatrol()
	{
		if (!selectScript.selected) { return; }
		if (Input.GetButtonDown("Patrol"))
		{
			patrol = !patrol;
			if (patrol)
			{
				waypoints.Clear();
				ClearMarkers();
			}
		}
	}
}
