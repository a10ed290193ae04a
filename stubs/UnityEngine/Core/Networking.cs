// Stand-in for the UnityEngine.Networking namespace (UNET), which a script imports without using anything from it.
namespace UnityEngine.Networking
{
    internal static class NamespaceMarker { }
}
