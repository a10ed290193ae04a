// Stand-in for UnityEngine.EventSystems.EventSystem: the current one, the selected object, and whether the host points at UI.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static EventSystem active, detached;

        [EngineState] GameObject selected;

        static EventSystem() { Engine.OnReset += () => { Input.pointerOverUI = false; detached = null; }; }

        // The scene's enabled EventSystem; without one, a detached instance so the scripts' checks still work.
        public static EventSystem current
        {
            get
            {
                if (active != null && active.isActiveAndEnabled) return active;
                foreach (EventSystem e in FindObjectsOfType<EventSystem>())
                    if (e.enabled) return active = e;
                return detached ?? (detached = new EventSystem());
            }
            set { active = value; }
        }

        /// <summary>Host side: the pointer is over a UI element (or not); the scripts read it through IsPointerOverGameObject.</summary>
        public static bool pointerOverUI { get { return Input.pointerOverUI; } set { Input.pointerOverUI = value; } }

        public GameObject currentSelectedGameObject { get { return selected; } }

        public void SetSelectedGameObject(GameObject selected) { this.selected = selected; }

        public bool IsPointerOverGameObject() { return Input.pointerOverUI; }
        public bool IsPointerOverGameObject(int pointerId) { return Input.pointerOverUI; }
    }
}
