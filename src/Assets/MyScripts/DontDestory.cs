/*
 * Keeps this GameObject and its children alive across scene loads by flagging it in Awake.
 */
using UnityEngine;

public class DontDestory : MonoBehaviour {
	private void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
    }
}
