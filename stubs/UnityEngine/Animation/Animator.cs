// Stand-in for UnityEngine.Animator (Unity 5.x API): parameters, and the states the host gave it entered, left and timed each frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        static readonly List<Animator> all = new List<Animator>();

        public float speed = 1f;
        [EngineState] Vector3 deltaPositionValue;
        /// <summary>The controller's states, the first one the default state (the host adds them with AddState).</summary>
        public List<AnimatorState> states = new List<AnimatorState>();
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        [EngineState] readonly Dictionary<AnimatorState, StateMachineBehaviour[]> ownBehaviours = new Dictionary<AnimatorState, StateMachineBehaviour[]>();
        [EngineState] AnimatorState current;
        [EngineState] float elapsed;

        static Animator() { Engine.OnReset += () => all.Clear(); }

        public Animator() { all.Add(this); }

        /// <summary>Host side: adds a state of the controller (the first added is the default state).</summary>
        public AnimatorState AddState(string name, float length)
        {
            AnimatorState s = new AnimatorState { name = name, length = length };
            states.Add(s);
            return s;
        }

        // ---------- parameters ----------

        public void SetBool(string name, bool value) { parameters[name] = value; }
        /// <summary>
        /// Any name is accepted here, and one never set reads as false or 0; Unity warns when the
        /// controller has no parameter of that name.
        /// </summary>
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out object v) && v is float f ? f : 0f; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) && v is int i ? i : 0; }
        public void SetTrigger(string name) { parameters[name] = true; }
        public void ResetTrigger(string name) { parameters.Remove(name); }

        // ---------- states ----------

        // How far the current state's clip moved the root in the last frame (its rootMotion, in world space).
        public Vector3 deltaPosition { get { return deltaPositionValue; } }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorState s = current ?? DefaultState;
            if (s == null || layerIndex != 0) return new AnimatorStateInfo();
            return new AnimatorStateInfo(s.name, s.length, s == current ? elapsed : 0f);
        }

        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            return states.SelectMany(Behaviours).OfType<T>().FirstOrDefault();
        }

        AnimatorState DefaultState { get { return states.Count > 0 ? states[0] : null; } }

        AnimatorState Find(string name) { return name == null ? DefaultState : states.Find(s => s.name == name); }

        // This Animator's own instances of the state's behaviours (Unity gives each Animator its own).
        StateMachineBehaviour[] Behaviours(AnimatorState s)
        {
            if (!ownBehaviours.TryGetValue(s, out StateMachineBehaviour[] own))
                ownBehaviours[s] = own = s.behaviours.Select(b => b == null ? null : b.Copy()).ToArray();
            return own;
        }

        internal static void StepAll(float dt)
        {
            all.RemoveAll(a => a.destroyed);
            foreach (Animator a in all.ToList())
                if (!a.destroyed && a.isActiveAndEnabled && a.states.Count > 0) a.Step(dt);
        }

        void Step(float dt)
        {
            if (current == null) Enter(DefaultState);
            else
            {
                // Transitions switch states at once here, with none of the blend duration that
                // Unity's transitions can have.
                AnimatorState next = Transition();
                if (next != null) Switch(next);
            }
            AnimatorState playing = current;
            float before = elapsed, length = playing.length;
            elapsed += dt * speed;
            if (!playing.loop && before < length) FireEvents(before, Mathf.Min(elapsed, length), 0f, elapsed >= length);
            else if (playing.loop && length > 0f)
                for (float start = Mathf.Floor(before / length) * length; start < elapsed; start += length)
                    FireEvents(before, elapsed, start, false);
            if (destroyed || current != playing) return;
            AnimatorStateInfo info = GetCurrentAnimatorStateInfo(0);
            foreach (StateMachineBehaviour b in Behaviours(playing)) if (b != null) b.OnStateUpdate(this, info, 0);
            // deltaPosition comes from the state's constant rootMotion velocity, not from the
            // clip's root curves as in Unity.
            deltaPositionValue = transform.rotation * (playing.rootMotion * (dt * speed));
            // This stub never moves the transform; Unity applies root motion itself when
            // applyRootMotion is on and no OnAnimatorMove handler exists.
            Engine.SendToObject(gameObject, "OnAnimatorMove");
            if (current == playing && !playing.loop && elapsed >= length && !Held(playing))
            {
                AnimatorState after = Find(playing.nextState);
                if (after != null && after != playing) Switch(after);
            }
        }

        bool Held(AnimatorState s) { return s.boolParameter != null && GetBool(s.boolParameter); }

        AnimatorState Transition()
        {
            foreach (AnimatorState s in states)
                if (s != current && s.trigger != null && GetBool(s.trigger) && (s.fromState == null || s.fromState == current.name))
                {
                    parameters.Remove(s.trigger);
                    return s;
                }
            if (Held(current)) return null;
            foreach (AnimatorState s in states)
                if (s != current && Held(s)) return s;
            if (current.boolParameter != null)
            {
                AnimatorState after = Find(current.nextState);
                return after == current ? null : after;
            }
            return null;
        }

        // Sends the events whose time (clip start + event time) lies in [from, to), or [from, to] at the clip's end.
        void FireEvents(float from, float to, float clipStart, bool toEnd)
        {
            AnimatorState s = current;
            foreach (AnimatorState.Event e in s.events.ToList())
            {
                float t = clipStart + e.time;
                if (t < from || t > to || (t == to && !toEnd)) continue;
                if (current != s || destroyed) return;
                object[] args = e.parameter == null ? new object[0] : new[] { e.parameter };
                if (!Engine.SendToObject(gameObject, e.functionName, args))
                    Debug.LogError("'" + name + "' AnimationEvent '" + e.functionName + "' has no receiver!");
            }
        }

        void Switch(AnimatorState next)
        {
            AnimatorState was = current;
            AnimatorStateInfo info = GetCurrentAnimatorStateInfo(0);
            foreach (StateMachineBehaviour b in Behaviours(was)) if (b != null) b.OnStateExit(this, info, 0);
            if (current == was) Enter(next);
        }

        void Enter(AnimatorState s)
        {
            current = s;
            elapsed = 0f;
            AnimatorStateInfo info = GetCurrentAnimatorStateInfo(0);
            foreach (StateMachineBehaviour b in Behaviours(s)) if (b != null) b.OnStateEnter(this, info, 0);
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string name;
        readonly float time;

        internal AnimatorStateInfo(string name, float length, float time)
        {
            this.name = name;
            this.length = length;
            this.time = time;
        }

        public float length { get; }
        public float normalizedTime { get { return length > 0f ? time / length : time > 0f ? 1f : 0f; } }
        public bool IsName(string n) { return name != null && (n == name || n == "Base Layer." + name); }
    }
}
