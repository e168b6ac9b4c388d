// Stand-in for the AdMob Unity plug-in (ads): keeps and prints whether a banner would show.
using UnityEngine;

public static class AdMobUnityPlugin
{
	/// <summary>
	/// Whether a banner would be on screen now.
	/// </summary>
	public static bool bannerShowing;

	/// <summary>
	/// Starts the ads service, which puts up its banner.
	/// </summary>
	public static void StartAds()
	{
		SetBanner(true, "started");
	}

	public static void ShowAds()
	{
		SetBanner(true, "shown");
	}

	public static void HideAds()
	{
		SetBanner(false, "hidden");
	}

	private static void SetBanner(bool showing, string what)
	{
		bannerShowing = showing;
		Debug.Log("AdMob: ads " + what + ", banner " + (showing ? "showing" : "not showing"));
	}
}
