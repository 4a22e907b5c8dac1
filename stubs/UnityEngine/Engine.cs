// Stand-in for the Unity engine's player loop: object registry, lifecycle messages, SendMessage, Instantiate, Destroy, coroutines, Invoke and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static int order;
        static int deferDepth;
        internal static bool inFrame;
        internal static string pendingScene;
        internal static float fixedAccumulator;

        sealed class Invocation
        {
            public MonoBehaviour Target;
            public string Method;
            public float Time;
        }

        internal static void Register(GameObject go)
        {
            go.order = ++order;
            objects.Add(go);
        }

        internal static void RegisterComponent(Component c)
        {
            components.Add(c);
            if (deferDepth > 0 && !IsEngineType(c.GetType())) InitSerializedDefaults(c);
        }

        internal static IEnumerable<GameObject> AllObjects() => objects.Where(g => !g.isDestroyed).ToList();

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            if (type == typeof(GameObject)) return AllObjects().Where(g => g.activeInHierarchy).Cast<Object>().ToList();
            return components.Where(c => !c.isDestroyed && type.IsInstanceOfType(c) && c.owner.activeInHierarchy).Cast<Object>().ToList();
        }

        /// <summary>Scene files create every object before any Awake runs: builders run deferred.</summary>
        internal static void BeginDefer() => deferDepth++;

        internal static void EndDefer()
        {
            if (--deferDepth > 0) return;
            foreach (GameObject g in objects.ToList())
                foreach (Component c in g.components.ToList()) Refresh(c);
        }

        internal static void SetActive(GameObject go, bool value)
        {
            go.activeSelfFlag = value;
            HierarchyChanged(go);
        }

        internal static void HierarchyChanged(GameObject go)
        {
            foreach (Transform t in go.transform.SelfAndDescendants())
            {
                GameObject g = t.gameObject;
                bool active = g.activeInHierarchy;
                foreach (Component c in g.components.ToList())
                {
                    if (!active && c is MonoBehaviour mb)
                        foreach (Coroutine co in mb.coroutines.ToList()) co.Stop();
                    Refresh(c);
                }
            }
        }

        /// <summary>Brings Awake/OnEnable/OnDisable in line with the object's state.</summary>
        internal static void Refresh(Component c)
        {
            if (deferDepth > 0 || c.isDestroyed) return;
            bool active = c.owner.activeInHierarchy;
            if (active && !c.awoken)
            {
                c.awoken = true;
                Message(c, "Awake");
                if (c.isDestroyed) return;
                active = c.owner.activeInHierarchy;
            }
            bool on = active && c.awoken && c.IsEnabledForEvents;
            if (on && !c.enabledCalled)
            {
                c.enabledCalled = true;
                Message(c, "OnEnable");
            }
            else if (!on && c.enabledCalled)
            {
                c.enabledCalled = false;
                Message(c, "OnDisable");
            }
        }

        static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition);
                if (found != null) break;
            }
            methods[key] = found;
            return found;
        }

        internal static bool HasMethod(Component c, string name) => FindMethod(c.GetType(), name, 0) != null;

        /// <summary>Calls a method by name; a returned IEnumerator runs as a coroutine.</summary>
        internal static object Call(Component c, string name, object arg, bool hasArg, out bool found)
        {
            // A receiver with no parameters may ignore the argument; one that needs more is not called.
            MethodInfo m = (hasArg ? FindMethod(c.GetType(), name, 1) : null) ?? FindMethod(c.GetType(), name, 0);
            found = m != null;
            if (m == null) return null;
            try
            {
                return m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException ?? ex);
            }
            catch (ArgumentException ex)
            {
                Debug.LogException(ex);
            }
            return null;
        }

        internal static void Message(Component c, string name) => Message(c, name, null, false);

        internal static bool Message(Component c, string name, object arg, bool hasArg)
        {
            object r = Call(c, name, arg, hasArg, out bool found);
            if (r is IEnumerator e && c is MonoBehaviour mb && !c.isDestroyed) StartCoroutine(mb, e, null);
            return found;
        }

        internal static void SendMessage(GameObject go, string name, object arg, bool hasArg, bool require)
        {
            if (go.isDestroyed || !go.activeInHierarchy) return;
            bool any = false;
            foreach (Component c in go.components.ToList())
                if (!c.isDestroyed && c is MonoBehaviour) any |= Message(c, name, arg, hasArg);
            if (!any && require) Debug.LogError("SendMessage " + name + " has no receiver! (" + go.name + ")");
        }

        // ---------------------------------------------------------------- Instantiate

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent, bool worldStays)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            deferDepth++;
            GameObject copy;
            try
            {
                copy = CloneHierarchy(src.transform, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component sc) CopyFields(sc, pair.Value, map);
                foreach (var pair in map)
                    if (pair.Value is Component dc) dc.AfterClone();
                Transform root = copy.transform;
                copy.name = src.name + "(Clone)";
                root.localScale = src.transform.localScale;
                if (parent != null)
                {
                    root.SetParent(parent, false);
                    root.localPosition = src.transform.localPosition;
                    root.localRotation = src.transform.localRotation;
                }
                else
                {
                    root.position = src.transform.position;
                    root.rotation = src.transform.rotation;
                }
                if (position.HasValue)
                {
                    root.position = position.Value;
                    root.rotation = rotation.Value;
                }
            }
            finally
            {
                deferDepth--;
            }
            if (deferDepth == 0)
                foreach (Transform t in copy.transform.SelfAndDescendants())
                    foreach (Component c in t.gameObject.components.ToList()) Refresh(c);
            return map[original];
        }

        static GameObject CloneHierarchy(Transform src, Dictionary<Object, Object> map)
        {
            GameObject s = src.gameObject;
            var g = new GameObject(s.name, true) { layer = s.layer, tag = s.tag };
            g.activeSelfFlag = s.activeSelfFlag;
            map[s] = g;
            foreach (Component c in s.components)
            {
                if (c.isDestroyed) continue;
                Component d = g.AddComponentInternal(c.GetType());
                if (c is Behaviour b) ((Behaviour)d).EnabledRaw = b.EnabledRaw;
                map[c] = d;
            }
            Transform t = g.transform;
            t.localPosition = src.localPosition;
            t.localRotation = src.localRotation;
            t.localScale = src.localScale;
            foreach (Transform child in src.children)
            {
                GameObject cg = CloneHierarchy(child, map);
                cg.transform.parentT = t;
                t.children.Add(cg.transform);
            }
            return g;
        }

        static bool IsEngineType(Type t) => t.Assembly == typeof(Engine).Assembly;

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
                    if (IsEngineType(t) || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) yield return f;
                }
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            if (src is Transform) return;
            foreach (FieldInfo f in SerializedFields(src.GetType()))
            {
                bool engine = IsEngineType(f.DeclaringType);
                if (!engine && !IsSerializable(f.FieldType)) continue;
                f.SetValue(dst, CopyValue(f.GetValue(src), map, depth, engine));
            }
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (IsEngineType(t)) return true;
            return !t.IsAbstract && !t.IsInterface && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType;
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth, bool engine)
        {
            switch (v)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object m) ? m : o;
                case string _:
                    return v;
                case Array a:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth, engine), i);
                    return na;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object e in l) nl.Add(CopyValue(e, map, depth, engine));
                    return nl;
                case Delegate _:
                    return v;
            }
            Type t = v.GetType();
            if (t.IsValueType || depth > 10) return v;
            if (!t.IsDefined(typeof(SerializableAttribute), false) && !engine) return v;
            object n = RuntimeHelpers.GetUninitializedObject(t);
            foreach (FieldInfo f in AllFields(t))
                f.SetValue(n, CopyValue(f.GetValue(v), map, depth + 1, engine || IsEngineType(t)));
            return n;
        }

        static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        /// <summary>
        /// A scene file never holds a null list, array, string or serializable class in a serialized
        /// field: the inspector writes empty ones. Components added while a scene is built get the same.
        /// </summary>
        static void InitSerializedDefaults(Component c)
        {
            foreach (FieldInfo f in SerializedFields(c.GetType()))
            {
                if (f.GetValue(c) != null || !IsSerializable(f.FieldType)) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(c, "");
                else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType) f.SetValue(c, Activator.CreateInstance(t));
                else if (t.IsClass && !typeof(Object).IsAssignableFrom(t)) f.SetValue(c, Activator.CreateInstance(t, true));
            }
        }

        // ---------------------------------------------------------------- Destroy

        internal static void ScheduleDestroy(Object obj, float delay) =>
            toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject go)
            {
                List<Transform> all = go.transform.SelfAndDescendants().ToList();
                foreach (Transform t in all)
                    foreach (Component c in t.gameObject.components.ToList())
                        if (c.enabledCalled)
                        {
                            c.enabledCalled = false;
                            Message(c, "OnDisable");
                        }
                foreach (Transform t in all)
                {
                    foreach (Component c in t.gameObject.components.ToList()) Kill(c);
                    t.gameObject.isDestroyed = true;
                }
                go.transform.parentT?.children.Remove(go.transform);
                go.transform.parentT = null;
                objects.RemoveAll(g => g.isDestroyed);
            }
            else if (obj is Component comp)
            {
                if (comp is Transform)
                {
                    Debug.LogError("Can't destroy Transform component of '" + comp.name + "'.");
                    return;
                }
                if (comp.enabledCalled)
                {
                    comp.enabledCalled = false;
                    Message(comp, "OnDisable");
                }
                Kill(comp);
                comp.owner.components.Remove(comp);
            }
            else obj.isDestroyed = true;
        }

        static void Kill(Component c)
        {
            if (c.isDestroyed) return;
            if (c is MonoBehaviour mb)
            {
                foreach (Coroutine co in mb.coroutines.ToList()) co.Stop();
                invocations.RemoveAll(i => i.Target == mb);
            }
            if (c.awoken) Message(c, "OnDestroy");
            c.isDestroyed = true;
            c.OnEngineDestroy();
        }

        // ---------------------------------------------------------------- Coroutines and Invoke

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (owner.isDestroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine, methodName);
            owner.coroutines.Add(co);
            coroutines.Add(co);
            co.Step();
            return co;
        }

        internal static void CoroutineEnded(Coroutine co)
        {
            co.Owner.coroutines.Remove(co);
            coroutines.Remove(co);
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToList())
                if (!co.Done && co.Ready()) co.Step();
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay) =>
            invocations.Add(new Invocation { Target = target, Method = method, Time = Time.time + delay });

        static void RunInvokes()
        {
            foreach (Invocation inv in invocations.ToList())
            {
                if (!invocations.Contains(inv) || Time.time < inv.Time) continue;
                invocations.Remove(inv);
                if (inv.Target.isDestroyed) continue;
                Message(inv.Target, inv.Method);
            }
        }

        // ---------------------------------------------------------------- Frame

        static void RunStarts()
        {
            foreach (Component c in components.ToList())
            {
                if (c.started || !(c is MonoBehaviour mb) || c.isDestroyed || !c.awoken || !mb.isActiveAndEnabled) continue;
                c.started = true;
                Message(c, "Start");
            }
        }

        static void RunMessage(string name)
        {
            foreach (Component c in components.ToList())
                if (c.started && !c.isDestroyed && c is MonoBehaviour mb && mb.isActiveAndEnabled && HasMethod(c, name))
                    Message(c, name);
        }

        internal static void RunFrame()
        {
            inFrame = true;
            Time.BeginFrame();
            Input.BeginFrame();
            RunStarts();
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                RunMessage("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }
            RunStarts();
            RunMessage("Update");
            foreach (Component c in components.ToList())
                if (!c.isDestroyed && c.IsEnabledForEvents && c.owner.activeInHierarchy) c.EngineUpdate();
            RunInvokes();
            RunCoroutines();
            RunMessage("LateUpdate");
            // OnGUI runs once a frame here, while Unity calls it several times a frame, once for
            // each GUI event such as Layout and Repaint.
            RunMessage("OnGUI");
            EndOfFrame();
            Input.EndFrame();
            inFrame = false;
        }

        static void EndOfFrame()
        {
            foreach (var pair in toDestroy.ToList())
            {
                if (pair.Value > Time.time) continue;
                toDestroy.Remove(pair);
                DestroyNow(pair.Key);
            }
            components.RemoveAll(c => c.isDestroyed);
            if (pendingScene != null)
            {
                string s = pendingScene;
                pendingScene = null;
                LoadSceneNow(s);
            }
        }

        internal static void LoadSceneNow(string name)
        {
            if (!UnityHost.scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject g in objects.Where(o => o.transform.parentT == null && !o.keepOnLoad).ToList()) DestroyNow(g);
            components.RemoveAll(c => c.isDestroyed);
            toDestroy.RemoveAll(p => Object.IsNull(p.Key));
            SceneManagement.SceneManager.activeScene = new SceneManagement.Scene(name);
            BeginDefer();
            try
            {
                build();
            }
            finally
            {
                EndDefer();
            }
        }

        internal static void Reset()
        {
            foreach (GameObject g in objects.Where(o => o.transform.parentT == null).ToList()) DestroyNow(g);
            objects.Clear();
            components.Clear();
            coroutines.Clear();
            invocations.Clear();
            toDestroy.Clear();
            pendingScene = null;
            deferDepth = 0;
            fixedAccumulator = 0;
        }

        internal static IEnumerable<Component> AllComponents() => components.Where(c => !c.isDestroyed);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        enum Wait { Frame, Scaled, Routine }

        internal readonly MonoBehaviour Owner;
        internal readonly IEnumerator Root;
        internal readonly string MethodName;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool Done;
        Wait wait;
        float until;
        int frame;
        Coroutine waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator root, string methodName)
        {
            Owner = owner;
            Root = root;
            MethodName = methodName;
            stack.Push(root);
        }

        internal void Stop()
        {
            Done = true;
            Engine.CoroutineEnded(this);
        }

        internal bool Ready()
        {
            switch (wait)
            {
                case Wait.Frame: return Time.frameCount > frame;
                case Wait.Scaled: return Time.time >= until - 1e-5f;
                default: return waitFor.Done && Time.frameCount > frame;
            }
        }

        internal void Step()
        {
            while (!Done)
            {
                IEnumerator top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    Stop();
                    return;
                }
                if (Done) return;
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                    {
                        Stop();
                        return;
                    }
                    continue;
                }
                frame = Time.frameCount;
                switch (top.Current)
                {
                    case WaitForSeconds w:
                        wait = Wait.Scaled;
                        until = Time.time + w.seconds;
                        return;
                    case Coroutine c:
                        wait = Wait.Routine;
                        waitFor = c;
                        return;
                    case IEnumerator e:
                        stack.Push(e);
                        continue;
                    // Any other yielded value waits exactly one frame here. In Unity, a
                    // WaitForEndOfFrame resumes later in the same frame, and a WaitForFixedUpdate
                    // resumes after the next physics step.
                    default:
                        wait = Wait.Frame;
                        return;
                }
            }
        }
    }
}
