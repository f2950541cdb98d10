// Stand-in for the Unity engine (not the engine's code): objects, game objects, components and
// transforms, written from the game's calls. A destroyed object compares equal to null, as in
// the engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name = string.Empty;
        internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object ob ? this == ob : o is null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => $"{name} ({GetType().Name})";

        /// <summary>Copies a game object with its children and components; references inside it
        /// point at the copy.</summary>
        public static Object Instantiate(Object original) => Clone((GameObject)original, null, null);

        /// <summary>
        /// Only game objects can be copied in this stub, here and in the overload above; a
        /// component throws InvalidCastException, while Unity copies its game object and returns
        /// the matching component.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)(Object)Clone((GameObject)(Object)original, parent, t => { t.position = position; t.rotation = rotation; });

        static GameObject Clone(GameObject original, Transform parent, Action<Transform> place)
        {
            var map = new Dictionary<object, object>();
            GameObject copy = CopyTree(original, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component src && !(src is Transform))
                    CopyFields(src, (Component)pair.Value, map);
            copy.name = original.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent, false);
            place?.Invoke(copy.transform);
            copy.EnterScene();
            return copy;
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, false) { tag = src.tag, layer = src.layer, activeSelf = src.activeSelf };
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (var c in src.components)
                if (!(c is Transform)) map[c] = go.Attach(c.GetType());
            foreach (var child in src.transform.children)
                CopyTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        /// <summary>Copies the public fields, as the engine copies what it serializes.</summary>
        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            // Unlike Unity, private fields marked SerializeField are not copied, and a class-typed
            // field other than a list keeps the same instance rather than getting a copy.
            for (Type t = src.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(src);
                    if (v is System.Collections.IList list && !(v is Array))
                    {
                        var copy = (System.Collections.IList)Activator.CreateInstance(v.GetType());
                        foreach (var item in list) copy.Add(item != null && map.TryGetValue(item, out var m) ? m : item);
                        v = copy;
                    }
                    f.SetValue(dst, v != null && map.TryGetValue(v, out var mapped) ? mapped : v);
                }
            if (src is Behaviour b) ((Behaviour)dst).enabled = b.enabled;
        }

        /// <summary>The components of that type on the active objects of the scene.</summary>
        public static T[] FindObjectsOfType<T>() where T : Component =>
            Host.scene.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        /// <summary>Destroys at the end of the frame, or after t seconds; null is allowed.</summary>
        public static void Destroy(Object obj, float t = 0)
        {
            if (obj is null || obj.destroyed) return;
            Host.destroyQueue.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var child in go._transform.children.ToList()) DestroyNow(child.gameObject);
                go._transform.SetParent(null, true);
                foreach (var c in go.components) c.destroyed = true;
                Host.scene.Remove(go);
            }
            else if (obj is Component c && !(c is Transform))
                c.gameObject.components.Remove(c);
            obj.destroyed = true;
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal bool activeSelf = true;
        internal bool inScene;
        internal readonly List<Component> components = new List<Component>();
        internal readonly Transform _transform;

        /// <summary>Like the rest of an object's members, throws once it is destroyed.</summary>
        public Transform transform => Live_(_transform);

        public GameObject(string name = "New Game Object") : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            _transform = (Transform)Attach(typeof(Transform));
            if (inScene) EnterScene();
        }

        public GameObject gameObject => this;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => Live_(this).activeSelf = value;

        T Live_<T>(T value) => destroyed ? throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.") : value;

        internal Component Attach(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = Live_(this).Attach(type);
            if (inScene && c is MonoBehaviour mb) Host.Awake(mb);
            return c;
        }

        public T GetComponent<T>() where T : class => Live_(components).OfType<T>().FirstOrDefault();

        /// <summary>Puts this object and its children in the scene, then wakes their scripts.</summary>
        internal void EnterScene()
        {
            var all = new List<GameObject>();
            Collect(all);
            foreach (var go in all) { go.inScene = true; Host.scene.Add(go); }
            foreach (var go in all)
                foreach (var mb in go.components.OfType<MonoBehaviour>().ToList()) Host.Awake(mb);
        }

        void Collect(List<GameObject> all)
        {
            all.Add(this);
            foreach (var child in transform.children) child.gameObject.Collect(all);
        }

        static IEnumerable<GameObject> Live => Host.scene.Where(g => !g.destroyed && g.activeInHierarchy).ToList();

        /// <summary>
        /// Unity reads a '/' in the name as a path through the hierarchy; this stub only compares
        /// whole names.
        /// </summary>
        public static GameObject Find(string name) => Live.FirstOrDefault(g => g.name == name);
        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindWithTag(string tag) => Live.FirstOrDefault(g => g.tag == tag);
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Live.Where(g => g.tag == tag).ToArray();
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public new string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>Setting it keeps the world position and rotation.</summary>
        public Transform parent { get => _parent; set => SetParent(value, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            _parent?.children.Remove(this);
            _parent = p;
            p?.children.Add(this);
            if (worldPositionStays) { position = pos; rotation = rot; }
        }

        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, l = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(l.x / s.x, l.y / s.y, l.z / s.z);
        }

        /// <summary>Finds a descendant by a path of names such as "Small/Mid".</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }
    }
}
