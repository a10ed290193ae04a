// Stand-in for the Unity player's runtime: object registry, lifecycle messages by reflection, scene loading,
// prefabs as assets, Instantiate's deep copy, coroutines, Invoke and the frame loop. The host program drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<GameObject> built = new List<GameObject>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
        static int building;
        static bool makingAsset;
        static bool inFrame;
        static int pendingLevel = -1;

        /// <summary>Runs once a frame after Update (PUN's dispatch, for one).</summary>
        public static event Action AfterUpdate;
        /// <summary>Runs when the runtime is reset (tests), so other stand-ins clear their state.</summary>
        public static event Action OnReset;

        class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float time, repeat;
        }

        // ---------- scenes and prefabs (host side) ----------

        public static void RegisterScene(int index, string name, Action build)
        {
            scenes[index] = new KeyValuePair<string, Action>(name, build);
        }

        public static int SceneIndex(string name)
        {
            foreach (var s in scenes) if (s.Value.Key == name) return s.Key;
            return -1;
        }

        public static GameObject Prefab(string name, Action<GameObject> build)
        {
            bool was = makingAsset;
            makingAsset = true;
            try
            {
                GameObject g = new GameObject(name);
                build(g);
                Resources.Register(g);
                return g;
            }
            finally { makingAsset = was; }
        }

        /// <summary>Creates scene objects together: Awake/OnEnable run once the whole set exists.</summary>
        public static void Build(Action build)
        {
            building++;
            try { build(); }
            finally { EndBuild(); }
        }

        internal static void LoadLevel(int index)
        {
            if (!scenes.ContainsKey(index)) { Debug.LogError("Level " + index + " is not in the build."); return; }
            if (inFrame) pendingLevel = index;
            else DoLoad(index);
        }

        static void DoLoad(int index)
        {
            foreach (GameObject g in objects.Where(g => !g.destroyed && g.transform.parent == null && !g.keepOnLoad).ToList())
                DestroyGameObject(g);
            Application.loadedLevel = index;
            Application.loadedLevelName = scenes[index].Key;
            Time.levelLoadTime = Time.time;
            Build(scenes[index].Value);
            SendToAll("OnLevelWasLoaded", index);
        }

        public static void Reset()
        {
            building = 0;
            foreach (GameObject g in objects.Where(g => !g.destroyed && g.transform.parent == null).ToList()) DestroyGameObject(g);
            objects.Clear(); behaviours.Clear(); built.Clear(); destroyQueue.Clear(); coroutines.Clear(); invokes.Clear();
            building = 0; makingAsset = false; inFrame = false; pendingLevel = -1;
            Time.Reset();
            Input.Reset();
            Application.Reset();
            PlayerPrefs.DeleteAll();
            Debug.lines.Clear();
            if (OnReset != null) OnReset();
        }

        // ---------- registry ----------

        internal static void Register(GameObject g)
        {
            if (makingAsset) { g.asset = true; return; }
            objects.Add(g);
            if (building > 0) built.Add(g);
        }

        /// <summary>Every object of the loaded scenes, active or not (the host's eyes).</summary>
        public static IEnumerable<GameObject> Live() { return objects.Where(g => !g.destroyed).ToList(); }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject g in Live())
            {
                if (!g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (Component c in g.components.ToList())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        // ---------- lifecycle ----------

        static void EndBuild()
        {
            if (--building > 0) return;
            List<GameObject> list = built.ToList();
            built.Clear();
            foreach (GameObject g in list)
                if (!g.destroyed && g.activeInHierarchy) Activate(g);
        }

        internal static void ComponentAdded(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || c.gameObject.asset) return;
            behaviours.Add(b);
            if (building == 0 && c.gameObject.activeInHierarchy) ActivateBehaviour(b);
        }

        internal static void ChangeActivation(GameObject go, Action change)
        {
            List<GameObject> tree = go.SelfAndDescendants(true).ToList();
            List<bool> before = tree.Select(g => g.activeInHierarchy).ToList();
            change();
            if (building > 0 || go.asset) return;
            for (int i = 0; i < tree.Count; i++)
                if (before[i] && !tree[i].activeInHierarchy) Deactivate(tree[i]);
            for (int i = 0; i < tree.Count; i++)
                if (!before[i] && tree[i].activeInHierarchy) Activate(tree[i]);
        }

        static void Activate(GameObject g)
        {
            foreach (Component c in g.components.ToList())
            {
                if (!g.activeInHierarchy) return;
                if (c is Behaviour b && !b.destroyed) ActivateBehaviour(b);
            }
        }

        static void ActivateBehaviour(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b.enableCalled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.enableCalled = true;
                Call(b, "OnEnable");
            }
        }

        static void Deactivate(GameObject g)
        {
            foreach (Component c in g.components.ToList())
            {
                if (c is Behaviour b && b.enableCalled)
                {
                    b.enableCalled = false;
                    Call(b, "OnDisable");
                }
            }
            coroutines.RemoveAll(co => co.owner.gameObject == g);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (building > 0 || !b.awoken || b.destroyed || !b.gameObject.activeInHierarchy) return;
            if (b.enabled && !b.enableCalled) { b.enableCalled = true; Call(b, "OnEnable"); }
            else if (!b.enabled && b.enableCalled) { b.enableCalled = false; Call(b, "OnDisable"); }
        }

        static void RunStarts()
        {
            for (int i = 0; i < behaviours.Count; i++)
            {
                Behaviour b = behaviours[i];
                if (!b.started && b.awoken && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
        }

        static void CallAll(string method)
        {
            foreach (Behaviour b in behaviours.ToArray())
                if (b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy && HasMethod(b.GetType(), method))
                    Call(b, method);
        }

        // ---------- destroy ----------

        internal static void ScheduleDestroy(Object obj, float t)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void ProcessDestroys()
        {
            List<KeyValuePair<Object, float>> due = destroyQueue.Where(e => e.Value <= Time.time).ToList();
            destroyQueue.RemoveAll(e => e.Value <= Time.time);
            foreach (var e in due) DestroyNow(e.Key);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject g) DestroyGameObject(g);
            else if (obj is Transform) Debug.LogError("Can't destroy Transform component.");
            else if (obj is Component c) DestroyComponent(c);
            else obj.destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed) return;
            List<GameObject> tree = go.SelfAndDescendants(true).ToList();
            foreach (GameObject g in tree) if (g.activeInHierarchy) Deactivate(g);
            foreach (GameObject g in tree)
                foreach (Component c in g.components.ToList())
                    if (c is Behaviour b && b.awoken && !b.destroyed) Call(b, "OnDestroy");
            Transform parent = go.transform.parent;
            if (parent != null) parent.children.Remove(go.transform);
            go.transform.parentValue = null;
            foreach (GameObject g in tree)
            {
                g.destroyed = true;
                foreach (Component c in g.components) Forget(c);
                objects.Remove(g);
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                if (b.enableCalled) { b.enableCalled = false; Call(b, "OnDisable"); }
                if (b.awoken) Call(b, "OnDestroy");
            }
            c.gameObject.components.Remove(c);
            Forget(c);
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            coroutines.RemoveAll(co => co.owner == c);
            invokes.RemoveAll(e => e.owner == c);
        }

        // ---------- messages ----------

        static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

        static MethodInfo[] Methods(Type type, string name)
        {
            if (!methodCache.TryGetValue(type, out var byName))
                methodCache[type] = byName = new Dictionary<string, MethodInfo[]>();
            if (!byName.TryGetValue(name, out MethodInfo[] found))
            {
                List<MethodInfo> list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && !m.IsGenericMethodDefinition));
                byName[name] = found = list.ToArray();
            }
            return found;
        }

        internal static bool HasMethod(Type type, string name) { return Methods(type, name).Length > 0; }

        static MethodInfo Pick(MethodInfo[] methods, object[] args)
        {
            foreach (MethodInfo m in methods)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length != args.Length) continue;
                bool ok = true;
                for (int i = 0; i < ps.Length && ok; i++)
                    ok = args[i] == null ? !ps[i].ParameterType.IsValueType : ps[i].ParameterType.IsInstanceOfType(args[i]);
                if (ok) return m;
            }
            return methods.FirstOrDefault(m => m.GetParameters().Length == 0);
        }

        /// <summary>Calls a method found by name (its parameterless form too); returns what it returned.</summary>
        internal static object CallMethod(Component target, string name, object[] args, bool startCoroutine)
        {
            MethodInfo m = Pick(Methods(target.GetType(), name), args);
            if (m == null) return null;
            object result = null;
            try { result = m.Invoke(target, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            if (startCoroutine && result is IEnumerator routine && target is MonoBehaviour mb)
                StartCoroutine(mb, routine, null);
            return result;
        }

        static void Call(Component target, string name) { CallMethod(target, name, new object[0], true); }

        /// <summary>Sends a message to every MonoBehaviour on the object; true when one had the method.</summary>
        public static bool SendToObject(GameObject g, string method, params object[] args)
        {
            bool received = false;
            foreach (Component c in g.components.ToList())
            {
                if (c.destroyed || !(c is MonoBehaviour) || Pick(Methods(c.GetType(), method), args) == null) continue;
                received = true;
                CallMethod(c, method, args, true);
            }
            return received;
        }

        /// <summary>Sends a message to every MonoBehaviour of every active scene object.</summary>
        public static void SendToAll(string method, params object[] args)
        {
            foreach (GameObject g in Live())
                if (g.activeInHierarchy) SendToObject(g, method, args);
        }

        // ---------- coroutines and invokes ----------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, root = routine, methodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (true)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); moved = false; co.stack.Clear(); }
                if (!moved)
                {
                    if (co.stack.Count > 0) co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; coroutines.Remove(co); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.Wait(y);
                return;
            }
        }

        static void ResumeCoroutines(int phase)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done || !coroutines.Contains(co)) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { coroutines.Remove(co); continue; }
                if (co.Ready(phase)) Advance(co);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == owner && which(c)).ToList())
            {
                co.done = true;
                coroutines.Remove(co);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + time, repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(e => e.owner == owner && (method == null || e.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return invokes.Any(e => e.owner == owner && (method == null || e.method == method));
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.Where(e => e.time <= Time.time).ToList())
            {
                if (!invokes.Contains(e)) continue;
                if (e.repeat < 0f) invokes.Remove(e);
                else e.time += Mathf.Max(e.repeat, 0.0001f);
                if (!e.owner.destroyed) CallMethod(e.owner, e.method, new object[0], true);
            }
        }

        // ---------- the frame ----------

        public static void Frame() { Frame(Time.fixedDeltaTime); }

        public static void Frame(float dt)
        {
            inFrame = true;
            try
            {
                // Frame() with no argument passes fixedDeltaTime here, so those frames all get the
                // same dt, while a Unity frame's deltaTime follows the real time the frame took.
                Time.BeginFrame(dt);
                RunStarts();
                // Fixed steps run until fixedTime catches up with the frame's time, with no cap
                // like Unity's Time.maximumDeltaTime: if time has moved a second past fixedTime
                // and fixedDeltaTime is 0.02, about fifty FixedUpdate steps run in this one frame.
                while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
                {
                    Time.BeginFixedStep();
                    CallAll("FixedUpdate");
                    Physics.Step(Time.fixedDeltaTime);
                    ResumeCoroutines(Coroutine.FixedPhase);
                    Time.EndFixedStep();
                }
                RunStarts();
                SendMouseEvents.DoSendMouseEvents();
                CallAll("Update");
                NavMeshAgent.StepAll(Time.deltaTime);
                if (AfterUpdate != null) AfterUpdate();
                ResumeCoroutines(Coroutine.UpdatePhase);
                RunInvokes();
                Animator.StepAll(Time.deltaTime);
                CallAll("LateUpdate");
                // Nothing is rendered here, so WaitForEndOfFrame coroutines resume straight after
                // LateUpdate; Unity resumes them only after its cameras and GUI have rendered.
                ResumeCoroutines(Coroutine.EndOfFramePhase);
                ProcessDestroys();
                behaviours.RemoveAll(b => b.destroyed);
                Input.EndFrame();
            }
            finally { inFrame = false; }
            if (pendingLevel >= 0)
            {
                int level = pendingLevel;
                pendingLevel = -1;
                DoLoad(level);
            }
        }

        /// <summary>Runs frames until that much game time has passed.</summary>
        public static void Run(float seconds)
        {
            float end = Time.time + seconds - 1e-4f;
            while (Time.time < end && !Application.quitRequested) Frame();
        }

        // ---------- Instantiate ----------

        public static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent, Action<GameObject> beforeAwake)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone;
            building++;
            try
            {
                clone = CloneTree(source, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component c) Serialization.CopyFields(c, (Component)pair.Value, map);
                clone.name = source.name + "(Clone)";
                clone.keepOnLoad = false;
                if (parent != null) clone.transform.SetParent(parent, position.HasValue);
                if (position.HasValue) { clone.transform.position = position.Value; clone.transform.rotation = rotation.Value; }
                if (beforeAwake != null) beforeAwake(clone);
            }
            finally { EndBuild(); }
            return original is GameObject ? clone : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            GameObject g = new GameObject(src.name, src.transform is RectTransform ? new RectTransform() : new Transform());
            g.tag = src.tag;
            g.layer = src.layer;
            g.SetActiveSilently(src.activeSelf);
            map[src] = g;
            map[src.transform] = g.transform;
            foreach (Component c in src.components.Skip(1).ToList())
            {
                Component copy = (Component)Activator.CreateInstance(c.GetType());
                copy.gameObject = g;
                g.components.Add(copy);
                map[c] = copy;
                ComponentAdded(copy);
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform.parentValue = g.transform;
                g.transform.children.Add(cc.transform);
            }
            return g;
        }

        internal static void ApplySerializedDefaults(Component c) { Serialization.ApplyDefaults(c); }
    }
}
