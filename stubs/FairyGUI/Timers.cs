// Stand-in for the FairyGUI UI framework (not the framework's code): timers, tweens, events,
// the package reader and the host's input, written from the game's calls. Timers, transitions
// and tweens run on unscaled time, once a frame from the engine stand-in's Host.Frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

namespace FairyGUI
{
    public delegate void TimerCallback(object param);

    public class Timers
    {
        class Item { public TimerCallback callback; public float interval, elapsed; public int repeat; public object param; public bool update, removed; }

        public static Timers inst { get; private set; } = new Timers();
        /// <summary>In the order added, which is the order they run in a frame.</summary>
        readonly List<Item> items = new List<Item>();

        static Timers() => Host.AfterUpdate += (unscaled, scaled) => { inst.Update(unscaled); GTween.Update(unscaled); };

        /// <summary>Calls back every interval seconds, repeat times (0 or less: forever); adding a
        /// callback again replaces its timer.</summary>
        public void Add(float interval, int repeat, TimerCallback callback) => Add(interval, repeat, callback, null);

        public void Add(float interval, int repeat, TimerCallback callback, object callbackParam)
        {
            Remove(callback);
            items.Add(new Item { callback = callback, interval = interval, repeat = repeat, param = callbackParam });
        }

        public void AddUpdate(TimerCallback callback) { Remove(callback); items.Add(new Item { callback = callback, update = true }); }

        public void Remove(TimerCallback callback)
        {
            foreach (var item in items.Where(i => i.callback == callback).ToList()) { item.removed = true; items.Remove(item); }
        }

        void Update(float dt)
        {
            foreach (var item in items.ToList())
            {
                var callback = item.callback;
                if (item.removed) continue;
                if (!item.update)
                {
                    item.elapsed += dt;
                    if (item.elapsed < item.interval) continue;
                    item.elapsed = Math.Min(item.elapsed - item.interval, item.interval);
                    if (item.repeat > 0 && --item.repeat == 0) Remove(callback);
                }
                try { callback(item.param); }
                catch (Exception e) { Host.Report("timer " + callback.Method.Name, e); }
            }
        }

        /// <summary>No timers, for a new start in the same process.</summary>
        public static void Reset() { inst = new Timers(); GTween.tweens.Clear(); }
    }

    public delegate void GTweenCallback1(GTweener tweener);

    public class GTweener
    {
        public object target;
        internal Vector2 start, end;
        internal float duration, elapsed;
        internal Action<Vector2> setter;
        internal GTweenCallback1 onComplete;
        internal bool killed;

        public GTweener OnComplete(GTweenCallback1 callback) { onComplete = callback; return this; }
    }

    public static class GTween
    {
        internal static readonly List<GTweener> tweens = new List<GTweener>();

        static GTween() => _ = Timers.inst;

        internal static GTweener To(object target, Vector2 start, Vector2 end, float duration, Action<Vector2> setter)
        {
            var t = new GTweener { target = target, start = start, end = end, duration = duration, setter = setter };
            tweens.Add(t);
            return t;
        }

        public static void Kill(object target)
        {
            foreach (var t in tweens.Where(t => t.target == target)) t.killed = true;
            tweens.RemoveAll(t => t.target == target);
        }

        internal static void Update(float dt)
        {
            foreach (var t in tweens.ToList())
            {
                if (t.killed) continue;
                t.elapsed += dt;
                // Values move linearly here, while FairyGUI's tweeners ease with quadratic out
                // unless told otherwise.
                float k = t.duration <= 0 ? 1 : Math.Min(1, t.elapsed / t.duration);
                t.setter(t.start + (t.end - t.start) * k);
                if (k < 1) continue;
                tweens.Remove(t);
                try { t.onComplete?.Invoke(t); }
                catch (Exception e) { Host.Report("tween " + t.onComplete.Method.Name, e); }
            }
        }
    }

    public class InputEvent
    {
        public float x, y;
        public Vector2 position => new Vector2(x, y);
    }

    public class EventContext
    {
        public GObject sender;
        public InputEvent inputEvent = new InputEvent();
    }

    public delegate void EventCallback0();
    public delegate void EventCallback1(EventContext context);

    public class EventListener
    {
        readonly List<Delegate> callbacks = new List<Delegate>();

        /// <summary>
        /// The same callback added twice is kept twice and runs twice here, while FairyGUI's
        /// listener holds each callback only once.
        /// </summary>
        public void Add(EventCallback0 callback) => callbacks.Add(callback);
        public void Add(EventCallback1 callback) => callbacks.Add(callback);
        /// <summary>Replaces every callback with this one.</summary>
        public void Set(EventCallback0 callback) { callbacks.Clear(); callbacks.Add(callback); }
        public void Remove(EventCallback0 callback) => callbacks.Remove(callback);
        public void Remove(EventCallback1 callback) => callbacks.Remove(callback);

        internal void Call(EventContext context)
        {
            // Callbacks run in the order added here, while FairyGUI calls the ones taking a
            // context before the ones without.
            foreach (var c in callbacks.ToList())
                if (c is EventCallback0 c0) c0(); else ((EventCallback1)c)(context);
        }
    }

    /// <summary>The host's input: a click, a touch or typed text reaches an object, then its
    /// parents, as in the framework.</summary>
    public static class Stage
    {
        /// <summary>Why the object can't take input now, or null when it can.</summary>
        public static string Refuse(GObject target)
        {
            for (GObject o = target; o != null; o = o.parent)
            {
                if (o.isDisposed) return "disposed";
                if (!o.shown) return o.name + " is hidden";
                if (!o.touchable) return o.name + " is not touchable";
            }
            return target.parent == null && target != GRoot.inst ? "not on screen" : null;
        }

        public static void Click(GObject target)
        {
            if (target is GButton b && b.check) b.selected = !b.selected;
            Bubble(target, o => o.onClick, 0, 0);
        }

        public static void Touch(GObject target, int phase, float x, float y) =>
            Bubble(target, o => phase == 0 ? o.onTouchBegin : phase == 1 ? o.onTouchMove : o.onTouchEnd, x, y);

        public static void Type(GTextInput input, string text)
        {
            var context = new EventContext { sender = input };
            try
            {
                input.onFocusIn.Call(context);
                input.text = text;
                input.onChanged.Call(context);
                input.onFocusOut.Call(context);
            }
            catch (Exception e) { Host.Report("input on " + input.name, e); }
        }

        /// <summary>An exception in a listener ends the event and is printed, as the engine does.</summary>
        static void Bubble(GObject target, Func<GObject, EventListener> listener, float x, float y)
        {
            var context = new EventContext { sender = target, inputEvent = new InputEvent { x = x, y = y } };
            try { for (GObject o = target; o != null; o = o.parent) listener(o).Call(context); }
            catch (Exception e) { Host.Report("input on " + target.name, e); }
        }
    }

    public static class UIPackage
    {
        public delegate void CreateObjectCallback(GObject result);

        class Def { public string name, extends, mode; public List<string> lines = new List<string>(); }

        static readonly Dictionary<string, Dictionary<string, Def>> packages = new Dictionary<string, Dictionary<string, Def>>();
        internal static string current;

        /// <summary>Reads a package: the plain file at Resources/path.txt, in which each
        /// `component Name [extends=button|progress] [mode=check] [w=] [h=]` line is followed by
        /// indented lines `controller name pages`, `transition name seconds` and
        /// `kind name [x= y= w= h= text="..." visible=false touchable=false item=Name page=c:1,2
        /// group=g]`, kind being graph, text, richtext, input, image, loader, list, button, check,
        /// progress, com or another component; page shows the child only on those pages of
        /// controller c, group only while the sibling g is shown.</summary>
        public static void AddPackage(string path)
        {
            string name = Path.GetFileName(path);
            current = name;
            if (packages.ContainsKey(name)) return;
            var defs = new Dictionary<string, Def>();
            Def def = null;
            // A plain text description is read here, while FairyGUI's AddPackage reads the binary
            // description its editor exports.
            foreach (var line in Resources.Load<TextAsset>(path).text.Split('\n'))
            {
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
                if (!char.IsWhiteSpace(line[0]))
                {
                    var words = Words(line);
                    def = new Def { name = words[1], extends = Get(words, "extends"), mode = Get(words, "mode") };
                    def.lines.Add(line);
                    defs[def.name] = def;
                }
                else def.lines.Add(line.Trim());
            }
            packages[name] = defs;
        }

        static List<string> Words(string line) =>
            Regex.Matches(line.Trim(), "\\w+=\"[^\"]*\"|\\S+").Select(m => m.Value).ToList();

        static string Get(List<string> words, string key)
        {
            var w = words.FirstOrDefault(s => s.StartsWith(key + "="));
            return w?.Substring(key.Length + 1).Trim('"');
        }

        public static GObject CreateObject(string pkgName, string resName)
        {
            current = pkgName;
            // An unknown package or name throws KeyNotFoundException here, while FairyGUI logs an
            // error and returns null.
            var obj = Build(packages[pkgName][resName], pkgName);
            obj.name = resName;
            return obj;
        }

        /// <summary>Makes the object and calls back at once: the package is already read.</summary>
        public static void CreateObjectAsync(string pkgName, string resName, CreateObjectCallback callback) =>
            callback(CreateObject(pkgName, resName));

        static GObject Build(Def def, string pkg)
        {
            GComponent com = def.extends == "button" ? new GButton { check = def.mode == "check" }
                : def.extends == "progress" ? new GProgressBar() : new GComponent();
            Place(com, Words(def.lines[0]));
            foreach (var line in def.lines.Skip(1))
            {
                var words = Words(line);
                if (words[0] == "controller")
                    com.Controllers.Add(new Controller { name = words[1], pageCount = int.Parse(words[2]) });
                else if (words[0] == "transition")
                    com.transitions.Add(new Transition { name = words[1], duration = float.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture) });
                else
                {
                    GObject child = words[0] switch
                    {
                        "graph" => new GGraph(),
                        "text" => new GTextField(),
                        "richtext" => new GRichTextField(),
                        "input" => new GTextInput(),
                        "image" => new GImage(),
                        "loader" => new GLoader(),
                        "list" => new GList { itemComponent = Get(words, "item") },
                        "button" => new GButton(),
                        "check" => new GButton { check = true },
                        "progress" => new GProgressBar(),
                        "com" => new GComponent(),
                        _ => Build(packages[pkg][words[0]], pkg),
                    };
                    child.name = words[1];
                    Place(child, words);
                    if (Get(words, "page") is string page)
                    {
                        var parts = page.Split(':');
                        child.gear = com.GetController(parts[0]);
                        child.gearPages = parts[1].Split(',').Select(int.Parse).ToArray();
                    }
                    if (Get(words, "group") is string group) child.group = com.GetChild(group);
                    com.AddChild(child);
                }
            }
            return com;
        }

        static void Place(GObject o, List<string> words)
        {
            float F(string key, float d) => Get(words, key) is string s ? float.Parse(s, System.Globalization.CultureInfo.InvariantCulture) : d;
            o.x = F("x", o.x); o.y = F("y", o.y); o.width = F("w", o.width); o.height = F("h", o.height);
            if (Get(words, "text") is string text) o.text = text;
            if (Get(words, "visible") == "false") o.visible = false;
            if (Get(words, "touchable") == "false") o.touchable = false;
        }
    }
}
