/*
 * Keeps one ad manager alive across scene loads and shows banner, interstitial and video ads.
 * Awake claims the static instance and initializes the video ad service, Start builds the banner
 * and interstitial, and other scripts reach it through GetInstance. A duplicate created on a later
 * scene load first makes the surviving instance reload its ads, then destroys itself. Each show
 * call, and each closed interstitial, queues a fresh interstitial load.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;
using System;

public class Ads : MonoBehaviour {
	private static Ads _instance = null;

	public static Ads GetInstance(){
		return _instance;
	}

	public string adUnitIdBanner = "INSERT_ANDROID_BANNER_AD_UNIT_ID_HERE";
	public string adUnitIdInterstitial = "INSERT_ANDROID_INTERSTITIAL_AD_UNIT_ID_HERE"; 

	private BannerView bannerView;
	private InterstitialAd interstitial;
	/// <summary>
	/// Banner placement code: 0 puts the banner at the bottom and any other value puts it at the
	/// top. It is remembered so that ReloadAds rebuilds the banner in the same spot.
	/// </summary>
	private int positionBanner = 1;

	void Awake ()
	{
		// This runs in the newcomer's Awake before the newcomer is destroyed below, so each later
		// scene load refreshes the surviving instance's banner and interstitial.
		if (_instance != null) {
			_instance.ReloadAds(); 
		}

		if (_instance != null && _instance != this) {
			Destroy (this.gameObject);
			return;
		} else {
			_instance = this;
		}

		DontDestroyOnLoad (gameObject);
		Advertisement.Initialize (Advertisement.gameId);
	}

	// Use this for initialization
	void Start () {
		RequestBanner (positionBanner);
		RequestInterstitial ();
	}

	void ReloadAds(){
		RequestBanner (positionBanner);
		interstitial.LoadAd (this.createAdRequest ());
	}

	public void ChangeBannerPosition(int pos){
		RequestBanner (pos);
	}

	/// <summary>
	/// Prefers a loaded interstitial and falls back to the video placement. Either way, it then
	/// starts loading a new interstitial if none is loaded.
	/// </summary>
	public void ShowInterstitialFirst(){
		if (interstitial.IsLoaded ()) {
			interstitial.Show ();
		} else {
			if (Advertisement.IsReady ()) {
				Advertisement.Show ("video");
			}
		}
		if (!interstitial.IsLoaded()) {
			interstitial.LoadAd (this.createAdRequest ());
		}
	}

	public void ShowVideoFirst(){
		if (Advertisement.IsReady ()) {
			Advertisement.Show ("video");
		} else {
			if (interstitial.IsLoaded ()) {
				interstitial.Show ();
			}
		}
		if (!interstitial.IsLoaded()) {
			interstitial.LoadAd (this.createAdRequest ());
		}
	}

	/// <summary>
	/// Unhooking the handlers stops a load that finishes later from calling Show on the hidden
	/// banner.
	/// </summary>
	public void HideBanner(){
		if (bannerView != null) {
			bannerView.Hide ();
			bannerView.OnAdLoaded -= this.HandleAdLoaded;
			bannerView.OnAdFailedToLoad -= this.HandleAdFailedToLoad;
		}
	}

	private void RequestBanner(int position) {
		positionBanner = position;
		// The old banner is destroyed and unhooked before being replaced, so no hidden views pile up
		// and its load events no longer show or hide the new one.
		if (bannerView != null) {
			bannerView.Destroy ();
			bannerView.OnAdLoaded -= this.HandleAdLoaded;
			bannerView.OnAdFailedToLoad -= this.HandleAdFailedToLoad;
		}
		if (positionBanner == 0) {
			bannerView = new BannerView (adUnitIdBanner, AdSize.SmartBanner, AdPosition.Bottom);
		} else {
			bannerView = new BannerView (adUnitIdBanner, AdSize.SmartBanner, AdPosition.Top);
		}
		bannerView.OnAdLoaded += this.HandleAdLoaded;
		bannerView.OnAdFailedToLoad += this.HandleAdFailedToLoad;
		bannerView.LoadAd (this.createAdRequest ());
	}

	private void RequestInterstitial(){
		if (interstitial != null) {
			interstitial.OnAdClosed -= this.HandleInterstitialClosed;
		}
		this.interstitial = new InterstitialAd(adUnitIdInterstitial);
		interstitial.OnAdClosed += this.HandleInterstitialClosed;
		this.interstitial.LoadAd (this.createAdRequest ());
	}

	private AdRequest createAdRequest() {
		return new AdRequest.Builder ()
			.Build ();
	}

	public void HandleAdLoaded(object sender, System.EventArgs args){
		bannerView.Show ();
	}

	public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args){
		bannerView.Hide ();
	}

	public void HandleInterstitialClosed (object sender, System.EventArgs args)
	{
		interstitial.LoadAd (this.createAdRequest ());
	}
}
