// The engine stand-in's player loop and console (not a Unity class): builds the scene, runs
// frames (Start, Update, coroutines) and answers the commands typed on standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Player
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frame;

        public static void Run(string[] args, Action buildScene)
        {
            Load(args, buildScene);
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                try { Execute(line); }
                catch (Exception e) { Console.WriteLine("error: " + e.Message); }
            }
        }

        // Ends any earlier scene, takes Unity's -screen-width/-screen-height, builds the scene and
        // runs its first frame.
        public static void Load(string[] args, Action buildScene)
        {
            foreach (var root in roots.ToList()) root.DestroyTree(true);
            behaviours.Clear();
            coroutines.Clear();
            Screen.width = Argument(args, "-screen-width", 1080);
            Screen.height = Argument(args, "-screen-height", 1920);
            buildScene();
            Frame();
        }

        static int Argument(string[] args, string name, int fallback)
        {
            int i = Array.IndexOf(args, name);
            return i >= 0 && i + 1 < args.Length ? int.Parse(args[i + 1]) : fallback;
        }

        static bool Live(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        public static void Frame()
        {
            frame++;
            behaviours.RemoveAll(b => b.destroyed);
            foreach (var b in behaviours.ToList()) if (!b.started && Live(b)) b.RunStart();
            foreach (var b in behaviours.ToList()) if (b.started && Live(b)) b.Call("Update");
            foreach (var co in coroutines.ToList())
            {
                if (!co.done && co.lastFrame < frame && Time.realtimeSinceStartup >= co.resumeAt && Live(co.owner)) co.Step();
                if (co.done || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) coroutines.Remove(co);
            }
            // Game time advances by the fixed deltaTime once per frame, not by the wall clock as
            // in Unity, so a coroutine waiting on realtimeSinceStartup resumes only as frames are
            // run, for example by the wait command.
            Time.realtimeSinceStartup += Time.deltaTime;
        }

        public static void Execute(string line)
        {
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string rest = words.Length > 1 ? line.Trim().Substring(words[0].Length).Trim() : "";
            switch (words.FirstOrDefault())
            {
                case null: break;
                case "show": Show(); break;
                case "inspect": Inspect(Find(rest, false)); break;
                case "click": Send<IPointerClickHandler>(Find(rest, true, typeof(Button)), ExecuteEvents.pointerClickHandler); break;
                case "drag":
                    var letters = words.Skip(1).Select(n => Find(n, true)).ToList();
                    if (letters.Contains(null)) break;
                    Send<IPointerDownHandler>(letters[0], ExecuteEvents.pointerDownHandler);
                    foreach (var letter in letters.Skip(1)) Send<IPointerEnterHandler>(letter, ExecuteEvents.pointerEnterHandler);
                    Send<IPointerUpHandler>(letters.Last(), ExecuteEvents.pointerUpHandler);
                    break;
                case "swipe":
                    var target = Find(words[1], true);
                    var delta = new Vector2(float.Parse(words[2], CultureInfo.InvariantCulture), 0);
                    Send<IBeginDragHandler>(target, ExecuteEvents.beginDragHandler, delta);
                    Send<IDragHandler>(target, ExecuteEvents.dragHandler, delta);
                    Send<IEndDragHandler>(target, ExecuteEvents.endDragHandler, delta);
                    break;
                case "wait":
                    // Runs as many frames as fit into the given seconds at deltaTime each, without
                    // any real time passing.
                    for (float t = 0; t < float.Parse(rest, CultureInfo.InvariantCulture); t += Time.deltaTime) Frame();
                    break;
                case "send":
                    Find(words[1], false)?.SendMessage(words[2], words.Length > 3 ? words[3] : null);
                    break;
                case "gui":
                    // An input pass, where a press or a typed text answers, then a repaint pass
                    // that prints.
                    GUILayout.printing = false;
                    OnGui();
                    GUILayout.printing = true;
                    OnGui();
                    GUILayout.printing = false;
                    break;
                case "press": GUILayout.pressed = rest; break;
                case "type": GUILayout.typed = rest; break;
                default: Console.WriteLine("unknown command: " + words[0]); break;
            }
            Frame();
        }

        static void OnGui()
        {
            foreach (var b in behaviours.ToList()) if (Live(b)) b.Call("OnGUI");
        }

        static void Send<T>(GameObject target, ExecuteEvents.EventFunction<T> handler, Vector2 delta = default) where T : IEventSystemHandler
        {
            if (target != null) ExecuteEvents.Execute(target, new PointerEventData(EventSystem.current) { delta = delta }, handler);
        }

        static IEnumerable<GameObject> Scene() =>
            roots.ToList().Where(r => r.hideFlags == HideFlags.None).SelectMany(r => r.Tree());

        static GameObject Find(string name, bool active, Type component = null)
        {
            var found = Scene().OrderBy(g => !g.activeInHierarchy).FirstOrDefault(g => g.name == name && (!active || g.activeInHierarchy) && (component == null || g.comps.Any(component.IsInstanceOfType)));
            if (found == null) Console.WriteLine("no " + (active ? "active " : "") + "object " + name);
            return found;
        }

        static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

        static void Show()
        {
            foreach (var g in Scene().Where(g => g.activeInHierarchy))
                foreach (var c in g.comps)
                {
                    if (c is Text text && text.enabled) Console.WriteLine(Path(g.transform) + ": " + text.text);
                    if (c is Button button) Console.WriteLine("[" + Path(g.transform) + "]" + (button.interactable ? "" : " (disabled)"));
                }
        }

        static void Inspect(GameObject g)
        {
            if (g == null) return;
            var t = (RectTransform)g.transform;
            Console.WriteLine($"{Path(t)}: {(g.activeInHierarchy ? "active" : "inactive")}, position {t.position}, localScale {t.localScale}, sizeDelta {t.sizeDelta}, anchoredPosition {t.anchoredPosition}");
            foreach (var graphic in g.comps.OfType<Graphic>())
                Console.WriteLine($"  {graphic.GetType().Name}: {(graphic is Image image ? "sprite " + (image.sprite != null ? image.sprite.name : "none") + ", " : "")}color {graphic.color}, {(graphic.enabled ? "enabled" : "disabled")}, raycastTarget {graphic.raycastTarget}, mesh {graphic.MeshVertexCount()} vertices");
        }
    }
}
