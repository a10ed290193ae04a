// Stand-in for a state of an Animator Controller (an asset, so the host builds it; clones share it): length, what enters and leaves it, behaviours, events.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimatorState
    {
        public class Event
        {
            public float time;
            public string functionName;
            public object parameter;
        }

        public string name;
        /// <summary>Seconds the clip lasts at speed 1.</summary>
        public float length;
        /// <summary>The root's velocity the clip carries, in the object's local space at speed 1 (root motion).</summary>
        public Vector3 rootMotion;
        /// <summary>A looping state plays until something leaves it; otherwise it goes to nextState when done.</summary>
        public bool loop;
        /// <summary>Setting this trigger enters the state from any other state (the trigger is consumed).</summary>
        public string trigger;
        /// <summary>When set, the trigger enters the state only from this state (else the trigger waits, as in Unity).</summary>
        public string fromState;
        /// <summary>This bool parameter true enters the state (unless the current state is held by its own bool); false leaves it.</summary>
        public string boolParameter;
        /// <summary>Where the state goes when it leaves or ends; null is the default state.</summary>
        public string nextState;
        /// <summary>The behaviours as the controller asset holds them; every Animator makes its own copies.</summary>
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        public List<Event> events = new List<Event>();

        /// <summary>Host side: the trigger that enters the state.</summary>
        public AnimatorState EnteredBy(string triggerName) { trigger = triggerName; return this; }
        /// <summary>Host side: the trigger enters the state only from that state (a transition from it, not from Any State).</summary>
        public AnimatorState From(string state) { fromState = state; return this; }
        /// <summary>Host side: the bool that holds the state (true enters, false leaves to nextState).</summary>
        public AnimatorState While(string boolName) { boolParameter = boolName; return this; }
        /// <summary>Host side: the state goes to next (not the default state) when it leaves or ends.</summary>
        public AnimatorState Then(string next) { nextState = next; return this; }
        public AnimatorState Looping() { loop = true; return this; }
        public AnimatorState Add(StateMachineBehaviour behaviour) { behaviours.Add(behaviour); return this; }
        /// <summary>Host side: at that many seconds into the clip, functionName(parameter) is sent to the Animator's object.</summary>
        public AnimatorState AddEvent(float time, string functionName, object parameter = null)
        {
            events.Add(new Event { time = time, functionName = functionName, parameter = parameter });
            return this;
        }
    }
}
