// Stand-ins for the ad service (AdsHandler) and the analytics plugin (GoogleUniversalAnalytics): nothing is
// sent anywhere; each prints what it would have asked for.
using System;

public class AdsHandler
{
	public static AdsHandler Instance = new AdsHandler();

	public void LoadAd() { Console.WriteLine("Interstitial ad asked for"); }
}

public class GoogleUniversalAnalytics
{
	public static GoogleUniversalAnalytics Instance = new GoogleUniversalAnalytics();

	public void sendEventHit(string eventCategory, string eventAction, string eventLabel = null, int eventValue = -1)
	{
		Console.WriteLine("Analytics event " + eventCategory + " / " + eventAction);
	}
}
