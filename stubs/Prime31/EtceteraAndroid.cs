// Stands in for the Android device-services plug-in: web view, mail composer, review prompt. Logs each call, opens nothing.
public static class EtceteraAndroid
{
	public static void showCustomWebView(string url, bool disableTitle, bool disableBackButton)
	{
		ServiceLog.Call("EtceteraAndroid.showCustomWebView", url, disableTitle, disableBackButton);
	}

	public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML)
	{
		ServiceLog.Call("EtceteraAndroid.showEmailComposer", toAddress, subject, text, isHTML);
	}

	public static void askForReview(int launchesUntilPrompt, int hoursUntilFirstPrompt, int hoursBetweenPrompts, string title, string message, bool isAmazonAppStore)
	{
		ServiceLog.Call("EtceteraAndroid.askForReview", launchesUntilPrompt, hoursUntilFirstPrompt, hoursBetweenPrompts, title, message, isAmazonAppStore);
	}
}
