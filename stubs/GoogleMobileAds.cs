// Stand-in for the ad SDK: no network; an ad loads at once and showing it prints its unit.
using System;

namespace GoogleMobileAds.Api {
	public class AdRequest {
		public class Builder {
			public AdRequest Build() => new AdRequest();
		}
	}

	public class InterstitialAd {
		string adUnitId;
		bool loaded;

		public InterstitialAd(string adUnitId) => this.adUnitId = adUnitId;
		public void LoadAd(AdRequest request) => loaded = true;
		public bool IsLoaded() => loaded;
		public void Show() => Console.WriteLine("Interstitial ad shows for " + adUnitId);
	}
}
