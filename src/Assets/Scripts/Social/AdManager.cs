/*
 * Holds at most one Google Mobile Ads banner and one interstitial, and each load method destroys
 * the previous instance before creating and loading a new one. ShowInterstitialAd expects
 * InitializeInterstitialAd to have run first, and it shows the ad only once loading has finished.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class AdManager : MonoBehaviour
{
		private BannerView bannerView;
		private InterstitialAd interstitial;

		public void InitializeInterstitialAd ()
		{
				string unitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";

				if (interstitial != null) {
						interstitial.Destroy ();
				}
				this.interstitial = new InterstitialAd (unitId);
				AdRequest request = new AdRequest.Builder ().Build ();
				interstitial.LoadAd (request);
		}
	
		public void ShowBannerAd ()
		{
				string adUnitId = "YOUR_BANNER_AD_UNIT_ID";

				if (bannerView != null) {
						bannerView.Destroy ();
				}
				bannerView = new BannerView (adUnitId, AdSize.Banner, AdPosition.Top);
				AdRequest request = new AdRequest.Builder ().Build ();
				bannerView.LoadAd (request);
		}

		public void HideBannerAd ()
		{
				if (bannerView != null) {
						// Hide keeps the banner instance, and the next ShowBannerAd destroys it
						// and loads a new one.
						bannerView.Hide (); 
				}
		}

		public void ShowInterstitialAd ()
		{
				if (interstitial.IsLoaded ()) {
						interstitial.Show ();
				}
		}
}
