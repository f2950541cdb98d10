// Stand-in for the ads and analytics SDK (not the SDK's code). Analytics events are printed; no
// ad is ever ready or shown, so every ad call answers with its "_fail" event. Only a test's own
// call may set adsSucceed.
using System;

public class ADManager
{
    public static ADManager Instance { get; } = new ADManager();

    /// <summary>False in the game; a test may set it to answer "_ready_success" and "_video_success".</summary>
    public bool adsSucceed;

    public void TJCustomEvent(string id, string label) => Console.Error.WriteLine($"[analytics] {id} {label}");

    public void IsAdReady(string id) => EventManager.GetInstance.DispatchEvent(id + (adsSucceed ? "_ready_success" : "_ready_fail"));

    public void OpenAd(string id) => EventManager.GetInstance.DispatchEvent(id + (adsSucceed ? "_video_success" : "_video_fail"));

    public void ShockPhoneTime(int milliseconds) => Console.WriteLine($"[vibrate] {milliseconds} ms");
}
