// Stand-in for the phone (not the platform's code): a device id kept with the game's settings,
// and the app's package name.
using UnityEngine;

public static class AndroidManager
{
    public static string GetImei()
    {
        if (!PlayerPrefs.HasKey("deviceId")) PlayerPrefs.SetString("deviceId", System.Guid.NewGuid().ToString("N").Substring(0, 15));
        return PlayerPrefs.GetString("deviceId");
    }

    public static string GetPackageName() => "com.crazybus.game";
}
