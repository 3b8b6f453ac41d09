/*
 * Wraps the Flurry Android ad calls in static helpers that take an ad space name and an integer
 * placement code, which Placement converts before each check, fetch or display.
 */
using UnityEngine;

class Adverts {

	
	static public bool bIsAdAvail(string strAd, int p)
	{
		bool bAdAvail = false;
			FlurryAndroid.checkIfAdIsAvailable(strAd, Placement(p), 5000);	
			bAdAvail = true;
		
			return  bAdAvail;
		
	}


	static public void FetchAd(string strAd, int p)
	{
		FlurryAndroid.fetchAdsForSpace(strAd, Placement(p));
		
	}
	
	
	/// <summary>
	/// Codes 0, 1 and 2 select bottom banner, centered banner and gameplay interstitial; any other
	/// code, such as 5 or -1, falls back to centered banner.
	/// </summary>
	static FlurryAdPlacement Placement(int placement)
	{
		FlurryAdPlacement adPlacement = FlurryAdPlacement.CENTERED_BANNER;
		
		if (placement == 0) { adPlacement = FlurryAdPlacement.BOTTOM_BANNER; }
		if (placement == 1) { adPlacement = FlurryAdPlacement.CENTERED_BANNER; }
		if (placement == 2) { adPlacement = FlurryAdPlacement.INTERSTITIAL_GAMEPLAY; }
		
		
		return adPlacement;
	}
	
	
	static public void DisplayAd(string strAd, int p)
	{
		FlurryAndroid.displayAd(strAd, Placement(p), 5000);
	}
	
	static public void RemoveAd(string strAd)
	{
		FlurryAndroid.removeAd(strAd);
	}
	
	static public void RemoveAllAds()
	{
		FlurryAndroid.removeAd("Top");
		FlurryAndroid.removeAd("Bottom");
		FlurryAndroid.removeAd("Full");
	}
}
