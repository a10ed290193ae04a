// Stand-in for UnityEngine.Canvas: a Behaviour whose enabled state shows or hides its UI; layout is not computed.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases() { }
    }
}
