// Stand-in for the Unity engine (not the engine's code): Resources.Load from the Resources folder
// copied beside the program. Files by ending: .txt a TextAsset, .prefab a prefab in the plain
// format below, .mat a Material, .wav an AudioClip (both blank placeholders).
//
// A prefab file has one object a line, indented two spaces a level, the root first:
//   name [tag=T] [layer=N] [pos=x,y,z] [rot=x,y,z] [scale=x,y,z] [active=false]
// and `+ Type field=value ...` under an object adds a component and sets its fields. A value is
// a number, true/false, x,y,z, a word, `@` (the root), `@a/b` (an object under the root) or
// `res:path` (another resource).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text;
    }

    public class Material : Object
    {
        public readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public void SetColor(string property, Color color) => colors[property] = color;
    }

    public class AudioClip : Object { }

    public static class Resources
    {
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        /// <summary>The asset at path, without its ending; null when there is no such file.</summary>
        public static Object Load(string path)
        {
            if (cache.TryGetValue(path, out var hit)) return hit;
            string dir = Path.Combine(root, Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file == null) return null;
            string name = Path.GetFileName(path);
            Object asset = Path.GetExtension(file) switch
            {
                ".txt" => new TextAsset { text = File.ReadAllText(file) },
                ".prefab" => ReadPrefab(File.ReadAllLines(file)),
                ".mat" => new Material(),
                _ => new AudioClip(),
            };
            asset.name = name;
            return cache[path] = asset;
        }

        public static T Load<T>(string path) where T : Object => Load(path) as T;

        static GameObject ReadPrefab(string[] lines)
        {
            var stack = new List<GameObject>();
            var pending = new List<(Component c, string field, string value)>();
            foreach (var raw in lines)
            {
                if (raw.Trim().Length == 0 || raw.TrimStart().StartsWith("#")) continue;
                int depth = (raw.Length - raw.TrimStart().Length) / 2;
                var words = raw.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words[0] == "+")
                {
                    var c = stack[depth - 1].Attach(FindType(words[1]));
                    foreach (var w in words.Skip(2)) { var kv = w.Split('=', 2); pending.Add((c, kv[0], kv[1])); }
                    continue;
                }
                var go = new GameObject(words[0], false);
                foreach (var w in words.Skip(1))
                {
                    var kv = w.Split('=', 2);
                    switch (kv[0])
                    {
                        case "tag": go.tag = kv[1]; break;
                        case "layer": go.layer = int.Parse(kv[1]); break;
                        case "pos": go.transform.localPosition = Vec(kv[1]); break;
                        case "rot": go.transform.localRotation = Quaternion.Euler(Vec(kv[1])); break;
                        case "scale": go.transform.localScale = Vec(kv[1]); break;
                        case "active": go.activeSelf = kv[1] == "true"; break;
                    }
                }
                if (depth > 0) go.transform.SetParent(stack[depth - 1].transform, false);
                if (stack.Count > depth) stack.RemoveRange(depth, stack.Count - depth);
                stack.Add(go);
            }
            GameObject prefab = stack[0];
            foreach (var (c, field, value) in pending)
            {
                var f = c.GetType().GetField(field, BindingFlags.Public | BindingFlags.Instance);
                f.SetValue(c, Value(f.FieldType, value, prefab));
            }
            return prefab;
        }

        static object Value(Type type, string v, GameObject prefab)
        {
            if (v.StartsWith("res:")) return Load(v.Substring(4));
            if (v.StartsWith("@"))
            {
                var go = v == "@" ? prefab : prefab.transform.Find(v.Substring(1)).gameObject;
                return type == typeof(GameObject) ? go : go.components.First(type.IsInstanceOfType);
            }
            if (type == typeof(Vector3)) return Vec(v);
            if (type == typeof(string)) return v;
            return Convert.ChangeType(v, type, CultureInfo.InvariantCulture);
        }

        static Vector3 Vec(string v)
        {
            var n = v.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            return new Vector3(n[0], n[1], n[2]);
        }

        static Type FindType(string name) => AppDomain.CurrentDomain.GetAssemblies()
            .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } })
            .First(t => t.FullName == name || t.Name == name && typeof(Component).IsAssignableFrom(t));
    }
}
