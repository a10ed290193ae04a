// Stand-in for UnityEngine.Canvas: a Behaviour whose enabled state shows or hides its UI; its render mode is kept,
// layout is not computed.
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode;

        /// <summary>
        /// This does nothing here. Unity brings the layout of every canvas up to date.
        /// </summary>
        public static void ForceUpdateCanvases() { }
    }
}
