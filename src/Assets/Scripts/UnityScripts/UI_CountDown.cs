/*
 * Holds a reference to a waiting object; enabling does nothing else.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_CountDown : MonoBehaviour {
	public GameObject waitingGO;


	void OnEnable(){
	}
}
