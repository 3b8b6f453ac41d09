/*
 * Holds static platform, ad and service flags plus a version string. setDevice derives them once
 * from the lowercased device model and OS name, and a second call does nothing. The defaults mark
 * the device as "3" with Heyzap on. An Amazon model switches it to "2", turns Heyzap off and
 * lowers quality to level 2. A Windows OS also turns Heyzap and Everyplay off.
 */
using UnityEngine;

class  SetDevice : MonoBehaviour {

	public static bool bWeb = false;
	public static bool bAmazon = false;
	public static bool bHeyzap = true;
	public static bool bHeyzapAdds = true;
	public static bool bShowFlurryAdds = false;
	public static bool bShowMobClixAdds = true;
	public static bool bShowAppBrain = true;
	public static bool bGameCentre = true;
	public static bool bNotSamsungDevice = false;
	
	public static string strDevice = "0";
	public static string strDeviceVersion = "12";
	/// <summary>
	/// Reads "1.0.12" until setDevice rebuilds it from strDevice.
	/// </summary>
	public static string strVersion = "1.0." + strDeviceVersion;
	public static bool bEveryPlay = false;
	
	private static bool bInit = false;

	public static void setDevice () {
		
		if (bInit) { return; }
		bInit = true;
		
		
		int qualitySetting = 3; // 0,1,2,3
		string strDeviceModel = SystemInfo.deviceModel;
		strDeviceModel = strDeviceModel.ToLower();
		
		bEveryPlay = false;
		
		strDevice = "3";				
		bHeyzap = true;
		bHeyzapAdds = true;
		bNotSamsungDevice = true;
	
		
		if(strDeviceModel.Contains("amazon")) { 
			// Amazon
			strDevice = "2";
			bHeyzap = false;
			bHeyzapAdds = false;
			bAmazon = true;
			qualitySetting = 2;
		}
		
		// If the target device runs windows set Everyplay and heyzap to false 
		string strDeviceOS = SystemInfo.operatingSystem;
		strDeviceOS = strDeviceOS.ToLower();
		if(strDeviceOS.Contains("windows")) {
			bHeyzap = false;
			bHeyzapAdds = false;
			bEveryPlay = false;
		}
		
		if (Application.platform == RuntimePlatform.OSXWebPlayer ||
			Application.platform == RuntimePlatform.WindowsWebPlayer) {
			bWeb = true;
		}
		
		// Default path gives "1.3.12"; an Amazon model gives "1.2.12".
		strVersion = "1." + strDevice + "." + strDeviceVersion;
		
		// Default quality index is 3 unless the Amazon branch lowered it to 2.
		QualitySettings.SetQualityLevel(qualitySetting);
		
	}

}
