// Stand-in for the IronSource ad service. An interstitial is ready once one was loaded and until
// it is shown; a rewarded video is always available. Showing an ad prints it and at once raises
// the service's callbacks: an interstitial closes; a rewarded video rewards, then closes.
using System;

public class IronSource
{
    public static readonly IronSource Agent = new IronSource();
    bool interstitialLoaded;

    public void loadInterstitial() => interstitialLoaded = true;
    public bool isInterstitialReady() => interstitialLoaded;
    public bool isRewardedVideoAvailable() => true;

    public void showInterstitial()
    {
        if (!interstitialLoaded) return;
        interstitialLoaded = false;
        Console.WriteLine("ad: interstitial");
        IronSourceEvents.onInterstitialAdClosedEvent?.Invoke();
    }

    public void showRewardedVideo()
    {
        Console.WriteLine("ad: rewarded video");
        IronSourceEvents.onRewardedVideoAdRewardedEvent?.Invoke();
        IronSourceEvents.onRewardedVideoAdClosedEvent?.Invoke();
    }
}

public static class IronSourceEvents
{
    public static Action onInterstitialAdClosedEvent;
    public static Action onRewardedVideoAdRewardedEvent;
    public static Action onRewardedVideoAdClosedEvent;
}
