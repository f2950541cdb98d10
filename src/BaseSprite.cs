using System;
using System.Collections.Generic;
using FairyGUI;

/// <summary>
/// Base of every screen: mainView is the FairyGUI component it shows, and doOnce and doFrame
/// are its timers, cancelled by dispose.
/// </summary>
public class BaseSprite
{
    public GComponent mainView;

    public bool hasDispose = false;

    private List<TimerCallback> timers = new List<TimerCallback>();

    /// <summary>
    /// Adds the package, creates the component and calls onComplete with mainView set. show puts
    /// the view on screen; without it the caller places the view itself. isPopup is passed false
    /// by every caller and changes nothing.
    /// </summary>
    public void createUIAsync(string package, string component, Action<object> onComplete, bool isPopup = false, bool show = false)
    {
        UIPackage.AddPackage("UI/" + package);
        UIPackage.CreateObjectAsync(package, component, delegate (GObject obj)
        {
            mainView = obj.asCom;
            if (show)
            {
                GRoot.inst.AddChild(mainView);
            }
            onComplete(mainView);
        });
    }

    public void doOnce(float delay, TimerCallback callback, object param = null)
    {
        timers.Add(callback);
        Timers.inst.Add(delay, 1, callback, param);
    }

    public void doFrame(TimerCallback callback)
    {
        timers.Add(callback);
        Timers.inst.AddUpdate(callback);
    }

    public void dispose()
    {
        foreach (TimerCallback callback in timers)
        {
            Timers.inst.Remove(callback);
        }
        timers.Clear();
        if (mainView != null)
        {
            mainView.RemoveFromParent();
            mainView.Dispose();
        }
        hasDispose = true;
    }
}
