// Stand-in of the Unity editor's stored prefabs and scenes: builds objects from a plain text
// description (the format is in README), then fills every serialized UnityEngine.Object field the
// description leaves unset with a fresh blank child (or blank asset) named after the field.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serialized
    {
        public static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized) return false;
            return (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) && IsSerializable(f.FieldType, true);
        }
        /// <summary>What Unity keeps: plain values, strings, objects, [Serializable] classes, and
        /// one-dimensional arrays and lists of them.</summary>
        static bool IsSerializable(Type t, bool outer)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (outer && t.IsArray && t.GetArrayRank() == 1) return IsSerializable(t.GetElementType(), false);
            if (outer && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0], false);
            if (t.IsValueType && t.Namespace != null && t.Namespace.StartsWith("UnityEngine")) return true;
            if (typeof(Events.UnityEventBase).IsAssignableFrom(t)) return true;
            return !t.IsArray && !t.IsGenericType && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t);
        }
        public static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f)) yield return f;
        }
    }

    public static class Description
    {
        class Node
        {
            public int indent; public string name, tag; public bool inactive; public int layer;
            public List<string> comps = new List<string>();
            public string bind;
            public List<string> settings = new List<string>();
            public List<Node> children = new List<Node>();
        }

        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        public static Type FindType(string name)
        {
            if (types.TryGetValue(name, out var t)) return t;
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] all;
                try { all = a.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types.Where(x => x != null).ToArray(); }
                t = all.FirstOrDefault(x => x.FullName == name) ?? all.FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
                if (t != null) break;
            }
            if (t == null) throw new Exception("Description: no component type " + name);
            return types[name] = t;
        }

        static List<Node> Parse(string text, string source)
        {
            var roots = new List<Node>();
            var stack = new List<Node>();
            foreach (var raw in text.Replace("\r", "").Split('\n'))
            {
                var trimmed = raw.Trim();
                if (trimmed.Length == 0 || trimmed.StartsWith("#")) continue;
                int indent = raw.Length - raw.TrimStart().Length;
                while (stack.Count > 0 && stack[stack.Count - 1].indent >= indent) stack.RemoveAt(stack.Count - 1);
                if (trimmed.StartsWith("."))
                {
                    if (stack.Count == 0) throw new Exception(source + ": setting without object: " + trimmed);
                    stack[stack.Count - 1].settings.Add(trimmed.Substring(1));
                    continue;
                }
                var n = new Node { indent = indent };
                string head = trimmed, rest = "";
                int arrow = head.IndexOf("->", StringComparison.Ordinal);
                if (arrow >= 0) { n.bind = head.Substring(arrow + 2).Trim(); head = head.Substring(0, arrow).Trim(); }
                int colon = head.IndexOf(':');
                if (colon >= 0) { rest = head.Substring(colon + 1); head = head.Substring(0, colon); }
                var words = head.Trim().Split(' ').Where(w => w.Length > 0).ToList();
                n.name = words[0].Replace("%20", " ");
                foreach (var w in words.Skip(1))
                {
                    if (w.StartsWith("#")) n.tag = w.Substring(1);
                    else if (w == "!inactive") n.inactive = true;
                    else if (w.StartsWith("layer=")) n.layer = int.Parse(w.Substring(6));
                }
                n.comps = rest.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                if (stack.Count == 0) roots.Add(n); else stack[stack.Count - 1].children.Add(n);
                stack.Add(n);
            }
            return roots;
        }

        class Pending { public GameObject go; public string setting; public List<GameObject> roots; }

        /// <summary>Builds the described objects, without running any message (the caller does).</summary>
        public static List<GameObject> Build(string text, string source, bool asset)
        {
            var nodes = Parse(text, source);
            var made = new List<GameObject>();
            var pending = new List<Pending>();
            var built = new List<Component>();
            bool was = Engine.Building;
            var outer_set = explicit_set;
            explicit_set = new HashSet<(Component, string)>();
            Engine.Building = true;
            try
            {
                foreach (var n in nodes) made.Add(Make(n, null, pending, built, asset));
                // Values first, then the blank objects for what is left unset, then the buttons' calls.
                foreach (var p in pending) { p.roots = made; if (!p.setting.Contains("->")) Apply(p); }
                foreach (var c in built) Fill(c, 0);
                foreach (var p in pending) if (p.setting.Contains("->")) Apply(p);
            }
            finally { Engine.Building = was; explicit_set = outer_set; }
            return made;
        }

        static GameObject Make(Node n, Transform parent, List<Pending> pending, List<Component> built, bool asset)
        {
            var go = new GameObject(n.name);
            go.is_asset = asset;
            go.active_self = !n.inactive;
            if (n.tag != null) go.tag = n.tag;
            go.layer = n.layer;
            if (parent != null) { go.transform._parent = parent; parent.children.Add(go.transform); go.scene = parent.gameObject.scene; }
            foreach (var c in n.comps) built.Add(go.AddComponent(FindType(c)));
            // A button draws itself with an image, as Unity's standard button does.
            if (go.GetComponent<UI.Button>() != null && go.GetComponent<UI.Image>() == null) go.AddComponent<UI.Image>();
            foreach (var s in n.settings) pending.Add(new Pending { go = go, setting = s });
            if (n.bind != null) pending.Add(new Pending { go = go, setting = "-> " + n.bind });
            foreach (var ch in n.children) Make(ch, go.transform, pending, built, asset);
            return go;
        }

        // ---- settings ---------------------------------------------------------------------
        /// <summary>A field, or a settable property, of one of the object's components.</summary>
        class Member
        {
            public Component comp; public FieldInfo fi; public PropertyInfo pi;
            public Type type { get { return fi != null ? fi.FieldType : pi.PropertyType; } }
            public object Get() { return fi != null ? fi.GetValue(comp) : pi.GetValue(comp); }
            public void Set(object v) { if (fi != null) fi.SetValue(comp, v); else pi.SetValue(comp, v); }
        }

        static Member FindField(GameObject go, string name)
        {
            string comp = null;
            int dot = name.IndexOf('.');
            if (dot >= 0) { comp = name.Substring(0, dot); name = name.Substring(dot + 1); }
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (var c in go.components)
            {
                if (comp != null && c.GetType().Name != comp) continue;
                for (var t = c.GetType(); t != null; t = t.BaseType)
                {
                    var f = t.GetField(name, all);
                    if (f != null) return new Member { comp = c, fi = f };
                    var p = t.GetProperty(name, all);
                    if (p != null && p.CanWrite) return new Member { comp = c, pi = p };
                }
            }
            throw new Exception("Description: no field " + name + " on " + go.name);
        }

        // Members a description set (even to null): the filling leaves them as set.
        static HashSet<(Component, string)> explicit_set = new HashSet<(Component, string)>();

        static void Apply(Pending p)
        {
            string s = p.setting;
            string lhs = s, rhs = null, bind = null;
            int arrow = s.IndexOf("->", StringComparison.Ordinal);
            if (arrow >= 0) { bind = s.Substring(arrow + 2).Trim(); lhs = s.Substring(0, arrow).Trim(); }
            else
            {
                int eq = s.IndexOf('=');
                if (eq >= 0) { rhs = s.Substring(eq + 1).Trim(); lhs = s.Substring(0, eq).Trim(); }
            }
            if (bind != null)
            {
                object target = lhs.Length > 0 ? GetFieldValue(p.go, lhs) : p.go;
                if (target is Events.UnityEventBase ev) { ev.AddPersistent(ResolveCall(p.go, bind)); return; }
                var go = AsGameObject(target);
                var button = go.GetComponent<UI.Button>() ?? go.AddComponent<UI.Button>();
                button.onClick.AddPersistent(ResolveCall(p.go, bind));
                return;
            }
            int br = lhs.IndexOf('[');
            if (br >= 0)
            {
                string fname = lhs.Substring(0, br);
                int idx = int.Parse(lhs.Substring(br + 1, lhs.IndexOf(']') - br - 1));
                var m = FindField(p.go, fname);
                explicit_set.Add((m.comp, m.fi?.Name ?? m.pi.Name));
                var et = m.type.GetElementType();
                if (rhs == null)
                {
                    var arr = Array.CreateInstance(et, idx);
                    m.Set(arr);
                    if (typeof(Object).IsAssignableFrom(et))
                        for (int i = 0; i < idx; i++) arr.SetValue(Blank(et, fname + "_" + i, m.comp.gameObject, 0), i);
                }
                else ((Array)m.Get()).SetValue(Value(rhs, et, p), idx);
                return;
            }
            var member = FindField(p.go, lhs);
            explicit_set.Add((member.comp, member.fi?.Name ?? member.pi.Name));
            bool list = member.type.IsGenericType && member.type.GetGenericTypeDefinition() == typeof(List<>);
            if ((member.type.IsArray || list) && rhs.StartsWith("["))
            {
                var et = list ? member.type.GetGenericArguments()[0] : member.type.GetElementType();
                var items = rhs.Trim('[', ']').Split(',').Select(x => x.Trim()).Where(x => x.Length > 0).ToArray();
                var arr = Array.CreateInstance(et, items.Length);
                for (int i = 0; i < items.Length; i++) arr.SetValue(Value(items[i], et, p), i);
                member.Set(list ? Activator.CreateInstance(member.type, arr) : arr);
            }
            else member.Set(Value(rhs, member.type, p));
        }

        static object GetFieldValue(GameObject go, string lhs)
        {
            int br = lhs.IndexOf('[');
            if (br < 0) return FindField(go, lhs).Get();
            var m = FindField(go, lhs.Substring(0, br));
            int idx = int.Parse(lhs.Substring(br + 1, lhs.IndexOf(']') - br - 1));
            return ((Array)m.Get()).GetValue(idx);
        }

        static GameObject AsGameObject(object o)
        {
            if (o is GameObject g) return g;
            if (o is Component c) return c.gameObject;
            throw new Exception("Description: a binding needs a button object or an event, got " + (o ?? "null"));
        }

        static Events.PersistentCall ResolveCall(GameObject go, string call)
        {
            string method = call, arg = null;
            int paren = call.IndexOf('(');
            if (paren >= 0) { method = call.Substring(0, paren).Trim(); arg = call.Substring(paren + 1).TrimEnd(')').Trim(); if (arg.Length == 0) arg = null; }
            string comp = null;
            int dot = method.LastIndexOf('.');
            if (dot >= 0) { comp = method.Substring(0, dot); method = method.Substring(dot + 1); }
            for (var t = go.transform; t != null; t = t.parent)
                foreach (var c in t.gameObject.components)
                {
                    if (comp != null && c.GetType().Name != comp) continue;
                    var m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
                    if (m == null) continue;
                    object value = arg == null ? null : Parse(arg, m.GetParameters()[0].ParameterType);
                    return new Events.PersistentCall(c, m, value);
                }
            throw new Exception("Description: no method " + call + " above " + go.name);
        }

        static object Value(string v, Type type, Pending p)
        {
            if (v == "null") return null;
            if (v.StartsWith("@"))
            {
                var prefab = Resources.Load<GameObject>(v.Substring(1));
                if (prefab == null) throw new Exception("Description: no prefab " + v);
                return Convert(prefab, type);
            }
            if (v.StartsWith("&"))
            {
                var path = v.Substring(1).Split(new[] { '/' }, 2);
                var root = p.roots.FirstOrDefault(r => r.name == path[0])
                           ?? Engine.Roots().FirstOrDefault(r => r.name == path[0]);
                if (root == null) throw new Exception("Description: no object " + v);
                var t = path.Length > 1 ? root.transform.Find(path[1]) : root.transform;
                if (t == null) throw new Exception("Description: no object " + v);
                return Convert(t.gameObject, type);
            }
            return Parse(v, type);
        }

        static object Convert(GameObject go, Type type)
        {
            if (type.IsAssignableFrom(typeof(GameObject))) return go;
            if (typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            throw new Exception("Description: cannot set " + type.Name + " from an object");
        }

        public static object Parse(string v, Type type)
        {
            var inv = CultureInfo.InvariantCulture;
            if (type == typeof(string)) return v.Length >= 2 && v.StartsWith("\"") ? v.Substring(1, v.Length - 2).Replace("\\n", "\n") : v;
            if (type.IsEnum) return Enum.Parse(type, v);
            if (type == typeof(int)) return int.Parse(v, inv);
            if (type == typeof(long)) return long.Parse(v, inv);
            if (type == typeof(float)) return float.Parse(v, inv);
            if (type == typeof(double)) return double.Parse(v, inv);
            if (type == typeof(bool)) return bool.Parse(v);
            if (type == typeof(object)) return v;
            if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Color))
            {
                var f = v.Trim('(', ')').Split(',').Select(x => float.Parse(x.Trim(), inv)).ToArray();
                if (type == typeof(Vector2)) return new Vector2(f[0], f[1]);
                if (type == typeof(Vector3)) return new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 0);
                return new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1);
            }
            if (typeof(Object).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
                return Resources.Load(v, type);
            throw new Exception("Description: cannot parse " + v + " as " + type.Name);
        }

        // ---- serialized-field filling -----------------------------------------------------
        const int MaxDepth = 3;
        public const int ArtArrayLength = 16;
        static bool IsArt(Type t)
        {
            return typeof(Sprite).IsAssignableFrom(t) || typeof(Texture).IsAssignableFrom(t) || typeof(Material).IsAssignableFrom(t)
                || typeof(AudioClip).IsAssignableFrom(t) || typeof(Mesh).IsAssignableFrom(t) || typeof(Font).IsAssignableFrom(t);
        }
        static void Fill(Component c, int depth)
        {
            foreach (var f in Serialized.Fields(c.GetType()))
            {
                var t = f.FieldType;
                var v = f.GetValue(c);
                if (v != null || explicit_set.Contains((c, f.Name))) continue;
                if (t == typeof(string)) f.SetValue(c, "");
                else if (typeof(Events.UnityEventBase).IsAssignableFrom(t)) f.SetValue(c, Activator.CreateInstance(t, true));
                else if (t.IsArray && IsArt(t.GetElementType()))
                {
                    // Art the editor assigned: blank placeholders, as many as any index the code uses.
                    var arr = Array.CreateInstance(t.GetElementType(), ArtArrayLength);
                    for (int i = 0; i < arr.Length; i++) arr.SetValue(Resources.Placeholder(t.GetElementType(), f.Name + "_" + i), i);
                    f.SetValue(c, arr);
                }
                else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(t));
                else if (typeof(Object).IsAssignableFrom(t) && depth < MaxDepth) f.SetValue(c, Blank(t, f.Name, c.gameObject, depth));
            }
        }

        internal static object Blank(Type t, string name, GameObject owner, int depth)
        {
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                if (t.IsAbstract || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return null;
                // A child the description made under the field's name is the field's object.
                var named = owner.transform.Find(name);
                if (named != null)
                {
                    if (t == typeof(GameObject)) return named.gameObject;
                    return named.gameObject.GetComponent(t) ?? named.gameObject.AddComponent(t);
                }
                var go = new GameObject(name);
                go.is_asset = owner.is_asset;
                go.scene = owner.scene;
                go.transform._parent = owner.transform;
                owner.transform.children.Add(go.transform);
                if (t == typeof(GameObject)) return go;
                if (typeof(Transform).IsAssignableFrom(t)) return go.transform;
                var c = go.AddComponent(t);
                // A blank button carries its label, as Unity's standard button does.
                if (c is UI.Button) { go.AddComponent<UI.Image>(); Blank(typeof(UI.Text), "Text", go, depth + 1); }
                Fill(c, depth + 1);
                return c;
            }
            if (t.IsAbstract) return null;
            return Resources.Placeholder(t, name);
        }
    }
}
