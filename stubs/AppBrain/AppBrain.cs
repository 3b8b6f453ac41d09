// Stands in for the AppBrain (AppLift) ads plug-in. Logs each call, shows nothing.
namespace AppLift
{
	public static class AppBrain
	{
		static readonly AppBrainAds ads = new AppBrainAds();

		public static void Init()
		{
			ServiceLog.Call("AppBrain.Init");
		}

		public static AppBrainAds GetAds()
		{
			return ads;
		}
	}

	public class AppBrainAds
	{
		public void ShowInterstitial(bool showOnlyIfReady)
		{
			ServiceLog.Call("AppBrain.GetAds().ShowInterstitial", showOnlyIfReady);
		}
	}
}
