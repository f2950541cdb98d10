/*
 * Sets up the scene objects the game looks up by tag or name, then drives the game one command at
 * a time. Start builds cameras, points and maps, hands them to an InitGame component and runs a
 * first frame. Run resolves a slash path to a UI object with Find, acts on it through Stage and
 * steps one frame; touchAt carries the touch position from touch through drag to release. Show
 * prints the visible UI tree, the scene's bodies at their Map places, the OnGUI labels and the
 * sounds played since the last Show, clearing that sound list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using FairyGUI;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The engine's part: the scene's root objects that the game finds by tag or name, the start
    /// class InitGame, frames of 1/30 s run as fast as they compute, typed input, and the screen
    /// shown as text.
    /// </summary>
    public class Game
    {
        /// <summary>
        /// Wait turns seconds into whole frames of this length, so time only advances in 1/30 s
        /// steps.
        /// </summary>
        public const float FrameTime = 1 / 30f;

        public InitGame init;

        /// <summary>
        /// Kept between Run calls: touch sets it to the centre, drag moves it, and release lifts
        /// the touch wherever the last touch or drag left it.
        /// </summary>
        Vector2 touchAt;

        public static Game Start()
        {
            var game = new Game();
            new GameObject("Stage").AddComponent<UIContentScaler>();
            new GameObject("UICamera").AddComponent<Camera>();
            var cameraParent = new GameObject("cameraParent");
            foreach (var tag in new[] { "listen", "MainCamera" })
            {
                // The "listen" tag is what Map and CarController look up to turn screen directions
                // into world directions.
                var camera = new GameObject(tag) { tag = tag };
                camera.transform.SetParent(cameraParent.transform, false);
                // Both cameras get the same rotation, so the directions Map reads from "listen"
                // match the view from MainCamera.
                camera.transform.localRotation = Quaternion.Euler(48.6f, 171f, 0);
                camera.AddComponent<Camera>();
            }
            // InitGame.ResetCop sends the police back to this object's position.
            new GameObject("CopPoint") { tag = "CopPoint" }.transform.position = new Vector3(4, 0, -4);
            // InitGame places rival i at points[i % points.Length], so these five points give each
            // of the five rivals a start point of its own.
            foreach (var p in new[] { new Vector3(-3, 0, -3), new Vector3(3, 0, -3), new Vector3(3, 0, 3), new Vector3(-3, 0, 3), new Vector3(0, 0, 0) })
                new GameObject("Point") { tag = "Point" }.transform.position = p;
            var map = new GameObject("map");
            var map2 = new GameObject("map2");
            // The maps stay hidden on the home screen until InitGame.MatchBegin activates them.
            map.SetActive(false);
            map2.SetActive(false);
            var shadow = new GameObject("shadow");
            shadow.AddComponent<ShadowProjector>();
            new GameObject("FPS").AddComponent<FPS>();
            game.init = new GameObject("InitGame").AddComponent<InitGame>();
            game.init.map = map;
            game.init.map2 = map2;
            game.init.shadow = shadow;
            game.init.shouye = new GameObject("shouye");
            game.init.cameraParent = cameraParent;
            // One frame runs before commands are taken, so the game's first frame has already
            // passed.
            game.Wait(FrameTime);
            return game;
        }

        public void Wait(float seconds)
        {
            // Seconds round to the nearest frame count, with at least one: 0.1 s gives 3 frames,
            // and 0.01 s rounds to 0 and still gives 1.
            for (int i = 0; i < Math.Max(1, (int)Math.Round(seconds / FrameTime)); i++) Host.Frame(FrameTime);
        }

        /// <summary>The UI object at a path of names from the top, or null.</summary>
        public static GObject Find(string path)
        {
            // Each name picks the first child with that name; a path that passes through an object
            // that isn't a component ends in null.
            GObject o = GRoot.inst;
            foreach (var name in path.Split('/'))
            {
                o = (o as GComponent)?.children.FirstOrDefault(c => c.name == name);
                if (o == null) return null;
            }
            return o;
        }

        /// <summary>Runs one command and a frame after it; returns what it prints.</summary>
        public string Run(string line)
        {
            // The split stops at three parts, so the text for type keeps its spaces and drag keeps
            // "DX DY" together as one part, split again further down.
            var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # print nothing.
            if (words.Length == 0 || words[0].StartsWith("#")) return null;
            var output = new StringBuilder("> " + line.Trim() + "\n");
            if (words[0] == "wait")
            {
                Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                return output.Append("waited " + words[1] + " s").ToString();
            }
            if (words[0] == "show") return output.Append(Show()).ToString();
            GObject target = words.Length > 1 ? Find(words[1]) : null;
            if (target == null) return output.Append("no UI object at " + (words.Length > 1 ? words[1] : "?")).ToString();
            // A refusal returns its reason without acting and without running a frame.
            string refused = Stage.Refuse(target);
            if (refused != null) return output.Append("can't reach " + words[1] + ": " + refused).ToString();
            // Centre in screen coordinates: a 100×40 object at global (10,20) gives (60,40).
            Vector2 centre = target.LocalToGlobal(new Vector2(target.width / 2, target.height / 2));
            switch (words[0])
            {
                case "click": Stage.Click(target); break;
                case "type":
                    if (!(target is GTextInput input)) return output.Append(words[1] + " is not a text field").ToString();
                    Stage.Type(input, words.Length > 2 ? words[2] : string.Empty);
                    break;
                case "touch": touchAt = centre; Stage.Touch(target, 0, centre.x, centre.y); break;
                case "drag":
                    // The offsets are measured from the object's centre, not from the last touch,
                    // so after a touch the finger has moved by exactly DX,DY.
                    var d = words[2].Split(' ').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                    touchAt = centre + new Vector2(d[0], d[1]);
                    Stage.Touch(target, 1, touchAt.x, touchAt.y);
                    break;
                case "release": Stage.Touch(target, 2, touchAt.x, touchAt.y); break;
                default: return output.Append("unknown command " + words[0]).ToString();
            }
            // Only a performed action advances a frame; error replies return before this line.
            Host.Frame(FrameTime);
            return output.Append("ok").ToString();
        }

        /// <summary>The visible UI objects with their text, pages and place, the OnGUI labels, and
        /// the sounds played since the last look.</summary>
        public string Show()
        {
            var sb = new StringBuilder();
            // Describe skips a hidden object together with its whole subtree.
            foreach (var child in GRoot.inst.children) Describe(child, 0, sb);
            // A car has several colliders, so bodies are taken at their top object and listed once
            // each.
            foreach (var body in UnityEngine.Object.FindObjectsOfType<Collider>().Select(c => Root(c.transform).gameObject).Distinct())
            {
                Vector2 m = Map(body.transform.position);
                var people = body.GetComponent<global::Game.CrazyBus.Scripts.UI.PeopleNum>();
                sb.Append(FormattableString.Invariant($"[scene] {body.name} {body.tag} map ({m.x:0},{m.y:0})"));
                sb.Append(people != null ? FormattableString.Invariant($" passengers {people.num:0}") : "").Append('\n');
            }
            sb.Append("[OnGUI]").Append(string.Concat(GUILayout.labels.Select(l => " " + l.Trim()))).Append('\n');
            // Sounds are counted by name: hit, hit, carry gives " hit x2 carry x1".
            sb.Append("[sounds]").Append(string.Concat(AudioSource.played.GroupBy(s => s).Select(g => $" {g.Key} x{g.Count()}")));
            // Clearing here means the next Show lists only sounds played after this one.
            AudioSource.played.Clear();
            return sb.ToString();
        }

        /// <summary>A place in the scene seen from above, turned as the screen: x to the screen's
        /// right, y down, 100 a world unit. A joystick drag by the difference of two places drives
        /// from one to the other.</summary>
        public static Vector2 Map(Vector3 p)
        {
            Transform camera = GameObject.FindWithTag("listen").transform;
            Vector3 right = camera.right, ahead = camera.forward;
            right.y = 0;
            ahead.y = 0;
            // Flattened camera axes, 100 per unit: with right (1,0,0) and ahead (0,0,1), (2,0,3)
            // maps to (200,-300). CarController steers along right·x − ahead·y, so the difference
            // of two map places points from the first place to the second.
            return new Vector2(Vector3.Dot(p, right.normalized) * 100, -Vector3.Dot(p, ahead.normalized) * 100);
        }

        static Transform Root(Transform t) => t.parent == null ? t : Root(t.parent);

        static void Describe(GObject o, int depth, StringBuilder sb)
        {
            if (!o.shown) return;
            sb.Append(' ', depth * 2).Append(o.name).Append(" [").Append(o.GetType().Name).Append(']');
            if (!string.IsNullOrEmpty(o.text)) sb.Append(" \"").Append(o.text.Replace("\n", "\\n")).Append('"');
            // Each controller is printed as name=page, such as c1=2.
            if (o is GComponent c) foreach (var ctl in c.Controllers) sb.Append(' ').Append(ctl.name).Append('=').Append(ctl.selectedIndex);
            if (o is GButton b && b.selected) sb.Append(" selected");
            if (o is GProgressBar p) sb.Append(" value=").Append(p.value.ToString("0.#", CultureInfo.InvariantCulture));
            if (o is GLoader l && l.url != null) sb.Append(" url=").Append(l.url);
            if (o is GGraph g && g.nativeObject != null) sb.Append(" holds=").Append(g.nativeObject.wrapTarget.name);
            sb.Append(FormattableString.Invariant($" @({o.x:0},{o.y:0})")).Append('\n');
            if (o is GComponent com) foreach (var child in com.children) Describe(child, depth + 1, sb);
        }
    }
}
