// Stands in for the Mobclix banner ads plug-in for Android. Logs each call, shows nothing.
public enum MobclixAndroidAd
{
	SPECIAL_AD
}

public enum MobclixAdPlacement
{
	kMobclixAdPositionTopCenter,
	kMobclixAdPositionBottomCenter
}

public static class MobclixAndroid
{
	public static void hideBanner(bool destroy)
	{
		ServiceLog.Call("MobclixAndroid.hideBanner", destroy);
	}

	public static void getAd()
	{
		ServiceLog.Call("MobclixAndroid.getAd");
	}

	public static void createBanner(MobclixAndroidAd ad, MobclixAdPlacement placement)
	{
		ServiceLog.Call("MobclixAndroid.createBanner", ad, placement);
	}
}
