// Temporary: frame hooks of parts written under issue 3.
namespace UnityEngine
{
    public static partial class Physics { internal static void Step(float dt) { } }
    public partial class NavMeshAgent : Behaviour { internal static void StepAll(float dt) { } }
    public partial class Animator : Behaviour { internal static void StepAll(float dt) { } }
}
