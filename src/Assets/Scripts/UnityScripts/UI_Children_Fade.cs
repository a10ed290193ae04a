/*
 * Copies this Image's alpha to the Images on its direct children each frame, keeping their own
 * colors.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UI_Children_Fade : MonoBehaviour {
	public Image thisImage;
	public float alpha;
	public List<Image> children = new List<Image>();

	void Start () {
		thisImage = gameObject.GetComponent<Image> ();
		// Enumerating a Transform yields direct children only, and children added after Start are
		// not collected.
		foreach(Transform child in transform)
		{
			if(child.GetComponent<Image>())
			{
				children.Add(child.GetComponent<Image> ());
			}
		}
	}

	void Update () {
		alpha = thisImage.color.a;
		foreach (Image child in children) {
			Vector4 _color = child.color;
			_color.w = alpha;
			child.color = _color;	
		}
	}
}
