/*
 * Each frame pins the icon vertOffset units straight above its parent's origin.
 */
using UnityEngine;

public class UI_CameraIcon : MonoBehaviour {
	public GameObject _camera;
	Vector3 tempPos;
	public float vertOffset = 20;

	void Start () {
	}

	void Update () {
		transform.localPosition = Vector3.zero + new Vector3 (0, vertOffset, 0);

	}
}
