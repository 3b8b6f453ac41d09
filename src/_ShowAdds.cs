using UnityEngine;

internal class _ShowAdds
{
	public static void ShowAddsMainMenu()
	{
		if (SetDevice.bShowFlurryAdds)
		{
			#if UNITY_IPHONE || UNITY_ANDROID
	    	Adverts.FetchAd("Bottom", 0);
	    	Adverts.FetchAd("Top", 1);
	    	Adverts.RemoveAllAds();	   
	    	#endif
	 	}
		
		if (SetDevice.bShowMobClixAdds)
		{
			MobclixAndroid.hideBanner(true);	
			MobclixAndroid.getAd();		
			MobclixAndroid.createBanner (MobclixAndroidAd.SPECIAL_AD , MobclixAdPlacement.kMobclixAdPositionTopCenter );
		}			
    }
	
	public static void ShowAddsPreGame()
	{		
		if (SetDevice.bShowMobClixAdds)
		{
			MobclixAndroid.hideBanner(true);		
			MobclixAndroid.createBanner (MobclixAndroidAd.SPECIAL_AD , MobclixAdPlacement.kMobclixAdPositionTopCenter );
		}			
	}
	
	public static void ShowAddsInGame()
	{	
		if (SetDevice.bShowFlurryAdds)
		{
			#if UNITY_IPHONE || UNITY_ANDROID
	    	Adverts.RemoveAllAds();
	    	Adverts.DisplayAd("Bottom", 0);
	    	#endif
	 	}
		
		if (SetDevice.bShowMobClixAdds)
		{
			MobclixAndroid.hideBanner(true);		
			MobclixAndroid.createBanner (MobclixAndroidAd.SPECIAL_AD , MobclixAdPlacement.kMobclixAdPositionBottomCenter );
		}			
	}
	
	public static void RemoveAdds()
	{
		#if UNITY_IPHONE || UNITY_ANDROID
		if (SetDevice.bShowFlurryAdds)
    		Adverts.RemoveAllAds();
		#endif

		if (SetDevice.bShowMobClixAdds)
			MobclixAndroid.hideBanner(true);			
    }
}
