// Stand-in for the HMAdsManager ad service: it serves no ads; it prints the places asked for and
// keeps whether the banner is shown.
using UnityEngine;

public static class HMAdsManager
{
	static bool bannerShown;
	
	public static void StartAdsSession()
	{
		Debug.Log("Ads: session started");
	}
	
	/// <summary>
	/// No ad is ever served, so the caller always gets false.
	/// </summary>
	public static bool ShowAdForPlace(string place)
	{
		Debug.Log("Ads: no ad for place \"" + place + "\"");
		return false;
	}
	
	public static void ShowBannerAd(bool animated, float delay)
	{
		bannerShown = true;
		PrintBanner();
	}
	
	public static void HideBannerAd(bool animated, float delay)
	{
		bannerShown = false;
		PrintBanner();
	}
	
	static void PrintBanner()
	{
		Debug.Log("Ads: banner " + (bannerShown ? "shown" : "hidden"));
	}
}
