// The host's input: what a player does on the device, as text commands (the player's stdin, and tests).
// click PATH · drag PATH TARGET_PATH · type PATH TEXT · send PATH METHOD [ARG] · tree [PATH] ·
// network on|off · rotate portrait|landscape · swipe3 up|down · wait SECONDS · quit
// PATH is a path from a scene's top object or a bare name, found as GameObject.Find does (active only).
// Call on the main thread between frames: swipe3 and wait run frames.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static void Execute(string line)
        {
            string[] a = (line ?? "").Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0) return;
            string arg = a.Length > 1 ? a[1] : null;
            switch (a[0])
            {
                case "click" when a.Length == 2: if (Find(arg) is GameObject c) Click(c); return;
                case "drag" when a.Length == 3: if (Find(arg) is GameObject d && Find(a[2]) is GameObject t) Drag(d, t); return;
                case "type" when a.Length >= 2: if (Find(arg) is GameObject f) Type(f, a.Length > 2 ? a[2] : ""); return;
                case "send" when a.Length == 3:
                    if (Find(arg) is GameObject s)
                    {
                        string[] m = a[2].Split(' ', 2);
                        s.SendMessage(m[0], m.Length > 1 ? m[1] : null);
                    }
                    return;
                case "tree":
                    if (arg == null) foreach (GameObject r in Engine.RootObjects) Console.Write(Tree(r));
                    else if (Find(arg) is GameObject r) Console.Write(Tree(r));
                    return;
                case "network" when arg == "on" || arg == "off":
                    Application.internetReachability = arg == "on" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
                    return;
                case "rotate" when arg == "portrait" || arg == "landscape":
                    Engine.deviceOrientation = arg == "portrait" ? ScreenOrientation.Portrait : ScreenOrientation.LandscapeLeft;
                    return;
                case "swipe3" when arg == "up" || arg == "down": Swipe3(arg == "up"); return;
                case "wait" when a.Length == 2 && float.TryParse(arg, NumberStyles.Float, Inv, out float sec): Engine.RunSeconds(sec); return;
                case "quit": Engine.Quit(); return;
            }
            Console.WriteLine("unknown command: " + line.Trim());
        }

        static GameObject Find(string path)
        {
            GameObject go = Engine.Find(path, false);
            if (go == null) Console.WriteLine((Engine.Find(path, true) != null ? "inactive: " : "no object: ") + path);
            return go;
        }

        static PointerEventData Press(GameObject go)
        {
            var e = new PointerEventData { position = go.transform.position };
            e.pointerPress = ExecuteHierarchy<IPointerDownHandler>(go, h => h.OnPointerDown(e)) ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            return e;
        }

        static GameObject ExecuteHierarchy<T>(GameObject go, Action<T> f)
        {
            GameObject h = ExecuteEvents.GetEventHandler<T>(go);
            if (h != null) ExecuteEvents.Execute(h, f);
            return h;
        }

        // Pointer down, up and click, each to the first object up the parent chain that handles it;
        // the click only where the press went, as Unity's event system does.
        public static void Click(GameObject go)
        {
            if (!go || !go.activeInHierarchy) { Console.WriteLine("inactive: " + go?.name); return; }
            PointerEventData e = Press(go);
            if (e.pointerPress == null) { Console.WriteLine("nothing handles a click on " + go.name); return; }
            ExecuteEvents.Execute<IPointerUpHandler>(e.pointerPress, h => h.OnPointerUp(e));
            if (e.pointerPress == ExecuteEvents.GetEventHandler<IPointerClickHandler>(go))
                ExecuteEvents.Execute<IPointerClickHandler>(e.pointerPress, h => h.OnPointerClick(e));
        }

        // Press on go, OnDrag steps moving the pointer from go's world position to target's, release
        // (pointer up, OnEndDrag at the target's position); no click.
        public static void Drag(GameObject go, GameObject target, int steps = 5)
        {
            if (!go || !go.activeInHierarchy) { Console.WriteLine("inactive: " + go?.name); return; }
            Vector2 from = go.transform.position, to = target.transform.position;
            PointerEventData e = Press(go);
            e.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(go);
            if (e.pointerDrag == null) Console.WriteLine("nothing handles a drag of " + go.name);
            for (int i = 0; i <= steps && e.pointerDrag != null; i++)
            {
                e.position = from + (to - from) * ((float)i / steps);
                ExecuteEvents.Execute<IDragHandler>(e.pointerDrag, h => h.OnDrag(e));
            }
            if (e.pointerPress != null) ExecuteEvents.Execute<IPointerUpHandler>(e.pointerPress, h => h.OnPointerUp(e));
            if (e.pointerDrag != null) ExecuteEvents.Execute<IEndDragHandler>(e.pointerDrag, h => h.OnEndDrag(e));
        }

        public static void Type(GameObject go, string text)
        {
            InputField field = go.GetComponent<InputField>();
            if (field == null) Console.WriteLine("no InputField on " + go.name);
            else field.text = text;
        }

        // Three fingers moving up or down over four frames: began, moved twice, ended.
        public static void Swipe3(bool up)
        {
            Vector2 step = new Vector2(0, up ? 40 : -40);
            TouchPhase[] phases = { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Moved, TouchPhase.Ended };
            for (int f = 0; f < phases.Length; f++)
            {
                bool moved = phases[f] == TouchPhase.Moved;
                Engine.SetTouches(Enumerable.Range(0, 3).Select(i => new Touch
                {
                    fingerId = i,
                    position = new Vector2(i * 100 - 100, 0) + step * Math.Min(f, 2),
                    deltaPosition = moved ? step : Vector2.zero,
                    phase = phases[f],
                }).ToArray());
                Engine.Step();
            }
        }

        // Active objects, indented two spaces a level: name, world position, and what they show.
        public static string Tree(GameObject go)
        {
            var sb = new StringBuilder();
            Tree(go.transform, 0, sb);
            return sb.ToString();
        }

        static void Tree(Transform t, int depth, StringBuilder sb)
        {
            GameObject go = t.gameObject;
            if (!go.activeInHierarchy) return;
            Vector3 p = t.position;
            sb.Append(' ', depth * 2).Append(go.name).Append(string.Format(Inv, " ({0:0.##}, {1:0.##})", p.x, p.y));
            foreach (Component c in go.GetComponents<Component>())
            {
                string off = c is Behaviour b && !b.enabled ? " (disabled)" : "";
                if (c is Text text) sb.Append(" text=\"").Append(Short(text.text).Replace("\n", "\\n")).Append('"').Append(off);
                else if (c is Toggle tog) sb.Append(" isOn=").Append(tog.isOn ? "true" : "false");
                else if (c is Image img) sb.Append(" sprite=").Append(img.sprite != null ? img.sprite.name : "none").Append(off);
                else if (c is RawImage raw) sb.Append(" texture=").Append(raw.texture != null ? raw.texture.name : "none").Append(off);
            }
            sb.Append('\n');
            foreach (Transform child in t) Tree(child, depth + 1, sb);
        }

        static string Short(string s) => s.Length <= 120 ? s : s.Substring(0, 120) + "...";
    }
}
