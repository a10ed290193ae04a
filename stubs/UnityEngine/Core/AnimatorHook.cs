// Temporary: frame hook of Animator, written under issue 3.
namespace UnityEngine
{
    public partial class Animator : Behaviour { internal static void StepAll(float dt) { } }
}
