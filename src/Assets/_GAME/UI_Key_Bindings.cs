/*
 * Rebinds keys in the shared KeyBindingManager table, so every action bound to the old key gets
 * the new one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UI_Key_Bindings : MonoBehaviour
{
	public KeyCode testKey = KeyCode.W;

	// Use this for initialization
	void Start ()
	{
		
	}

	// Update is called once per frame
	void Update ()
	{
	}

	public void ChangeKeyCode (KeyCode keyToChange, KeyCode newCode)
	{
		// The keys are copied first so the loop can assign values without changing the collection
		// it iterates.
		foreach (keyType key in new List<keyType> (KeyBindingManager.keyBindings.Keys))
		{
			if (KeyBindingManager.keyBindings [key] == keyToChange)
			{
				KeyBindingManager.keyBindings [key] = newCode;
			}
		}
	}

}
