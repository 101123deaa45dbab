// Stand-in for Unity's AssetBundle, SceneManager and SpriteAtlas. Bundles are plain text files (see README.md):
// a `.scene` bundle is a stand-in scene file that SceneFile builds; `voices.sound` lists `name [seconds]`, each an
// AudioClip of silence; `images.image` lists the sprite names of the SpriteAtlas `Atlas`, each a blank Sprite.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.U2D;

namespace UnityEngine
{
    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public class AssetBundle : Object
    {
        string path;
        readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>
        /// Returns a request that already holds the loaded bundle and whose isDone is already true.
        /// Unity instead loads the bundle over later frames.
        /// </summary>
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) => new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) };

        public static AssetBundle LoadFromFile(string path)
        {
            // A missing file gives null here, with a plain Debug.Log line. Unity also returns
            // null, but logs the failure as an error.
            if (!File.Exists(path)) { Debug.Log("Error: Unable to open archive file: " + path); return null; }
            var ab = new AssetBundle { path = path, name = Path.GetFileName(path) };
            var lines = File.ReadAllLines(path).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")).ToList();
            if (path.EndsWith(".sound"))
                foreach (var l in lines)
                {
                    var parts = l.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    ab.assets[parts[0]] = AudioClip.Silence(parts[0], parts.Length > 1 ? float.Parse(parts[1], CultureInfo.InvariantCulture) : 1f);
                }
            else if (path.EndsWith(".image"))
                ab.assets["Atlas"] = new SpriteAtlas { name = "Atlas", sprites = lines.Select(l => new Sprite { name = l }).ToList() };
            return ab;
        }

        /// <summary>
        /// For a .scene bundle this gives the bundle's own file path. Unity gives the asset paths
        /// of the scenes stored inside the bundle.
        /// </summary>
        public string[] GetAllScenePaths() => path.EndsWith(".scene") ? new[] { path } : new string[0];
        public T LoadAsset<T>(string name) where T : Object => assets.TryGetValue(name, out var a) ? a as T : null;
        /// <summary>
        /// Loads at once and returns a finished request, unlike Unity's asynchronous load.
        /// </summary>
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object => new AssetBundleRequest { asset = LoadAsset<T>(name) };
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (var a in assets.Values) a.destroyed = true;
            destroyed = true;
        }
    }

    // Builds a stand-in scene file: the first line names the root object's component; `path = value` sets a
    // serialized field; `+ Name = Type` adds another root object; `path += Type` adds a child holding that component;
    // `path &= Type` adds that component to the object at path itself; `path.name = Name` renames that object.
    // An object value `@path` is an object this file already built (the path as on the left of `=`); an asset value
    // (Sprite, AudioClip, ..., or each of a list of them) names a blank placeholder.
    public static class SceneFile
    {
        static List<GameObject> building;

        public static List<GameObject> Build(string file)
        {
            var roots = new List<GameObject>();
            var wasBuilding = building;
            building = roots;
            var built = new List<GameObject>();
            Engine.suspendLifeCycle++;
            string wasScene = Engine.buildingScene;
            Engine.buildingScene = file;
            try
            {
                foreach (var raw in File.ReadAllLines(file))
                {
                    var line = raw.Trim();
                    if (line.Length == 0 || line.StartsWith("#")) continue;
                    if (roots.Count == 0)
                    {
                        var type = FindType(line);
                        roots.Add(NewObject(type.Name, type, null, new List<Component>()));
                    }
                    else if (line.StartsWith("+ "))
                    {
                        var parts = line.Substring(2).Split('=', 2);
                        roots.Add(NewObject(parts[0].Trim(), FindType(parts[1].Trim()), null, new List<Component>()));
                    }
                    else if (line.Contains("&="))
                    {
                        var parts = line.Split("&=", 2);
                        var at = Resolve(roots, parts[0].Trim());
                        var go = at is GameObject g ? g : ((Component)at).gameObject;
                        var c = go.AddComponent(FindType(parts[1].Trim()));
                        Fill(c, Ancestors(go), 0);
                    }
                    else if (line.Contains("+="))
                    {
                        var parts = line.Split("+=", 2);
                        var at = Resolve(roots, parts[0].Trim());
                        var parent = at is GameObject g ? g : ((Component)at).gameObject;
                        var type = FindType(parts[1].Trim());
                        NewObject(type.Name, type, parent.transform, Ancestors(parent));
                    }
                    else
                    {
                        var parts = line.Split('=', 2);
                        var path = parts[0].Trim();
                        int dot = path.LastIndexOf('.');
                        var target = Resolve(roots, dot < 0 ? "" : path.Substring(0, dot), out var host);
                        SetField(target, dot < 0 ? path : path.Substring(dot + 1), parts[1].Trim(), host);
                    }
                }
            }
            finally { Engine.suspendLifeCycle--; Engine.buildingScene = wasScene; building = wasBuilding; }
            foreach (var r in roots) built.AddRange(r.transform.SelfAndDescendants().Select(t => t.gameObject));
            Engine.WakeAll(built);
            return roots;
        }

        public static Type FindType(string name)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                var t = asm.GetType(name);
                if (t != null) return t;
            }
            throw new Exception("SceneFile: no type " + name);
        }

        static List<Component> Ancestors(GameObject go)
        {
            var list = new List<Component>();
            for (var t = go.transform; t != null; t = t.parent) list.AddRange(t.gameObject.components.Skip(1));
            return list;
        }

        static GameObject NewObject(string name, Type type, Transform parent, List<Component> ancestors)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            if (type != null && type != typeof(GameObject) && !typeof(Transform).IsAssignableFrom(type))
            {
                var c = go.AddComponent(type);
                Fill(c, new List<Component>(ancestors) { c }, 0);
            }
            return go;
        }

        static bool IsAsset(Type t) => typeof(Object).IsAssignableFrom(t) && !typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject) && t != typeof(Object);

        // Fills serialized fields the way a saved Unity scene would.
        static void Fill(object obj, List<Component> ancestors, int depth, GameObject owner = null)
        {
            var go = (obj as Component)?.gameObject ?? owner;
            foreach (var f in Engine.Fields(obj.GetType()))
            {
                bool engineType = f.DeclaringType.Assembly == typeof(Object).Assembly;
                if (engineType ? !f.IsPublic || f.IsStatic || f.IsInitOnly : !Engine.IsSerialized(f, false)) continue;
                var ft = f.FieldType;
                var value = f.GetValue(obj);
                if (engineType && !typeof(Component).IsAssignableFrom(ft) && ft != typeof(GameObject)) continue;
                if (ft == typeof(string)) { if (value == null) f.SetValue(obj, ""); }
                else if (ft.IsArray) { if (value == null) f.SetValue(obj, Array.CreateInstance(ft.GetElementType(), 0)); }
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) { if (value == null) f.SetValue(obj, Activator.CreateInstance(ft)); }
                else if (value != null || depth > 12) continue;
                else if (ft == typeof(GameObject) && go != null) f.SetValue(obj, NewObject(f.Name, null, go.transform, ancestors));
                else if (typeof(Component).IsAssignableFrom(ft) && go != null && !ft.IsAbstract)
                {
                    var anc = typeof(Transform).IsAssignableFrom(ft) ? null : ancestors.FirstOrDefault(a => ft.IsInstanceOfType(a));
                    if (anc != null) { f.SetValue(obj, anc); continue; }
                    var child = NewObject(f.Name, ft, go.transform, ancestors);
                    f.SetValue(obj, child.GetComponent(ft));
                }
                else if (IsAsset(ft) && !ft.IsAbstract)
                    f.SetValue(obj, ft == typeof(AudioClip) ? AudioClip.Silence(f.Name, 1f) : (Object)Activator.CreateInstance(ft, true) is Object a ? Named(a, f.Name) : null);
                else if (!engineType && ft.IsClass && ft.IsSerializable && !typeof(Object).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                {
                    var inner = Activator.CreateInstance(ft);
                    Fill(inner, ancestors, depth + 1, go);
                    f.SetValue(obj, inner);
                }
            }
        }

        static Object Named(Object o, string name) { o.name = name; return o; }

        // A path of field names (or child object names, list indices, or at the top a root object's name) from the
        // first root. host: the object last passed, or for an element of a list of plain objects the child that
        // holds its objects.
        static object Resolve(List<GameObject> roots, string path) => Resolve(roots, path, out _);

        static object Resolve(List<GameObject> roots, string path, out GameObject host)
        {
            object at = roots[0];
            host = roots[0];
            if (path == "") return at;
            string field = "";
            foreach (var part in path.Split('.'))
            {
                object next = null;
                if (at is IList list && int.TryParse(part, out int index))
                {
                    next = list[index];
                    host = host.transform.Find(field + index)?.gameObject ?? host;
                }
                else if (at is GameObject g)
                {
                    foreach (var c in g.components)
                    {
                        var f = Engine.Fields(c.GetType()).FirstOrDefault(x => x.Name == part);
                        if (f != null) { next = f.GetValue(c); break; }
                    }
                    next = next ?? g.transform.Find(part)?.gameObject;
                    if (next == null && at == roots[0]) next = roots.FirstOrDefault(r => r.name == part);
                }
                else
                {
                    var f = Engine.Fields(at.GetType()).FirstOrDefault(x => x.Name == part);
                    next = f?.GetValue(at);
                    if (next == null && at is Component comp) next = comp.transform.Find(part)?.gameObject;
                }
                at = next ?? throw new Exception("SceneFile: no " + part + " in " + path);
                if (at is GameObject ag) host = ag;
                else if (at is Component ac) host = ac.gameObject;
                field = part;
            }
            return at;
        }

        static void SetField(object target, string name, string value, GameObject host)
        {
            if (name == "name" && (target is GameObject || target is Component) && !HasField(target, name))
            {
                ((target as Component)?.gameObject ?? (GameObject)target).name = value;
                return;
            }
            if (name == "parent" && (target is GameObject || target is Component) && !HasField(target, name))
            {
                Engine.TransformOf((Object)target).SetParent(Engine.TransformOf((Object)Resolve(building, value.Substring(1))), false);
                return;
            }
            if (target is Component tc && !HasField(tc, name)) target = tc.gameObject;
            if (!HasField(target, name)) name = "m_" + char.ToUpper(name[0]) + name.Substring(1);
            object owner = target;
            FieldInfo f = null;
            if (target is GameObject g)
            {
                foreach (var c in g.components)
                    if ((f = Engine.Fields(c.GetType()).FirstOrDefault(x => x.Name == name)) != null) { owner = c; break; }
            }
            else f = Engine.Fields(target.GetType()).FirstOrDefault(x => x.Name == name);
            if (f == null) throw new Exception("SceneFile: no field " + name + " on " + target);
            var go = (owner as Component)?.gameObject ?? target as GameObject ?? host;
            f.SetValue(owner, Parse(f.FieldType, value, f.Name, go));
        }

        static object Parse(Type t, string value, string fieldName, GameObject go)
        {
            var items = value.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();
            if (t == typeof(string)) return value;
            if (t.IsEnum) return Enum.Parse(t, value);
            if (t.IsPrimitive) return Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
            if (t.IsValueType)
            {
                var nums = items.Select(s => (object)float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                return Activator.CreateInstance(t, nums);
            }
            if (IsAsset(t) && !t.IsAbstract) return t == typeof(AudioClip) ? AudioClip.Silence(value, 1f) : Named((Object)Activator.CreateInstance(t, true), value);
            if (t == typeof(GameObject) || t == typeof(Object) || typeof(Component).IsAssignableFrom(t))
            {
                var prefab = value.StartsWith("@") ? Engine.TransformOf((Object)Resolve(building, value.Substring(1))).gameObject : Prefab(value);
                return t == typeof(GameObject) || t == typeof(Object) ? (object)prefab : prefab.GetComponent(t);
            }
            Type elem = t.IsArray ? t.GetElementType() : t.IsGenericType ? t.GetGenericArguments()[0] : null;
            if (elem == null) throw new Exception("SceneFile: cannot set " + fieldName);
            IList result;
            bool isObject = elem == typeof(GameObject) || typeof(Component).IsAssignableFrom(elem);
            if (isObject && items.Length == 1 && int.TryParse(items[0], out int count))
            {
                result = new List<object>();
                for (int i = 0; i < count; i++)
                {
                    var child = NewObject(fieldName + i, elem == typeof(GameObject) ? null : elem, go.transform, Ancestors(go));
                    result.Add(elem == typeof(GameObject) ? (object)child : child.GetComponent(elem));
                }
            }
            // A list of plain serializable objects by count: each filled as a scene would, its objects under a child
            // named after the field and its index.
            else if (!isObject && elem.IsClass && elem.IsSerializable && !typeof(Object).IsAssignableFrom(elem) && items.Length == 1 && int.TryParse(items[0], out int n))
            {
                result = new List<object>();
                for (int i = 0; i < n; i++)
                {
                    var inner = Activator.CreateInstance(elem);
                    Fill(inner, Ancestors(go), 1, NewObject(fieldName + i, null, go.transform, Ancestors(go)));
                    result.Add(inner);
                }
            }
            else result = items.Select(s => Parse(elem, s, fieldName, go)).ToList();
            if (t.IsArray)
            {
                var arr = Array.CreateInstance(elem, result.Count);
                for (int i = 0; i < result.Count; i++) arr.SetValue(result[i], i);
                return arr;
            }
            var list = (IList)Activator.CreateInstance(t);
            foreach (var o in result) list.Add(o);
            return list;
        }

        static bool HasField(object target, string name) =>
            (target is GameObject g ? g.components.Cast<object>() : new[] { target }).Any(c => Engine.Fields(c.GetType()).Any(x => x.Name == name));

        // A prefab: an object outside the scene holding that component, built the same way.
        static GameObject Prefab(string typeName)
        {
            bool was = Engine.buildingPrefab;
            Engine.buildingPrefab = true;
            try
            {
                var type = FindType(typeName);
                return NewObject(type.Name, type, null, new List<Component>());
            }
            finally { Engine.buildingPrefab = was; }
        }
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        internal List<Sprite> sprites = new List<Sprite>();
        /// <summary>
        /// Returns the atlas's own Sprite for that name, the same object on every call. Unity
        /// returns a new clone on each call.
        /// </summary>
        public Sprite GetSprite(string name) => sprites.FirstOrDefault(s => s.name == name);
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only Additive exists here, with the value 0. Unity also has Single, and there Additive is 1.
    /// </summary>
    public enum LoadSceneMode { Additive }

    public static class SceneManager
    {
        /// <summary>
        /// Builds the whole scene before returning an operation that is already done, whatever the
        /// mode. Unity loads the scene over later frames.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string path, LoadSceneMode mode)
        {
            Debug.Log("SceneManager.LoadSceneAsync  " + Path.GetFileName(path));
            SceneFile.Build(path);
            return new AsyncOperation();
        }

        /// <summary>
        /// Destroys the scene's root objects at once through Engine.DestroyNow. Unity unloads them
        /// over later frames.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string path)
        {
            foreach (var root in Engine.Roots().Where(g => g.scene == path).ToList()) Engine.DestroyNow(root);
            return new AsyncOperation();
        }
    }
}
