/*
 * Turns a brick into a half-transparent placeholder named "First Brick" on Unity's Ignore Raycast
 * layer (layer 2).
 */
using UnityEngine;

public class FirstBrickScript : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
    {
        this.gameObject.layer = 2;
        this.name = "First Brick";
        Color tempColor = this.gameObject.GetComponent<Renderer>().material.color;
        tempColor.a = 0.5f;
        this.gameObject.GetComponent<Renderer>().material.color = tempColor;
	}
}
