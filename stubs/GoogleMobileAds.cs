/*
 * Stand-in for the mobile ads plug-in (GoogleMobileAds.Api): banner and interstitial ads that
 * keep their state and reach no network. An interstitial counts as loaded from the frame after
 * LoadAd.
 */
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class BannerView
	{
		internal bool loaded, visible;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

		public void LoadAd(AdRequest request) { loaded = true; }

		public void Show() { visible = true; }

		public void Hide() { visible = false; }
	}

	public class InterstitialAd
	{
		int loadFrame = -1;
		internal int shown;

		public InterstitialAd(string adUnitId) { }

		public void LoadAd(AdRequest request) { loadFrame = Time.frameCount; }

		public bool IsLoaded() { return loadFrame >= 0 && Time.frameCount > loadFrame; }

		public void Show() { shown++; }
	}
}
