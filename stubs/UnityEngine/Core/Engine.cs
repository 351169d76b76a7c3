// Stand-in for the Unity engine's player loop (no Unity counterpart as a class): object registry, Awake/OnEnable/Start/
// FixedUpdate/Update/LateUpdate/OnDisable/OnDestroy found by name and called as Unity does, coroutines, Invoke,
// deferred Destroy, Instantiate's copying, scenes and the keys fed by the program's start.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public static event Action AfterFixedUpdate, BeforeUpdate, AfterLateUpdate;
        public static float FrameTime = 1f / 60f;
        public static bool QuitRequested { get; internal set; }
        public static string PersistentDataPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CrabGame");

        internal static readonly List<Object> s_Objects = new List<Object>();
        static readonly List<MonoBehaviour> s_Live = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<(float at, Action act, object owner)> s_Timers = new List<(float, Action, object)>();
        static readonly List<Object> s_ToDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo[]> s_Methods = new Dictionary<(Type, string), MethodInfo[]>();
        internal static readonly Dictionary<string, Object> s_Resources = new Dictionary<string, Object>();

        internal static IEnumerable<Object> Objects
        {
            get
            {
                s_Objects.RemoveAll(o => o.m_Destroyed);
                return s_Objects.ToArray();
            }
        }
        internal static void Register(Object o) => s_Objects.Add(o);

        // ---- the program's start: frames, keys, resources, scenes, prefabs ----
        public static void PressKey(KeyCode key) => Input.Press(key);
        public static void HoldKey(KeyCode key, bool held) => Input.Hold(key, held);
        public static void AddResource(string path, Object asset) => s_Resources[path] = asset;
        public static void AddScene(string name, Action build) => SceneManager.s_Builders.Add((name, build));
        public static GameObject NewPrefab(string name)
        {
            var go = new GameObject(name);
            MoveToScene(go, 0);
            return go;
        }

        public static void Run(int frames) { for (int i = 0; i < frames && !QuitRequested; i++) Step(); }

        public static void Step()
        {
            Input.BeginFrame();
            Time.Advance(FrameTime);
            SceneManager.ProcessPending();
            RunStarts();
            while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time.s_FixedTime += Time.fixedDeltaTime;
                Time.inFixedTimeStep = true;
                RunStarts();
                Broadcast("FixedUpdate");
                Protect(AfterFixedUpdate);
                Time.inFixedTimeStep = false;
                ResumeCoroutines(w => w is WaitForFixedUpdate);
            }
            Protect(BeforeUpdate);
            RunStarts();
            Broadcast("Update");
            RunTimers();
            ResumeCoroutines(w => !(w is WaitForFixedUpdate || w is WaitForEndOfFrame));
            Broadcast("LateUpdate");
            Protect(AfterLateUpdate);
            ResumeCoroutines(w => w is WaitForEndOfFrame);
            FlushDestroy();
            Time.frameCount++;
        }

        static void Protect(Action a)
        {
            if (a == null) return;
            foreach (Action d in a.GetInvocationList())
                try { d(); } catch (Exception e) { Debug.LogException(e); }
        }

        public static void Reset()
        {
            foreach (var o in Objects.OfType<GameObject>().Where(g => g.transform.parent == null).ToArray()) DestroyNow(o);
            s_Objects.Clear(); s_Live.Clear(); s_Coroutines.Clear(); s_Timers.Clear(); s_ToDestroy.Clear(); s_Resources.Clear();
            SceneManager.ResetAll();
            Input.ResetAll();
            Time.ResetAll();
            FMOD.Studio.VCA.ResetAll();
            QuitRequested = false;
        }

        // ---- messages ----
        static MethodInfo[] Methods(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out var found)) return found;
            var list = new List<MethodInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition && !list.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition() || SameSignature(x, m)))
                        list.Add(m);
            return s_Methods[(type, name)] = list.ToArray();
        }
        static bool SameSignature(MethodInfo a, MethodInfo b) => a.GetParameters().Select(p => p.ParameterType).SequenceEqual(b.GetParameters().Select(p => p.ParameterType));

        internal static object CallReturning(MonoBehaviour mb, string name, object arg) { Call(mb, name, arg, true, out var r); return r; }
        internal static bool Call(MonoBehaviour mb, string name, object arg, bool allowArg) => Call(mb, name, arg, allowArg, out _);
        static bool Call(MonoBehaviour mb, string name, object arg, bool allowArg, out object result)
        {
            result = null;
            var ms = Methods(mb.GetType(), name);
            var m = allowArg ? ms.FirstOrDefault(x => x.GetParameters().Length == 1 && (arg == null ? !x.GetParameters()[0].ParameterType.IsValueType : x.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
                             ?? ms.FirstOrDefault(x => x.GetParameters().Length == 0)
                             : ms.FirstOrDefault(x => x.GetParameters().Length == 0);
            if (m == null) return false;
            try { result = m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return true;
        }

        static void Message(MonoBehaviour mb, string name)
        {
            var ms = Methods(mb.GetType(), name);
            var m = ms.FirstOrDefault(x => x.GetParameters().Length == 0);
            if (m == null) return;
            try
            {
                var r = m.Invoke(mb, null);
                // Any message that returns an IEnumerator starts as a coroutine here, including
                // Update and the other per-frame messages. Unity accepts a coroutine Start but
                // reports an error for an Update written as one.
                if (r is IEnumerator e && mb.gameObject != null && mb.gameObject.m_Live) StartCoroutine(mb, e, null);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }

        static void Broadcast(string name)
        {
            foreach (var mb in s_Live.ToArray())
                if (mb.m_EnableCalled && mb.m_Started && !mb.m_Destroyed) Message(mb, name);
        }
        static void RunStarts()
        {
            foreach (var mb in s_Live.ToArray())
                if (!mb.m_Started && mb.m_EnableCalled && !mb.m_Destroyed) { mb.m_Started = true; Message(mb, "Start"); }
        }

        // ---- lifecycle ----
        internal static int SceneForNewObjects() => SceneManager.ForNewObjects();

        internal static void Attach(GameObject go, Component c)
        {
            c.m_GameObject = go;
            if (c is Transform t) { go.m_Components.Insert(0, t); go.m_Transform = t; }
            else go.m_Components.Add(c);
            c.StandInAttached();
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return ReplaceTransform(go, type);
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && go.GetComponent(req) == null) AddComponent(go, req);
            var c = (Component)Activator.CreateInstance(type, true);
            FillSerialized(c, 0);
            Attach(go, c);
            if (go.m_Live) Activate(c);
            return c;
        }

        static Component ReplaceTransform(GameObject go, Type type)
        {
            var old = go.transform;
            if (old.GetType() == type) return old;
            var t = (Transform)Activator.CreateInstance(type, true);
            t.m_GameObject = go;
            go.m_Components[0] = t; go.m_Transform = t;
            t.localPosition = old.localPosition; t.localRotation = old.localRotation; t.localScale = old.localScale;
            t.m_Parent = old.m_Parent;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = t;
            foreach (var ch in old.m_Children) { ch.m_Parent = t; t.m_Children.Add(ch); }
            old.m_Destroyed = true;
            t.StandInAttached();
            return t;
        }

        static void Activate(Component c)
        {
            if (c.m_Destroyed || !(c is MonoBehaviour mb)) { c.m_Awoken = true; return; }
            if (!mb.m_Awoken) { mb.m_Awoken = true; Message(mb, "Awake"); }
            if (mb.enabled && !mb.m_EnableCalled && mb.gameObject.m_Live && !mb.m_Destroyed) Enable(mb);
        }
        static void Enable(MonoBehaviour mb)
        {
            mb.m_EnableCalled = true;
            if (!s_Live.Contains(mb)) s_Live.Add(mb);
            Message(mb, "OnEnable");
        }
        static void Disable(MonoBehaviour mb)
        {
            mb.m_EnableCalled = false;
            s_Live.Remove(mb);
            Message(mb, "OnDisable");
        }

        internal static void UpdateEnabled(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || !b.gameObject.m_Live || !mb.m_Awoken) return;
            if (b.enabled && !mb.m_EnableCalled) Enable(mb);
            else if (!b.enabled && mb.m_EnableCalled) Disable(mb);
        }

        internal static void UpdateActivation(GameObject go)
        {
            bool live = InScene(go) && go.activeInHierarchy;
            if (live != go.m_Live)
            {
                go.m_Live = live;
                foreach (var c in go.m_Components.ToArray())
                {
                    if (live) Activate(c);
                    else if (c is MonoBehaviour mb)
                    {
                        if (mb.m_EnableCalled) Disable(mb);
                        StopCoroutines(mb, x => true);
                    }
                }
            }
            foreach (var child in go.transform.m_Children.ToArray()) UpdateActivation(child.gameObject);
        }
        static bool InScene(GameObject go) { var h = go.transform.root.gameObject.m_SceneHandle; return h != 0 && h != SceneManager.LoadingHandle && !go.m_Destroyed; }

        internal static void MoveToScene(GameObject root, int handle)
        {
            root.m_SceneHandle = handle;
            UpdateActivation(root);
        }
        internal static int DontDestroyScene => SceneManager.DontDestroyHandle;

        internal static void WakeAsset(ScriptableObject so)
        {
            foreach (var name in new[] { "Awake", "OnEnable" })
            {
                var m = so.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                try { m?.Invoke(so, null); } catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            }
        }

        // ---- destroy ----
        internal static void DestroyAtEndOfFrame(Object o) { if (!s_ToDestroy.Contains(o)) s_ToDestroy.Add(o); }
        static void FlushDestroy()
        {
            while (s_ToDestroy.Count > 0)
            {
                var batch = s_ToDestroy.ToArray();
                s_ToDestroy.Clear();
                foreach (var o in batch) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (!Object.Alive(o)) return;
            switch (o)
            {
                case GameObject go:
                    if (go.m_Live) SetActiveForDestroy(go);
                    foreach (var child in go.transform.m_Children.ToArray()) DestroyNow(child.gameObject);
                    foreach (var c in go.m_Components.ToArray().Reverse()) DestroyComponent(c);
                    go.transform.m_Parent?.m_Children.Remove(go.transform);
                    go.m_Destroyed = true;
                    break;
                case Transform t:
                    Debug.LogError("A Transform goes only with its GameObject: destroy the GameObject instead.");
                    break;
                case Component c:
                    if (c is MonoBehaviour mb && mb.m_EnableCalled) Disable(mb);
                    DestroyComponent(c);
                    c.gameObject.m_Components.Remove(c);
                    break;
                default:
                    // Only OnDestroy is looked up for a ScriptableObject or other asset here.
                    // Unity calls a ScriptableObject's OnDisable before its OnDestroy.
                    var m = o.GetType().GetMethod("OnDestroy", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                    try { m?.Invoke(o, null); } catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
                    o.m_Destroyed = true;
                    break;
            }
        }
        static void SetActiveForDestroy(GameObject go)
        {
            go.m_Live = false;
            foreach (var c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && mb.m_EnableCalled) Disable(mb);
        }
        static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (mb.m_EnableCalled) Disable(mb);
                StopCoroutines(mb, x => true);
                CancelInvoke(mb);
                if (mb.m_Awoken) Message(mb, "OnDestroy");
            }
            c.StandInDestroyed();
            c.m_Destroyed = true;
        }

        // ---- find ----
        internal static IEnumerable<Object> Find(Type type, bool includeInactive)
        {
            foreach (var o in Objects)
            {
                if (!type.IsInstanceOfType(o)) continue;
                var go = o as GameObject ?? (o as Component)?.gameObject;
                if (go == null) { if (o is ScriptableObject) yield return o; continue; }
                if (!InScene(go)) continue;
                if (includeInactive || go.m_Live) yield return o;
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (owner.gameObject == null || !owner.gameObject.m_Live)
            {
                Debug.LogError($"StartCoroutine on '{owner.name}': its GameObject is inactive, so the coroutine doesn't start.");
                return null;
            }
            var co = new Coroutine { m_Owner = owner, m_Root = routine, m_MethodName = methodName };
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                var top = co.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (co.m_Done) return;
                if (!more)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                var y = top.Current;
                switch (y)
                {
                    case CustomYieldInstruction cy:
                        if (!cy.keepWaiting) continue;
                        co.m_Waiting = cy; return;
                    case IEnumerator nested:
                        co.m_Stack.Push(nested); continue;
                    case WaitForSeconds w:
                        co.m_Waiting = w; co.m_WaitUntil = Time.time + w.m_Seconds; return;
                    case Coroutine other:
                        if (other.m_Done) continue;
                        co.m_Waiting = other; return;
                    case AsyncOperation op:
                        if (op.isDone) continue;
                        co.m_Waiting = op; return;
                    default:
                        co.m_Waiting = y; return;
                }
            }
        }
        static void Finish(Coroutine co) { co.m_Done = true; s_Coroutines.Remove(co); }

        static void ResumeCoroutines(Func<object, bool> phase)
        {
            foreach (var co in s_Coroutines.ToArray())
            {
                if (co.m_Done || !phase(co.m_Waiting)) continue;
                bool ready = co.m_Waiting switch
                {
                    WaitForSeconds _ => Time.time >= co.m_WaitUntil,
                    CustomYieldInstruction cy => !cy.keepWaiting,
                    Coroutine other => other.m_Done,
                    AsyncOperation op => op.isDone,
                    _ => true,
                };
                if (ready) { co.m_Waiting = null; Advance(co); }
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var co in s_Coroutines.ToArray())
                if (co.m_Owner == (object)owner && which(co)) Finish(co);
        }

        // ---- invokes and timers ----
        internal static void After(float seconds, Action act) => s_Timers.Add((Time.time + seconds, act, null));
        internal static void AddInvoke(MonoBehaviour mb, string name, float time)
            => s_Timers.Add((Time.time + time, () => Call(mb, name, null, false), mb));
        internal static void CancelInvoke(MonoBehaviour mb) => s_Timers.RemoveAll(t => t.owner == (object)mb);
        static void RunTimers()
        {
            foreach (var t in s_Timers.ToArray())
            {
                if (t.at > Time.time || !s_Timers.Contains(t)) continue;
                s_Timers.Remove(t);
                if (t.owner is MonoBehaviour mb && (!Object.Alive(mb) || !mb.gameObject.m_Live)) continue;
                try { t.act(); } catch (Exception e) { Debug.LogException(e); }
            }
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (!Object.Alive(original)) throw new ArgumentException("Instantiate was given no object to copy (null or destroyed).");
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            if (original is GameObject || original is Component)
            {
                var srcRoot = original as GameObject ?? ((Component)original).gameObject;
                var copy = CloneTree(srcRoot, map);
                foreach (var kv in map.ToArray())
                    if (kv.Key is Component src && !(src is Transform && src.GetType() == typeof(Transform)))
                        CopyFields(src, kv.Value, map, typeof(Component));
                copy.name = srcRoot.name + "(Clone)";
                var t = copy.transform;
                if (parent != null)
                {
                    t.m_Parent = parent; parent.m_Children.Add(t);
                    if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
                    else if (worldSpace) { t.position = srcRoot.transform.position; t.rotation = srcRoot.transform.rotation; }
                }
                else
                {
                    copy.m_SceneHandle = SceneManager.ForNewObjects();
                    if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
                }
                foreach (var c in map.Values.OfType<Component>()) c.StandInAttached();
                UpdateActivation(copy);
                return map[original];
            }
            var clone = (Object)NewInstance(original.GetType());
            CopyFields(original, clone, map, typeof(Object));
            clone.name = original.name + "(Clone)";
            if (clone is ScriptableObject so) WakeAsset(so);
            return clone;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src);
            map[src] = go;
            foreach (var c in src.m_Components)
            {
                var n = (Component)NewInstance(c.GetType());
                n.m_GameObject = go;
                if (n is Transform nt)
                {
                    go.m_Transform = nt;
                    var st = (Transform)c;
                    nt.localPosition = st.localPosition; nt.localRotation = st.localRotation; nt.localScale = st.localScale;
                }
                if (n is Behaviour nb) nb.enabled = ((Behaviour)c).enabled;
                go.m_Components.Add(n);
                map[c] = n;
            }
            foreach (var child in src.transform.m_Children)
            {
                var cc = CloneTree(child.gameObject, map);
                cc.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(cc.transform);
            }
            return go;
        }

        static object NewInstance(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        static bool IsStandIn(Type t) => t.Assembly == typeof(Object).Assembly;

        static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsLiteral || f.IsNotSerialized) return false;
            if (IsStandIn(f.DeclaringType)) return !f.IsInitOnly || f.FieldType.IsValueType || !typeof(Delegate).IsAssignableFrom(f.FieldType);
            if (f.IsInitOnly) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null && f.GetCustomAttribute<SerializeReference>() == null) return false;
            // A [SerializeReference] field whose type is an interface or abstract class fails the
            // check below, so Instantiate leaves it out. Unity serializes such a field together
            // with the object it holds.
            return SerializableType(f.FieldType);
        }
        static bool SerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Arrays of arrays, lists of lists and multidimensional arrays all pass this check, so
            // Instantiate copies them. Unity serializes none of these.
            if (t.IsArray) return SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || typeof(IEnumerable).IsAssignableFrom(t)) return false;
            if (typeof(YieldInstruction).IsAssignableFrom(t)) return false; // Unity never serializes a Coroutine, wait or AsyncOperation
            return IsStandIn(t) || t.IsSerializable && t.Namespace != "System";
        }

        // As Unity's serializer does: serialized strings, arrays, lists and [Serializable] class fields are never null.
        internal static void FillSerialized(object o, int depth)
        {
            if (depth > 7) return;
            for (var t = o.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                if (IsStandIn(t) && !t.IsSerializable) continue;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f) || f.GetValue(o) != null || f.FieldType.IsValueType) continue;
                    var ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(o, "");
                    else if (ft.IsArray) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(ft));
                    else if (!typeof(Object).IsAssignableFrom(ft) && SerializableType(ft) && !ft.IsAbstract)
                    {
                        var v = NewInstance(ft);
                        f.SetValue(o, v);
                        FillSerialized(v, depth + 1);
                    }
                }
            }
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, Type stopAt, int depth = 0)
        {
            for (var t = src.GetType(); t != null && t != stopAt && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Transform) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Object)) continue;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f)) f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            // A null field stays null in the copy. For a field without [SerializeReference],
            // Unity's serializer would give the copy an empty string, an empty array or list, or a
            // new instance of the class.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || depth > 10) return v;
            if (v is Array a)
            {
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) n.Add(CopyValue(e, map, depth + 1));
                return n;
            }
            if (v is Delegate || v is IDictionary || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(HashSet<>)) return v;
            if (t.IsValueType && !HasReferences(t)) return v;
            // The copy takes the value's runtime type, and each field gets its own copy even when
            // two fields share one object. Unity copies a plain serialized field as its declared
            // type and drops a subclass's extra data, while a [SerializeReference] field keeps
            // both the runtime type and the sharing.
            var copy = t.IsValueType ? RuntimeHelpers.GetUninitializedObject(t) : NewInstance(t);
            CopyFields(v, copy, map, typeof(object), depth + 1);
            if (v is Events.UnityEventBase ev) ((Events.UnityEventBase)copy).CopyCalls(ev, map);
            return copy;
        }
        static bool HasReferences(Type t) => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Any(f => !f.FieldType.IsPrimitive && !f.FieldType.IsEnum && (!f.FieldType.IsValueType || HasReferences(f.FieldType)));
    }
}

// Engine namespaces src/ names only in `using` lines: one marker each so the namespace exists.
namespace UnityEngine.PlayerLoop { internal static class PlayerLoopNamespace { } }
namespace UnityEngine.UIElements { internal static class UIElementsNamespace { } }
