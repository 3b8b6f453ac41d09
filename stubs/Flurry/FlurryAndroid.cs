// Stands in for the Flurry analytics and ads plug-in for Android. Logs each call, sends nothing; no ad is ever available.
using System.Collections.Generic;

public enum FlurryAdPlacement
{
	BOTTOM_BANNER,
	CENTERED_BANNER,
	INTERSTITIAL_GAMEPLAY
}

public static class FlurryAndroid
{
	public static void onStartSession(string apiKey, bool initializeAds, bool enableTestAds)
	{
		ServiceLog.Call("FlurryAndroid.onStartSession", apiKey, initializeAds, enableTestAds);
	}

	public static void onEndSession()
	{
		ServiceLog.Call("FlurryAndroid.onEndSession");
	}

	public static void logEvent(string eventName)
	{
		ServiceLog.Call("FlurryAndroid.logEvent", eventName);
	}

	public static void logEvent(string eventName, bool isTimed)
	{
		ServiceLog.Call("FlurryAndroid.logEvent", eventName, isTimed);
	}

	public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
	{
		ServiceLog.Call("FlurryAndroid.logEvent", eventName, parameters, isTimed);
	}

	public static bool checkIfAdIsAvailable(string adSpace, FlurryAdPlacement placement, long timeout)
	{
		ServiceLog.Call("FlurryAndroid.checkIfAdIsAvailable", adSpace, placement, timeout);
		return false;
	}

	public static void fetchAdsForSpace(string adSpace, FlurryAdPlacement placement)
	{
		ServiceLog.Call("FlurryAndroid.fetchAdsForSpace", adSpace, placement);
	}

	public static void displayAd(string adSpace, FlurryAdPlacement placement, long timeout)
	{
		ServiceLog.Call("FlurryAndroid.displayAd", adSpace, placement, timeout);
	}

	public static void removeAd(string adSpace)
	{
		ServiceLog.Call("FlurryAndroid.removeAd", adSpace);
	}
}
