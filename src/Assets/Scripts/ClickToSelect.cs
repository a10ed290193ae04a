/*
 * Tracks whether this unit or building is selected and shows or hides its selection ring, camera
 * object and health bar to match. It handles NotificationsManager.ClickedOn, whose list decides
 * the outcome: being in the list selects, and being absent or receiving a null list deselects.
 * During a box drag, Update tests this object's screen position against the manager's static
 * selection rect. It then adds itself to or removes itself from the manager's selectedGOList,
 * which the manager broadcasts back through ClickedOn.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClickToSelect : MonoBehaviour {

    public bool selected;
    /// <summary>
    /// Set by the box-drag test in Update. Selection reads it to skip a second acknowledge sound
    /// for units already announced while dragging, and clears it on deselection.
    /// </summary>
    bool boxSelected;
    NotificationsManager nm;
    public GameObject selectionRing;
    shaderGlow shaderGlowScript;
    Color mouseOverColor;
    public GameObject selectCam;
    public BuildingStats thisBldgScript;
    MoveToClick moveScript;
    public GameObject healthbar;
    public Renderer rend;
    NPC_Audio audioScript;

    void Awake() {
        nm = GetComponent<NotificationsManager>();
        audioScript = GetComponent<NPC_Audio>();
        // mouseOverColor is taken from shaderGlow only when that component exists; otherwise it
        // keeps its default.
        if (GetComponent<shaderGlow>()) {
            shaderGlowScript = GetComponent<shaderGlow>();
            mouseOverColor = shaderGlowScript.glowColor;
        }
    }

    /// <summary>
    /// Subscribes while enabled and unsubscribes when disabled, so a disabled object neither reacts
    /// to the static event nor stays referenced by it.
    /// </summary>
    void OnEnable() { NotificationsManager.ClickedOn += Selection; }
    void OnDisable() { NotificationsManager.ClickedOn -= Selection; }

    void Update() {
        if (rend == null) {
            return;
        }
        if (rend.isVisible && Input.GetMouseButton(0) && NotificationsManager.singleton.boxSelect) {
            // Only visible objects are tested. WorldToScreenPoint gives a bottom-left origin while
            // the selection rect uses a top-left origin, so y is flipped before Contains; e.g. on
            // a 1080-pixel screen, y 200 becomes 880.
            Vector3 screenPos = Camera.main.WorldToScreenPoint(transform.position);
            screenPos.y = NotificationsManager.InvertMouseY(screenPos.y);
            boxSelected = NotificationsManager.selection.Contains(screenPos);
            // Only a change in containment touches the shared list, so the acknowledge sound plays
            // once per entry into the box, not every frame.
            if (boxSelected != selected) {
                if (boxSelected && !(NotificationsManager.singleton.selectedGOList.Contains(this.gameObject))) {
                    NotificationsManager.singleton.selectedGOList.Add(this.gameObject);
                    if (audioScript != null) {
                        audioScript.PlayAcknowledge();
                    }
                }
                else if (!boxSelected && NotificationsManager.singleton.selectedGOList.Contains(this.gameObject)) {
                    NotificationsManager.singleton.selectedGOList.Remove(this.gameObject);
                }
                selected = boxSelected;
            }

        }
            
    }

    void Selection(List<GameObject> clickedGO) {
        bool bSel = false;
        if (clickedGO != null && clickedGO.Contains(this.gameObject)) {
            bSel = true;
        }

        if (bSel) {
            selected = true;
            if (selectionRing != null) {
                selectionRing.SetActive(true);
            }
            if (selectCam != null) {
                selectCam.SetActive(true);
            }
            if (healthbar != null) {
                healthbar.SetActive(true);
            }
            if (!boxSelected && audioScript != null) {
                audioScript.PlayAcknowledge();
            }
        }
        else {
            selected = false;
            boxSelected = false;
            if (selectionRing != null) {
                selectionRing.SetActive(false);
            }
            if (selectCam != null) {
                selectCam.SetActive(false);
            }
            if (healthbar != null) {
                healthbar.SetActive(false);
            }
        }
    }

    public void MassSelection(bool isSel) {
        if (isSel) {
            selected = true;
            if (selectionRing != null) {
                selectionRing.SetActive(true);
            }
            if (healthbar != null) {
                healthbar.SetActive(true);
            }
        }
        else {
            selected = false;
            if (selectionRing != null) {
                selectionRing.SetActive(false);
            }
            if (healthbar != null) {
                healthbar.SetActive(false);
            }
        }
    }
}
