using System.IO;
using System.Reflection;
using DG.Tweening;
using FairyGUI;
using Game.CrazyBus.Scripts.UI;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the start example does, in a world emptied of the last test's objects,
/// singletons and timers. fresh also empties the PlayerPrefs and the rank server; without it the
/// last launch's stay, as on a phone.
/// </summary>
public static class World
{
    public static Example.Game Boot(bool fresh = true)
    {
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "crazybus-tests-prefs.json");
        if (fresh) PlayerPrefs.DeleteAll();
        Host.Reset();
        GRoot.Reset();
        Timers.Reset();
        DOTween.Reset();
        AudioSource.played.Clear();
        ADManager.Instance.adsSucceed = false;
        if (fresh) HttpNet.instance = new HttpNet();
        foreach (var type in new[] { typeof(UserManager), typeof(EventManager), typeof(UIManager), typeof(LayerManager), typeof(ObjArrowManager) })
            foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic))
                if (f.FieldType == type) f.SetValue(null, null);
        return Example.Game.Start();
    }

    /// <summary>What the game printed to standard error while run ran.</summary>
    public static string Log(System.Action run)
    {
        var log = new StringWriter();
        var stderr = System.Console.Error;
        System.Console.SetError(log);
        try { run(); }
        finally { System.Console.SetError(stderr); }
        return log.ToString();
    }

    /// <summary>The player past the tutorial, at the home screen.</summary>
    public static Example.Game PastTutorial()
    {
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "crazybus-tests-prefs.json");
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("FirstLogin", 1);
        PlayerPrefs.SetInt("isNewGuide", 0);
        HttpNet.instance = new HttpNet();
        return Boot(false);
    }
}
