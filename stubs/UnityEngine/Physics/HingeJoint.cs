// Stand-in for UnityEngine.HingeJoint (Unity 5.x API): state only; nothing is held by the joint.
namespace UnityEngine
{
    public class HingeJoint : Component
    {
        public Vector3 axis = Vector3.right;
        public Vector3 anchor = Vector3.zero;
        public Rigidbody connectedBody;
    }
}
