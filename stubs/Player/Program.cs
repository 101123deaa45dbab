// Stand-in for the Unity player (the host program): loads the boot scene, runs frames of 1/60 s, and obeys typed
// commands, one a line, from standard input or a file, printing every Debug.Log line. See README.md.
//   Player [--data DIR] [COMMANDFILE]        DIR: Application.persistentDataPath (also PHONICS_DATA_PATH)
//   Player --save-tables SRCDIR OUTFILE      writes tables.dat from the JSON table sources with TableIO.Save
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Player
{
    static readonly List<string> log = new List<string>();

    static int Main(string[] args)
    {
        if (args.Length == 3 && args[0] == "--save-tables")
        {
            var tables = Directory.GetFiles(args[1], "*.json").OrderBy(f => f)
                .ToDictionary(f => Path.GetFileNameWithoutExtension(f), f => File.ReadAllText(f));
            Phonics.TableIO.Save(args[2], tables);
            Console.WriteLine("Player: wrote " + tables.Count + " tables to " + args[2]);
            return 0;
        }
        TextReader input = Console.In;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data") Application.persistentDataPath = args[++i];
            else input = new StreamReader(args[i]);
        }
        Debug.logged += line => { lock (log) log.Add(line); };
        SceneFile.Build(Path.Combine(AppContext.BaseDirectory, "Boot.scene"));
        Frames(1);
        string line;
        while (!Engine.quitRequested && (line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            try
            {
                if (!Run(line)) return 1;
            }
            catch (Exception e)
            {
                Console.WriteLine("Player: " + line + ": " + (e.InnerException ?? e).Message);
            }
            Frames(1);
        }
        if (!Engine.quitRequested) Application.Quit();
        return 0;
    }

    static void Frames(int n)
    {
        for (int i = 0; i < n && !Engine.quitRequested; i++) Engine.Step();
    }

    static bool Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string rest(int from) => string.Join(" ", words.Skip(from));
        switch (words[0])
        {
            case "wait":
                Frames((int)(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture) * 60));
                return true;
            case "waitfor":
                {
                    float limit = 30f;
                    var text = line.Substring(words[0].Length).Trim();
                    if (words.Length > 2 && float.TryParse(words[^1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var s))
                    { limit = s; text = text.Substring(0, text.Length - words[^1].Length).Trim(); }
                    for (int frame = 0; ; frame++)
                    {
                        lock (log)
                        {
                            int at = log.FindIndex(l => l.Contains(text));
                            if (at >= 0) { log.RemoveRange(0, at + 1); return true; }
                        }
                        if (frame >= limit * 60 || Engine.quitRequested)
                        {
                            Console.WriteLine("Player: waitfor failed: " + text);
                            return false;
                        }
                        Frames(1);
                    }
                }
            case "click":
                {
                    var go = Find(words[1]);
                    // No tap reaches an object in a hidden panel (UIBase hides the panel's root, the panel stays active).
                    for (var t = go.transform; t != null; t = t.parent)
                        if (HiddenPanel(t.gameObject)) throw new Exception("in a hidden panel: " + words[1]);
                    Click(go, words.Length > 2 ? words[2] : null, words.Skip(3).ToArray());
                    return true;
                }
            case "type":
                {
                    var field = Find(words[1]).GetComponent<InputField>();
                    field.text = rest(2);
                    field.onEndEdit.Invoke(field.text);
                    return true;
                }
            case "key":
                Input.keysDown.Add(Enum.Parse<KeyCode>(words[1]));
                Frames(1);
                Input.keysDown.Clear();
                return true;
            case "drag":
                Drag(Find(words[1]), Find(words[2]));
                return true;
            case "mic":
                Microphone.wavFile = words.Length > 1 && words[1] != "silence" ? Path.GetFullPath(words[1]) : null;
                return true;
            case "screen":
                foreach (var root in Engine.Roots().Where(r => r.activeInHierarchy)) Screen(root.transform, root.name);
                return true;
            case "quit":
                Application.Quit();
                return true;
        }
        Console.WriteLine("Player: unknown command: " + words[0]);
        return true;
    }

    static GameObject Find(string path)
    {
        var parts = path.Split('/');
        var root = Engine.Roots().FirstOrDefault(r => r.name == parts[0] && r.activeInHierarchy) ?? Engine.Roots().FirstOrDefault(r => r.name == parts[0]);
        var t = root?.transform;
        // A part NAME#N is the N-th (from 1) of the children that share that name. A PATH holds no spaces, so a
        // name's leading and trailing spaces are left out when matching.
        foreach (var part in parts.Skip(1))
        {
            int hash = part.LastIndexOf('#'), n = 1;
            string name = hash > 0 && int.TryParse(part.Substring(hash + 1), out n) ? part.Substring(0, hash) : part;
            t = t?.Cast<Transform>().Where(c => c.gameObject.name.Trim() == name).Skip(Math.Max(n, 1) - 1).FirstOrDefault();
        }
        if (t == null) throw new Exception("no object " + path);
        if (!t.gameObject.activeInHierarchy) throw new Exception("not active: " + path);
        return t.gameObject;
    }

    static PointerEventData Pointer(GameObject at) => new PointerEventData(null) { position = at.transform.position };

    static void Click(GameObject go, string method, string[] args)
    {
        // A disabled or non-interactable Button lets no tap through to the handler it is bound to, as in Unity.
        var button = go.GetComponent<Button>();
        if (button != null && (!button.enabled || !button.interactable))
        {
            Console.WriteLine("Player: the button does not take taps now: " + go.name);
            return;
        }
        if (method != null)
        {
            foreach (var c in go.GetComponents<MonoBehaviour>())
            {
                var m = c.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
                if (m == null) continue;
                var values = m.GetParameters().Select((p, i) => Arg(p.ParameterType, args[i])).ToArray();
                m.Invoke(c, values);
                return;
            }
            throw new Exception("no public " + method + " with " + args.Length + " argument(s) on " + go.name);
        }
        var toggle = go.GetComponent<Toggle>();
        if (button != null) { button.onClick.Invoke(); return; }
        // The toggle is flipped even when it is not interactable, unlike Unity, whose Toggle
        // ignores a tap then.
        if (toggle != null) { toggle.isOn = !toggle.isOn; return; }
        var e = Pointer(go);
        // Only handlers on the object itself get these events, unlike Unity, where the event
        // system sends each one to the nearest object up the parent chain that handles it,
        // starting from the topmost raycast target under the pointer.
        foreach (var h in go.GetComponents<IPointerDownHandler>()) h.OnPointerDown(e);
        foreach (var h in go.GetComponents<IPointerUpHandler>()) h.OnPointerUp(e);
        foreach (var h in go.GetComponents<IPointerClickHandler>()) h.OnPointerClick(e);
    }

    static object Arg(Type type, string value)
    {
        if (type == typeof(GameObject)) return Find(value);
        if (typeof(Component).IsAssignableFrom(type)) return Find(value).GetComponent(type);
        if (type.IsEnum) return Enum.Parse(type, value);
        return Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
    }

    static void Drag(GameObject go, GameObject target)
    {
        var e = Pointer(go);
        Input.mousePosition = e.position;
        foreach (var h in go.GetComponents<IPointerDownHandler>()) h.OnPointerDown(e);
        // Unity sends OnBeginDrag only once the pointer has moved past the drag threshold, and
        // OnDrag on each frame it moves. Here OnBeginDrag comes before any move and one OnDrag
        // jumps straight to the target. No IDropHandler on the target gets OnDrop, which Unity
        // sends on release.
        foreach (var h in go.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(e);
        Frames(1);
        e = Pointer(target);
        Input.mousePosition = e.position;
        foreach (var h in go.GetComponents<IDragHandler>()) h.OnDrag(e);
        Frames(1);
        foreach (var h in go.GetComponents<IEndDragHandler>()) h.OnEndDrag(e);
        foreach (var h in go.GetComponents<IPointerUpHandler>()) h.OnPointerUp(e);
    }

    // A panel (a component with IsShow) that answers false.
    static bool HiddenPanel(GameObject go)
    {
        foreach (var c in go.GetComponents<MonoBehaviour>())
        {
            var isShow = c.GetType().GetMethod("IsShow", Type.EmptyTypes);
            if (isShow != null && isShow.ReturnType == typeof(bool) && !(bool)isShow.Invoke(c, null)) return true;
        }
        return false;
    }

    // Each active object, not inside a hidden panel, that shows a Text, InputField, Toggle or Image sprite.
    static void Screen(Transform t, string path)
    {
        if (!t.gameObject.activeInHierarchy || HiddenPanel(t.gameObject)) return;
        var shown = new List<string>();
        foreach (var c in t.gameObject.GetComponents<Behaviour>())
        {
            if (!c.enabled) continue;
            if (c is Text text && !string.IsNullOrEmpty(text.text)) shown.Add("\"" + text.text.Replace("\n", "\\n") + "\"");
            if (c is InputField field) shown.Add("[" + field.text + "]");
            if (c is Toggle toggle) shown.Add(toggle.isOn ? "(on)" : "(off)");
            if (c is Image image && image.sprite != null) shown.Add("<" + image.sprite.name + ">");
        }
        if (shown.Count > 0) Console.WriteLine(path + "  " + string.Join("  ", shown));
        foreach (Transform child in t) Screen(child, path + "/" + child.gameObject.name);
    }
}
