// Temporary: frame hook of NavMeshAgent, written under issue 3.
namespace UnityEngine
{
    public partial class NavMeshAgent : Behaviour { internal static void StepAll(float dt) { } }
}
