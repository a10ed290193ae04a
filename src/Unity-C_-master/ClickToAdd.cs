/*
 * Spawns a copy of assetToPlace at a given point, optionally turned by random angles, and parents
 * it under assetParent. PlaceAsset is the entry point, and the rotate flags decide which axes are
 * randomized.
 */
using UnityEngine;

[System.Serializable]
public class ClickToAdd: MonoBehaviour 
{
	[SerializeField]
	public Object assetToPlace;
	[SerializeField]
	public Object assetParent;
	[SerializeField]
	public Object assetTarget;
	[SerializeField]
	public bool randomRotation = true;
	[SerializeField]
	public bool rotateX;
	[SerializeField]
	public bool rotateY;
	[SerializeField]
	public bool rotateZ;
	[SerializeField]
	public bool placing;
	
	private Vector3 placementPoint;
	private Ray ray;
	private RaycastHit hit;
	private float rotationX;
	private float rotationY;
	private float rotationZ;
	
	/// <summary>
	/// Each enabled axis gets its own angle from -180 to 180 degrees and the others get 0. The
	/// rotation is applied after spawning with identity rotation. assetParent, when set, must be a
	/// GameObject.
	/// </summary>
	public void PlaceAsset(Vector3 spawnPos)
	{
		
		//Check if we're supposed to rotate
		if (rotateX == true)
		{
			rotationX = Random.Range(-180f,180f);
		}
		else {
			rotationX = 0;
		}
		
		if (rotateY == true)
		{
			rotationY = Random.Range(-180f,180f);
		}
		else {
			rotationY = 0;
		}
		
		if (rotateZ == true)
		{
			rotationZ = Random.Range(-180f,180f);
		}
		else {
			rotationZ = 0;
		}
		
		GameObject assetInstance = Instantiate(assetToPlace,spawnPos, Quaternion.identity) as GameObject;
		assetInstance.transform.Rotate(rotationX,rotationY,rotationZ);
		if (assetParent != null)
		{
			GameObject parentTemp = assetParent as GameObject;
			assetInstance.transform.parent = parentTemp.transform;
		}
	}
	
}
