/*
 * Scatters copies of plant1 over terrain. Start finds the XZ extent of terrainGO's child
 * renderers, and each Update casts one ray down from height 100 at a random point inside it. A
 * plant may be placed where the hit renderer's material name shows it is grass, subject to a
 * random roll. Once numberToPlace plants exist, the component disables itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlantPlacement: MonoBehaviour 
{
	private Ray ray;
	private RaycastHit hit;
	public GameObject terrainGO;
	
	private float xMin;
	private float xMax;
	private float zMin;
	private float zMax;
	private Vector4 dimensions;
	
	public Material grassMaterial;
	
	private List<Vector3> Heights = new List<Vector3>();
	private int numberPlaced;
	
	public int placeThreshold = 8;
	public int numberToPlace = 100;
			
	public GameObject plant1;
	

	
	void Start () 
	{
		
		// The limits start at 0, so the range always includes the origin; children spanning x 10
		// to 50 give xMin 0 and xMax 50. Every child needs a Renderer.
		foreach (Transform child in terrainGO.transform)
		{
			Debug.Log(child.name);
			
			if (child.GetComponent<Renderer>().bounds.min.x < xMin)
			{
				xMin = child.GetComponent<Renderer>().bounds.min.x;
			}
			
			if (child.GetComponent<Renderer>().bounds.min.z < zMin)
			{
				zMin = child.GetComponent<Renderer>().bounds.min.z;
			}
			
			if (child.GetComponent<Renderer>().bounds.max.x > xMax)
			{
				xMax = child.GetComponent<Renderer>().bounds.max.x;
			}
			
			if (child.GetComponent<Renderer>().bounds.max.z > zMax)
			{
				zMax = child.GetComponent<Renderer>().bounds.max.z;
			}
		}
				
		dimensions = new Vector4(xMin, xMax, zMin,zMax);
	}
	
	void Update () 
	{
		if (numberPlaced < numberToPlace)
		{
			ChooseLocation();
		}
		else {
			enabled = false;
		}
		
	}
	
	void ChooseLocation()
	{
		float randomX = Random.Range(dimensions.x, dimensions.y);
		float randomZ = Random.Range(dimensions.z, dimensions.w);
		Vector3 pointTemp = new Vector3(randomX, 100, randomZ);
		
		Ray rayTemp = new Ray(pointTemp, -Vector3.up);
		
		if (Physics.Raycast(rayTemp, out hit))
		{
			Debug.Log(pointTemp);
			
			if(hit.transform.gameObject.GetComponent<Renderer>())
			{
				Debug.Log(hit.transform.gameObject.GetComponent<Renderer>().sharedMaterial.name);
			}
			
			PlacePlants(hit);
		}
	}
	
	void PlacePlants(RaycastHit hit)
	{
		
		GameObject plantTemp = plant1;
		
		if(hit.transform.gameObject.GetComponent<Renderer>())
		{
			
			// Reading a renderer's material gives an instanced copy whose name is the source name
			// with " (Instance)" appended, so grass is matched against that form.
			string gMatName = grassMaterial.name + " (Instance)";
			
			if (hit.transform.gameObject.GetComponent<Renderer>().material.name == gMatName)
			{
				// Integer Random.Range excludes the upper bound, giving 0 to 9; with the default
				// placeThreshold of 8, only a 9 places a plant, a one in ten chance per grass hit.
				int randomThreshold = Random.Range(0,10);
				
				Debug.Log(hit.transform.gameObject.GetComponent<Renderer>().material.name);
				
				if (randomThreshold > placeThreshold)
				{
					Instantiate(plantTemp, hit.point, Quaternion.identity);
					numberPlaced++;
				}
			}
			
		}
		
		
	}
	
}
