// Stand-in for the FairyGUI UI framework (not the framework's code): the UI objects the game
// calls, written from the game's calls. Objects keep their place, size, text and state; the
// host shows them as text.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FairyGUI
{
    public class GObject
    {
        public string name = string.Empty;
        public float x, y, width, height, rotation;
        public bool visible = true;
        public bool touchable = true;
        public int sortingOrder;
        /// <summary>A child shown only on these pages of its component's controller.</summary>
        internal Controller gear;
        internal int[] gearPages;
        /// <summary>A child shown only while this sibling, its group, is shown.</summary>
        internal GObject group;
        /// <summary>visible, on a page of its controller that shows it, and in a shown group.</summary>
        public bool shown => visible && (gear == null || System.Array.IndexOf(gearPages, gear.selectedIndex) >= 0) && (group == null || group.shown);
        public virtual string text { get; set; } = string.Empty;
        public GComponent parent { get; internal set; }
        public bool isDisposed { get; private set; }
        public readonly EventListener onClick = new EventListener();
        public readonly EventListener onTouchBegin = new EventListener();
        public readonly EventListener onTouchMove = new EventListener();
        public readonly EventListener onTouchEnd = new EventListener();

        public Vector3 position { get => new Vector3(x, y, 0); set => SetXY(value.x, value.y); }
        public void SetXY(float x, float y) { this.x = x; this.y = y; }

        public GComponent asCom => this as GComponent;
        public GButton asButton => this as GButton;
        public GGraph asGraph => this as GGraph;
        public GTextField asTextField => this as GTextField;
        public GTextInput asTextInput => this as GTextInput;
        public GList asList => this as GList;
        public GProgressBar asProgress => this as GProgressBar;
        public GLoader asLoader => this as GLoader;

        public GTweener TweenMove(Vector2 end, float duration) =>
            GTween.To(this, new Vector2(x, y), end, duration, v => SetXY(v.x, v.y));

        /// <summary>A point of this object in GRoot's space.</summary>
        public Vector2 LocalToGlobal(Vector2 p)
        {
            // Only positions are added up here, while FairyGUI also applies the scale, rotation
            // and pivot of the object and its parents.
            for (GObject o = this; o != null; o = o.parent) { p.x += o.x; p.y += o.y; }
            return p;
        }

        public void RemoveFromParent() => parent?.RemoveChild(this);

        public virtual void Dispose()
        {
            if (isDisposed) return;
            isDisposed = true;
            RemoveFromParent();
            GTween.Kill(this);
        }
    }

    public class GComponent : GObject
    {
        /// <summary>In display order; a child with a higher sortingOrder stays above the rest.</summary>
        public readonly List<GObject> children = new List<GObject>();
        public readonly List<Controller> Controllers = new List<Controller>();
        internal readonly List<Transition> transitions = new List<Transition>();

        public GObject GetChild(string name) => children.FirstOrDefault(c => c.name == name);
        public Controller GetController(string name) => Controllers.FirstOrDefault(c => c.name == name);
        public Transition GetTransition(string name) => transitions.FirstOrDefault(t => t.name == name);

        public GObject AddChild(GObject child)
        {
            child.RemoveFromParent();
            int at = children.FindIndex(c => c.sortingOrder > child.sortingOrder);
            children.Insert(at < 0 ? children.Count : at, child);
            child.parent = this;
            return child;
        }

        public void RemoveChild(GObject child)
        {
            if (children.Remove(child)) child.parent = null;
        }

        public override void Dispose()
        {
            foreach (var c in children.ToList()) c.Dispose();
            base.Dispose();
        }
    }

    public class GButton : GComponent
    {
        public bool selected;
        internal bool check;
    }

    public class TextFormat
    {
        public int size = 24;
        public Color color = Color.white;
    }

    public class GTextField : GObject
    {
        public TextFormat textFormat = new TextFormat();
        public Color color { get => textFormat.color; set => textFormat.color = value; }
    }

    public class GRichTextField : GTextField { }

    public class GTextInput : GTextField
    {
        public readonly EventListener onChanged = new EventListener();
        public readonly EventListener onFocusIn = new EventListener();
        public readonly EventListener onFocusOut = new EventListener();
    }

    public class GImage : GObject { }

    public class GLoader : GObject
    {
        public string url;
    }

    public class GoWrapper
    {
        public readonly GameObject wrapTarget;
        public GoWrapper(GameObject go) { wrapTarget = go; }
    }

    public class GGraph : GObject
    {
        public GoWrapper nativeObject { get; private set; }
        public void SetNativeObject(GoWrapper obj) => nativeObject = obj;
    }

    public class GProgressBar : GComponent
    {
        public double value;
        public GTweener TweenValue(double end, float duration) =>
            GTween.To(this, new Vector2((float)value, 0), new Vector2((float)end, 0), duration, v => value = v.x);
    }

    public delegate void ListItemRenderer(int index, GObject item);

    public class GList : GComponent
    {
        public ListItemRenderer itemRenderer;
        internal string itemComponent;
        int count;

        /// <summary>Makes that many items from the default item and renders each.</summary>
        public int numItems
        {
            get => count;
            set
            {
                count = value;
                // Every old item is disposed and each one is built anew here, while FairyGUI keeps
                // existing items and only adds or removes the difference.
                foreach (var c in children.ToList()) c.Dispose();
                for (int i = 0; i < value; i++)
                {
                    var item = UIPackage.CreateObject(UIPackage.current, itemComponent);
                    item.name = i.ToString();
                    AddChild(item);
                    itemRenderer?.Invoke(i, item);
                }
            }
        }
    }

    public class Controller
    {
        public string name;
        public int pageCount;
        /// <summary>
        /// A plain field here, so setting it raises no change event as FairyGUI's controller does,
        /// and shown reads it on each check.
        /// </summary>
        public int selectedIndex;
    }

    public delegate void PlayCompleteCallback();

    /// <summary>An animation of a component: its callback runs when its time is up.</summary>
    public class Transition
    {
        public string name;
        public float duration;
        PlayCompleteCallback onComplete;

        public void Play() => Play(null);
        public void Play(PlayCompleteCallback callback) => Start(callback);
        /// <summary>
        /// Like Play, this only waits the duration and calls back, while FairyGUI's transitions
        /// also animate the children.
        /// </summary>
        public void PlayReverse(PlayCompleteCallback callback) => Start(callback);

        void Start(PlayCompleteCallback callback)
        {
            onComplete = callback;
            Timers.inst.Add(duration, 1, End);
        }

        void End(object param) => onComplete?.Invoke();
    }

    public class UIContentScaler : MonoBehaviour
    {
        public int designResolutionX = 750;
        public int designResolutionY = 1334;
    }

    public class GRoot : GComponent
    {
        public static GRoot inst { get; private set; } = new GRoot();
        /// <summary>
        /// Fixed at 750 by 1334 here, while FairyGUI sizes GRoot from the screen and the content
        /// scaler.
        /// </summary>
        GRoot() { width = 750; height = 1334; }
        /// <summary>
        /// Gives the point back unchanged, while FairyGUI converts a screen point into GRoot's
        /// scaled space.
        /// </summary>
        public Vector2 GlobalToLocal(Vector2 p) => p;

        /// <summary>A new, empty stage, for a new start in the same process.</summary>
        public static void Reset() => inst = new GRoot();
    }
}
