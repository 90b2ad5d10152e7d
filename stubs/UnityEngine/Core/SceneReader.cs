// Reader for the stand-in's scene (.scene, the player's) and prefab (.prefab, under Resources) files.
//
// Format, one GameObject a line:
//   # a comment line (blank lines are ignored too)
//   Name[!] [Component ...]
//     Child Component(member=value, member=value)
// - Two spaces of indent a level. `!` right after the name: the object starts inactive. Names have no spaces.
// - Components are separated by spaces: `TypeName` or `TypeName(member=value, ...)`; a type is found by its short
//   name (then full name) among the loaded Component classes, UnityEngine.UI first on a clash. Every object has a
//   RectTransform: list `RectTransform(localPosition=(x, y, 0))` only to set its members.
// - member: a public or [SerializeField] field, or a public settable property (Text.text, Behaviour.enabled...).
// - value, read by the member's type: numbers; true/false; "text" (\" \n \\ escapes); enum member names;
//   (x, y[, z]) vectors; (r, g, b[, a]) colours; [a, b] arrays and lists; {field=value, ...} a [Serializable]
//   class; null; res:PATH an asset through Resources.Load(PATH, member type); otherwise a path to an object of
//   this file: in a prefab `.` is its top object and `a/b` a descendant below it; in a scene the path starts with
//   a top object's name. The member gets that GameObject, its Transform, or its component of the member's type.
// - A prefab holds one top object, a scene many. The whole file is built and wired before any Awake; a scene's
//   active objects then get Awake/OnEnable in file order, depth first. Prefabs stay inactive templates.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    internal static class SceneReader
    {
        static Dictionary<string, List<Type>> componentTypes;
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        class Context { public string file; public int line; public bool prefab; public List<GameObject> tops; }

        public static void LoadScene(string file)
        {
            List<GameObject> tops = Build(file, false);
            foreach (GameObject go in tops) { go.limbo = false; Engine.AddRoot(go); }
            foreach (GameObject go in tops) Engine.RefreshActive(go);
        }

        public static GameObject LoadPrefab(string file)
        {
            List<GameObject> tops = Build(file, true);
            if (tops.Count != 1) Debug.LogError(file + ": a prefab needs exactly one top object");
            return tops.FirstOrDefault();
        }

        static List<GameObject> Build(string file, bool prefab)
        {
            var ctx = new Context { file = file, prefab = prefab, tops = new List<GameObject>() };
            var stack = new List<GameObject>();
            var members = new List<(Component target, string args, int line)>();
            string[] lines = File.ReadAllLines(file);
            for (int i = 0; i < lines.Length; i++)
            {
                string raw = lines[i].TrimEnd('\r', ' ', '\t'), text = raw.TrimStart(' ');
                if (text.Length == 0 || text.StartsWith("#")) continue;
                ctx.line = i + 1;
                int level = (raw.Length - text.Length) / 2;
                List<string> tokens = Split(text, ' ');
                string name = tokens[0];
                bool inactive = name.EndsWith("!");
                var go = new GameObject(inactive ? name.TrimEnd('!') : name, level == 0) { activeSelfFlag = !inactive };
                if (level == 0) ctx.tops.Add(go);
                else if (level > stack.Count) { Error(ctx, "indent too deep"); continue; }
                else { Transform p = stack[level - 1].transform; go.transform._parent = p; p.children.Add(go.transform); }
                stack.RemoveRange(level, stack.Count - level);
                stack.Add(go);
                foreach (string spec in tokens.Skip(1))
                {
                    int paren = spec.IndexOf('(');
                    string typeName = paren < 0 ? spec : spec.Substring(0, paren);
                    Type type = FindType(typeName);
                    if (type == null) { Error(ctx, "unknown component " + typeName); continue; }
                    Component c = go.transform;
                    if (!typeof(Transform).IsAssignableFrom(type))
                    {
                        c = (Component)Cloner.Create(type);
                        Cloner.Normalize(c);
                        go.Attach(c);
                        Engine.Register(c);
                    }
                    if (paren >= 0) members.Add((c, spec.Substring(paren + 1, spec.Length - paren - 2), i + 1));
                }
            }
            foreach (var (target, args, line) in members)
            {
                ctx.line = line;
                SetMembers(target, args, ctx);
            }
            return ctx.tops;
        }

        static void SetMembers(object target, string args, Context ctx)
        {
            foreach (string assignment in Split(args, ','))
            {
                int eq = assignment.IndexOf('=');
                if (eq < 0) { Error(ctx, "expected member=value: " + assignment); continue; }
                string member = assignment.Substring(0, eq).Trim(), value = assignment.Substring(eq + 1).Trim();
                try
                {
                    FieldInfo f = FindField(target.GetType(), member);
                    PropertyInfo p = f == null ? target.GetType().GetProperty(member, BindingFlags.Instance | BindingFlags.Public) : null;
                    if (f != null) f.SetValue(target, Parse(value, f.FieldType, ctx));
                    else if (p != null && p.CanWrite) p.SetValue(target, Parse(value, p.PropertyType, ctx));
                    else Error(ctx, target.GetType().Name + " has no member " + member);
                }
                catch (Exception e) { Error(ctx, member + "=" + value + ": " + (e.InnerException ?? e).Message); }
            }
        }

        static FieldInfo FindField(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
                if (t.GetField(name, All | BindingFlags.DeclaredOnly) is FieldInfo f && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                    return f;
            return null;
        }

        static object Parse(string s, Type t, Context ctx)
        {
            if (s == "null") return null;
            if (t == typeof(string)) return s.StartsWith("\"") ? Unquote(s) : s;
            if (t == typeof(bool)) return bool.Parse(s);
            if (t.IsEnum) return Enum.Parse(t, s, true);
            if (t.IsPrimitive) return Convert.ChangeType(double.Parse(s, CultureInfo.InvariantCulture), t, CultureInfo.InvariantCulture);
            if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color))
            {
                float[] n = Split(Inner(s, '(', ')'), ',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
                if (t == typeof(Vector2)) return new Vector2(n[0], n[1]);
                if (t == typeof(Vector3)) return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0);
                return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1);
            }
            if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                List<object> items = Split(Inner(s, '[', ']'), ',').Select(x => Parse(x, e, ctx)).ToList();
                if (t.IsArray) { Array a = Array.CreateInstance(e, items.Count); for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i); return a; }
                var list = (IList)Activator.CreateInstance(t);
                items.ForEach(x => list.Add(x));
                return list;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (s.StartsWith("res:"))
                    return Resources.Load(s.Substring(4), t) ?? throw new Exception("no resource " + s.Substring(4) + " of type " + t.Name);
                GameObject go = Resolve(s, ctx) ?? throw new Exception("no object at path " + s);
                if (t == typeof(GameObject)) return go;
                return go.GetComponent(t) ?? throw new Exception(s + " has no " + t.Name);
            }
            if (s.StartsWith("{"))
            {
                object o = Cloner.Create(t);
                Cloner.Normalize(o);
                SetMembers(o, Inner(s, '{', '}'), ctx);
                return o;
            }
            throw new Exception("cannot read a " + t.Name);
        }

        static GameObject Resolve(string path, Context ctx)
        {
            if (ctx.prefab)
            {
                GameObject top = ctx.tops[0];
                path = path == "." ? "" : path.StartsWith("./") ? path.Substring(2) : path;
                return path.Length == 0 ? top : top.transform.Find(path)?.gameObject;
            }
            int slash = path.IndexOf('/');
            GameObject root = ctx.tops.FirstOrDefault(g => g.name == (slash < 0 ? path : path.Substring(0, slash)));
            return slash < 0 || root == null ? root : root.transform.Find(path.Substring(slash + 1))?.gameObject;
        }

        static string Inner(string s, char open, char close)
        {
            s = s.Trim();
            if (s.Length < 2 || s[0] != open || s[s.Length - 1] != close) throw new Exception("expected " + open + "..." + close);
            return s.Substring(1, s.Length - 2);
        }

        static string Unquote(string s)
        {
            var sb = new StringBuilder();
            for (int i = 1; i < s.Length - 1; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length - 1) { c = s[++i]; sb.Append(c == 'n' ? '\n' : c == 't' ? '\t' : c); }
                else sb.Append(c);
            }
            return sb.ToString();
        }

        // Splits at top-level separators: not inside quotes, (), [] or {}.
        static List<string> Split(string s, char sep)
        {
            var parts = new List<string>();
            int depth = 0, start = 0;
            bool quoted = false;
            for (int i = 0; i <= s.Length; i++)
            {
                bool end = i == s.Length;
                char c = end ? sep : s[i];
                if (quoted && !end) { if (c == '\\') i++; else if (c == '"') quoted = false; continue; }
                if (c == '"') quoted = true;
                else if ("([{".IndexOf(c) >= 0) depth++;
                else if (")]}".IndexOf(c) >= 0) depth--;
                else if (c == sep && (depth == 0 || end))
                {
                    string part = s.Substring(start, i - start).Trim();
                    if (part.Length > 0) parts.Add(part);
                    start = i + 1;
                }
            }
            return parts;
        }

        static Type FindType(string name)
        {
            if (componentTypes == null || !componentTypes.ContainsKey(name))
            {
                try { Assembly.Load("Assembly-CSharp"); } catch { }
                componentTypes = new Dictionary<string, List<Type>>();
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                    foreach (Type t in types.Where(x => typeof(Component).IsAssignableFrom(x) && !x.IsAbstract && !x.ContainsGenericParameters))
                        foreach (string key in new[] { t.Name, t.FullName })
                        {
                            if (!componentTypes.TryGetValue(key, out List<Type> list)) componentTypes[key] = list = new List<Type>();
                            list.Add(t);
                        }
                }
            }
            if (!componentTypes.TryGetValue(name, out List<Type> found)) return null;
            return found.FirstOrDefault(t => t.Namespace == "UnityEngine.UI") ?? found.FirstOrDefault(t => t.Assembly == typeof(Object).Assembly) ?? found[0];
        }

        static void Error(Context ctx, string message) => Debug.LogError(ctx.file + ":" + ctx.line + ": " + message);
    }
}
