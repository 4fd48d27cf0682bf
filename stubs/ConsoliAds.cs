// Stand-in for the ConsoliAds ad service: ads are always available, showing one prints that it
// was shown, and a rewarded video counts as watched to the end.
using System;

public class ConsoliAds
{
    public static ConsoliAds Instance { get; } = new ConsoliAds();

    public static event Action onRewardedVideoAdCompletedEvent;

    public bool IsInterstitialAvailable(int sceneIndex) => true;

    public void ShowInterstitial(int sceneIndex) => Console.WriteLine($"Ad shown: interstitial {sceneIndex}");

    public bool IsRewardedVideoAvailable(int sceneIndex) => true;

    public void ShowRewardedVideo(int sceneIndex)
    {
        Console.WriteLine($"Ad shown: rewarded video {sceneIndex}");
        onRewardedVideoAdCompletedEvent?.Invoke();
    }
}
