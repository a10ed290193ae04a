// Stand-in for Unity's mouse events on colliders: when the left button goes down (and the pointer is not over UI),
// OnMouseDown goes to the object of the collider under the mouse, seen from Camera.main.
namespace UnityEngine
{
    internal static class SendMouseEvents
    {
        internal static void DoSendMouseEvents()
        {
            if (!Input.GetMouseButtonDown(0) || Input.pointerOverUI) return;
            Camera cam = Camera.main;
            if (cam == null) return;
            RaycastHit hit;
            Ray ray = cam.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit, cam.farClipPlane - cam.nearClipPlane, cam.cullingMask & Physics.DefaultRaycastLayers))
                Engine.SendToObject(hit.collider.gameObject, "OnMouseDown");
        }
    }
}
