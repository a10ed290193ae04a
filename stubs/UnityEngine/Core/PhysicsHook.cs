// Temporary: frame hook of Physics, written under issue 3.
namespace UnityEngine
{
    public static partial class Physics { internal static void Step(float dt) { } }
}
