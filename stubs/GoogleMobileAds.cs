// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api), an ad service that is not rebuilt: ads
// load at once and raise their events, and what would be shown is printed.
using System;

namespace GoogleMobileAds.Api {
	public enum AdPosition {
		Top,
		Bottom
	}

	public class AdSize {
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public class AdFailedToLoadEventArgs : EventArgs {}

	public class AdRequest {
		/// <summary>A test's own setting: false makes every load fill nothing.</summary>
		public static bool fill = true;

		public class Builder {
			public AdRequest Build() => new AdRequest();
		}
	}

	public class BannerView {
		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		readonly AdPosition position;
		bool shown;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position) {
			this.position = position;
		}

		public void LoadAd(AdRequest request) {
			if (AdRequest.fill)
				OnAdLoaded?.Invoke(this, EventArgs.Empty);
			else
				OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs());
		}

		public void Show() {
			shown = true;
			Console.WriteLine("[ad] banner shown at " + position);
		}

		public void Hide() {
			if (shown)
				Console.WriteLine("[ad] banner at " + position + " hidden");
			shown = false;
		}

		/// <summary>Releases the native view, which also takes it off the screen.</summary>
		public void Destroy() {
			Console.WriteLine("[ad] banner at " + position + " destroyed");
		}
	}

	public class InterstitialAd {
		public event EventHandler<EventArgs> OnAdClosed;
		bool loaded;

		public InterstitialAd(string adUnitId) {}

		public void LoadAd(AdRequest request) => loaded = AdRequest.fill;
		public bool IsLoaded() => loaded;

		/// <summary>The player closes it at once.</summary>
		public void Show() {
			loaded = false;
			Console.WriteLine("[ad] interstitial shown and closed");
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}
	}
}
