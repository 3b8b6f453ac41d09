// Stands in for the Heyzap leaderboards and ads plug-in. Logs each call, sends no score and shows nothing.
public static class HeyzapLib
{
	public static void load(bool showCheckinButton)
	{
		ServiceLog.Call("HeyzapLib.load", showCheckinButton);
	}

	public static void enableAds()
	{
		ServiceLog.Call("HeyzapLib.enableAds");
	}

	public static void showAd()
	{
		ServiceLog.Call("HeyzapLib.showAd");
	}

	public static void showLeaderboards()
	{
		ServiceLog.Call("HeyzapLib.showLeaderboards");
	}

	public static void showLeaderboards(string levelCode)
	{
		ServiceLog.Call("HeyzapLib.showLeaderboards", levelCode);
	}

	public static void submitScore(string score, string displayText, string levelCode)
	{
		ServiceLog.Call("HeyzapLib.submitScore", score, displayText, levelCode);
	}
}
