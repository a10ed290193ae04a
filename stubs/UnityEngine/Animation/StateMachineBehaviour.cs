// Stand-in for UnityEngine.StateMachineBehaviour and ScriptableObject: script objects on Animator states, called as the state is entered, updated and left.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject o = (ScriptableObject)Activator.CreateInstance(type, true);
            Serialization.ApplyDefaults(o);
            return o;
        }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }

        // A copy of this behaviour's serialized fields, as an Animator makes from its controller asset.
        internal StateMachineBehaviour Copy()
        {
            StateMachineBehaviour copy = (StateMachineBehaviour)CreateInstance(GetType());
            Serialization.CopyFields(this, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
            return copy;
        }
    }
}
