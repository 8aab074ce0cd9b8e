// Stand-in for the banner and interstitial ad plug-in (AdMob, Heyzap): it shows nothing and logs each request.
using UnityEngine;

public static class AdsManager {
	public static void ShowBanner () { Debug.Log ("AdsManager: ShowBanner"); }
	public static void HideBanner () { Debug.Log ("AdsManager: HideBanner"); }
	public static void ShowAdmobInterstitial () { Debug.Log ("AdsManager: ShowAdmobInterstitial"); }
	public static void ShowHeyzapInterstitial () { Debug.Log ("AdsManager: ShowHeyzapInterstitial"); }
}
