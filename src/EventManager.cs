using System;
using System.Collections.Generic;

/// <summary>
/// The game's event bus. Listeners run in the order they were added; a listener may add or
/// remove listeners while an event runs: one removed before its turn is skipped, one added runs
/// from the next dispatch on.
/// </summary>
public class EventManager
{
    private static EventManager _inst;

    private Dictionary<string, List<Action<object>>> listeners = new Dictionary<string, List<Action<object>>>();

    public static EventManager GetInstance
    {
        get
        {
            if (_inst == null)
            {
                _inst = new EventManager();
            }
            return _inst;
        }
    }

    public void AddEventListener(string name, Action<object> handler)
    {
        if (!listeners.ContainsKey(name))
        {
            listeners[name] = new List<Action<object>>();
        }
        listeners[name].Add(handler);
    }

    public void RemoveEventListener(string name, Action<object> handler)
    {
        if (listeners.ContainsKey(name))
        {
            listeners[name].Remove(handler);
        }
    }

    public void DispatchEvent(string name, object data = null)
    {
        if (!listeners.ContainsKey(name))
        {
            return;
        }
        List<Action<object>> list = listeners[name];
        foreach (Action<object> handler in list.ToArray())
        {
            if (list.Contains(handler))
            {
                handler(data);
            }
        }
    }
}
