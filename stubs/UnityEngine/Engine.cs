// Stand-in for the Unity engine's player loop: the list of live objects, the life cycle (Awake, OnEnable, Start,
// Update, OnDisable, OnApplicationQuit), coroutines, Invoke, Destroy and Instantiate.
// One Step is one frame of 1/60 s of game time.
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
        static readonly List<(MonoBehaviour owner, string method, float at, float repeat)> invokes = new List<(MonoBehaviour, string, float, float)>();
        static readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static bool buildingPrefab;
        internal static string buildingScene;
        internal static int suspendLifeCycle;
        public static bool quitRequested;
        public static int frameCount;

        internal static void Register(GameObject go) => objects.Add(go);
        internal static IEnumerable<GameObject> AllObjects() => objects.Where(g => !g.destroyed).ToList();
        public static IEnumerable<GameObject> Roots() => AllObjects().Where(g => g.transform.parent == null);

        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(type, name)] = m;
        }

        internal static void Call(Component c, string name)
        {
            var m = Method(c.GetType(), name);
            if (m == null) return;
            try { m.Invoke(c, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        // Awake and OnEnable for a behaviour on an object that is (now) active in the hierarchy.
        static void Wake(Behaviour b)
        {
            if (suspendLifeCycle > 0 || b.destroyed || !b.go.activeInHierarchy) return;
            if (!b.awakened) { b.awakened = true; Call(b, "Awake"); }
            if (b.enabledValue && !b.enabledCalled && b.go.activeInHierarchy) { b.enabledCalled = true; Call(b, "OnEnable"); }
        }

        static void Sleep(Behaviour b)
        {
            if (!b.enabledCalled) return;
            b.enabledCalled = false;
            Call(b, "OnDisable");
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is Behaviour b) Wake(b);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.enabledValue) Wake(b); else Sleep(b);
        }

        public static void WakeAll(IEnumerable<GameObject> gos)
        {
            foreach (var go in gos.ToList())
                foreach (var c in go.components.ToArray())
                    if (c is Behaviour b) Wake(b);
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            foreach (var t in go.transform.SelfAndDescendants().ToList())
            {
                if (!t.go.activeSelfValue && t.go != go) continue;
                foreach (var c in t.go.components.ToArray())
                {
                    if (!(c is Behaviour b)) continue;
                    if (now) Wake(b);
                    else
                    {
                        Sleep(b);
                        if (b is MonoBehaviour mb) mb.StopAllCoroutines();
                    }
                }
            }
        }

        public static void Step()
        {
            Time.deltaTime = Time.timeScale / 60f;
            Time.unscaledTime += 1f / 60f;
            Time.time += Time.deltaTime;
            frameCount++;
            var behaviours = AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Behaviour>()).ToList();
            // As in Unity, a coroutine that waits on an AsyncOperation (a scene load) resumes when it completes, before
            // the new scene's objects start and update.
            var loaded = behaviours.OfType<MonoBehaviour>().SelectMany(mb => mb.coroutines).Where(co => !co.done && co.waitingOn is AsyncOperation && co.Ready()).ToList();
            foreach (var co in loaded) co.Step();
            foreach (var b in behaviours)
                if (!b.started && b.isActiveAndEnabled && b.awakened && !b.destroyed) { b.started = true; Call(b, "Start"); }
            foreach (var b in behaviours)
                if (b.started && b.isActiveAndEnabled && !b.destroyed) Call(b, "Update");
            foreach (var mb in behaviours.OfType<MonoBehaviour>())
                foreach (var co in mb.coroutines.ToArray())
                    if (!co.done && co.Ready() && !loaded.Contains(co)) co.Step();
            // An Invoke whose method name is not found on the owner is dropped silently here,
            // while Unity logs an error saying the method couldn't be called.
            foreach (var inv in invokes.ToArray())
            {
                if (Time.time < inv.at || !invokes.Contains(inv)) continue;
                invokes.Remove(inv);
                if (inv.owner == null) continue;
                if (inv.repeat >= 0) invokes.Add((inv.owner, inv.method, inv.at + Math.Max(inv.repeat, 1f / 60f), inv.repeat));
                // As Unity does, Invoke calls the method of that name that takes no parameters (there may be overloads).
                inv.owner.GetType().GetMethod(inv.method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(inv.owner, null);
            }
            foreach (var d in pendingDestroy.ToArray())
                if (Time.time >= d.at) { pendingDestroy.Remove(d); DestroyNow(d.obj); }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat) => invokes.Add((owner, method, Time.time + time, repeat));

        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            pendingDestroy.Add((obj, Time.time + t));
        }

        /// <summary>
        /// Unlike Unity, which calls OnDestroy on each destroyed MonoBehaviour that had been
        /// awakened, this stub never calls OnDestroy: destroying only runs OnDisable, stops
        /// coroutines and marks the objects and components destroyed.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                bool was = go.activeInHierarchy;
                foreach (var t in go.transform.SelfAndDescendants().Reverse().ToList())
                {
                    foreach (var c in t.go.components.ToArray())
                    {
                        if (c is Behaviour b)
                        {
                            if (was) Sleep(b);
                            if (b is MonoBehaviour mb) mb.StopAllCoroutines();
                        }
                        c.destroyed = true;
                    }
                    t.go.destroyed = true;
                }
                go.transform.parentValue?.children.Remove(go.transform);
                objects.RemoveAll(g => g.destroyed);
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b)
                {
                    Sleep(b);
                    if (b is MonoBehaviour mb) mb.StopAllCoroutines();
                }
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        /// <summary>
        /// Only OnApplicationQuit is called and a flag is set, and every object stays alive
        /// afterwards, whereas Unity then also disables and destroys the scene's objects, calling
        /// OnDisable and OnDestroy.
        /// </summary>
        public static void Quit()
        {
            foreach (var b in AllObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
                Call(b, "OnApplicationQuit");
            quitRequested = true;
        }

        internal static Transform TransformOf(Object o) => o is GameObject g ? g.transform : ((Component)o).transform;

        // Instantiate: a deep copy of the hierarchy; serialized fields are copied and references into the copied
        // hierarchy point at the copies.
        internal static Object Clone(Object original, Transform parent)
        {
            var srcRoot = TransformOf(original).gameObject;
            var map = new Dictionary<Object, Object>();
            suspendLifeCycle++;
            bool wasPrefab = buildingPrefab;
            buildingPrefab = false;
            string wasScene = buildingScene;
            buildingScene = parent != null ? parent.go.scene : srcRoot.isPrefab ? buildingScene : srcRoot.scene;
            GameObject rootCopy;
            try
            {
                rootCopy = CopyObject(srcRoot, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component sc) CopyFields(sc, (Component)pair.Value, map);
            }
            finally { suspendLifeCycle--; buildingPrefab = wasPrefab; buildingScene = wasScene; }
            rootCopy.name = srcRoot.name + "(Clone)";
            if (parent != null) rootCopy.transform.SetParent(parent, false);
            WakeAll(rootCopy.transform.SelfAndDescendants().Select(t => t.go));
            return map[original];
        }

        static GameObject CopyObject(GameObject src, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            copy.activeSelfValue = src.activeSelfValue;
            map[src] = copy;
            map[src.transform] = copy.transform;
            foreach (var c in src.components.Skip(1))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = copy;
                cc.name = copy.name;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in src.transform.children)
            {
                var cc = CopyObject(child.go, map);
                cc.transform.parentValue = copy.transform;
                copy.transform.children.Add(cc.transform);
            }
            return copy;
        }

        internal static bool IsSerialized(FieldInfo f, bool engineType) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType)
            && (engineType || f.IsPublic || f.GetCustomAttribute<SerializeField>() != null);

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Transform st)
            {
                var dt = (Transform)dst;
                dt.localPosition = st.localPosition; dt.localScale = st.localScale; dt.localRotation = st.localRotation;
                if (st is RectTransform sr && dt is RectTransform dr)
                { dr.sizeDelta = sr.sizeDelta; dr.anchorMin = sr.anchorMin; dr.anchorMax = sr.anchorMax; dr.pivot = sr.pivot; }
                return;
            }
            foreach (var f in Fields(src.GetType()))
            {
                bool engineType = f.DeclaringType.Assembly == typeof(Object).Assembly;
                if (f.DeclaringType == typeof(Component) || f.DeclaringType == typeof(Behaviour) || f.DeclaringType == typeof(MonoBehaviour)) continue;
                if (!IsSerialized(f, engineType)) continue;
                var value = CopyValue(f.GetValue(src), map, engineType);
                if (value != Skip) f.SetValue(dst, value);
            }
            if (src is Behaviour sb && dst is Behaviour db) db.enabledValue = sb.enabledValue;
        }

        static readonly object Skip = new object();

        static object CopyValue(object v, Dictionary<Object, Object> map, bool engineType)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map, engineType), i);
                    return arr;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) list.Add(CopyValue(e, map, engineType));
                    return list;
            }
            var type = v.GetType();
            if (type.IsValueType) return v;
            if (type.Namespace == "UnityEngine.Events" || type.BaseType?.Namespace == "UnityEngine.Events" || type.IsSerializable && !engineType)
            {
                var copy = Activator.CreateInstance(type, true);
                if (type.Namespace != "UnityEngine.Events" && type.BaseType?.Namespace != "UnityEngine.Events")
                    foreach (var f in Fields(type))
                        if (IsSerialized(f, false) && CopyValue(f.GetValue(v), map, false) is var fv && fv != Skip) f.SetValue(copy, fv);
                return copy;
            }
            return engineType ? v : Skip;
        }
    }
}
