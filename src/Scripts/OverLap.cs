using UnityEngine;

/// <summary>
/// Tints the brick red and registers it in wallBuildScript.brickOverlap while it overlaps a
/// "Brick"-tagged collider; inList keeps it from being added twice.
/// </summary>
public class OverLap : MonoBehaviour {
	//Create a reference to our color and save the original color, we will store it in a variable
	Color origColor;
	//A reference to our build script that will check if we are overlapping another brick
	public WallBuilder wallBuildScript;
	//A bool that checks if we are in the bricks list for collisions
	public bool inList;
	//A bool to check if we are on the ground or not
	public bool onGround;



	/// <summary>
	/// The untinted color is saved here so OnTriggerExit can restore it after the red tint.
	/// </summary>
	void Start(){
		//Get the original material color of our brick
		origColor = GetComponent<Renderer>().material.GetColor("_Color");
		// Grounding is checked only once, here. With terrain height 2, brick height 1 and y 2.5: 2
		// + 0.5 - 2.75 = -0.25, so the brick becomes kinematic.
		CheckGrounded();
	}

	//Determines whether our brick is on the ground
	public void CheckGrounded(){
		
		//Get the height of the terrain from the position of our brick
		float terrainHeight = Terrain.activeTerrain.SampleHeight (transform.position);
		// Calculate the center of our brick by finding its bounds and then dividing by 2
		float blockCenterPoint = (gameObject.GetComponent<Renderer>().bounds.max.y - gameObject.GetComponent<Renderer>().bounds.min.y) / 2;
		// Find how deep the block is in the ground, we will multiply the position of our object by 1.1
		float difference = terrainHeight + blockCenterPoint - transform.position.y * 1.1f;
		//If the difference is less than zero we are in the ground
		
		if (difference < 0) {
			//Change our bool to show we are grounded
			onGround = true;
			//Turn on kinematic
			GetComponent<Rigidbody> ().isKinematic = true;

		}

	}

	/// <summary>
	/// This runs every physics step while overlapping, but only the first "Brick" contact adds the
	/// brick. Any trigger exit clears it; if a brick still overlaps, the next step adds it again.
	/// </summary>
	void OnTriggerStay (Collider info){
		//Change the color of our material to red when we detect another brick
		if (inList == false) {
			//Check if the collider is a brick, we need a tag on any of our bricks that are going to be instantiated
			if(info.gameObject.tag == "Brick"){
				//Log my collider
				print (info.gameObject);
				//Change the color of our material to red
				GetComponent<Renderer>().material.SetColor("_Color", Color.red);
				//Add our gameObject to the bricks overlap list
				wallBuildScript.brickOverlap.Add (gameObject);
				//Change our bool to show we are in the list
				inList = true;
				return;
			}
		}
	}

	//Handle when we leave a collision
	void OnTriggerExit(Collider info){
		//Test to see if we are in the list, if we are then we we can remove ourself from the list and change the color of our material to its original color
		if (inList) {
			//Change the color of our material back to its original color
			GetComponent<Renderer>().material.SetColor("_Color", origColor);
			//Remove our brick from the overlap list
			wallBuildScript.brickOverlap.Remove (gameObject);
			//Change our bool to show we are no longer in the list
			inList = false;
		}
	}
}
