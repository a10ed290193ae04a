/*
 * Shows or hides each FlagRange bubble listed on the assigned AssetPlacement.
 */
using UnityEngine;

public class Flag_Area_Toggle : MonoBehaviour {

    public AssetPlacement apScript;

    void Start () {
	}

    public void ToggleFlagArea(bool toggle) {
        foreach (FlagRange frScript in apScript.frScript) {
            frScript.ToggleBubble(toggle);
        }
    }
}
