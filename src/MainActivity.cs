/*
 * Shows a full-screen WebView with a banner ad and an interstitial ad, starting from a local
 * placeholder page. The web view client then moves to the device page. Back presses walk the web
 * view history and show the interstitial when one is ready, or request another. The nested
 * listener reads two flags on the activity: isFinishActivity decides whether closing the ad ends
 * the activity, and isFirstLoad lets only the first loaded interstitial show itself at once.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Android.Gms.Ads;

namespace jiofiadmin
{
	[Activity(Label = "Jiofi Admin", MainLauncher = true, Icon = "@drawable/icon", Theme = "@android:style/Theme.Black.NoTitleBar")]
	public class MainActivity : Activity
	{
		WebView webView;
		protected AdView mAdView;

		public bool isFinishActivity;

		protected InterstitialAd mInterstitialAd;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.Main);

			mAdView = FindViewById<AdView>(Resource.Id.adView);
			mAdView.LoadAd(new AdRequest.Builder().Build());

			mInterstitialAd = new InterstitialAd(this);
			mInterstitialAd.AdUnitId = GetString(Resource.String.inter_ad_unit_id);
			// The listener keeps a reference to this activity so it can read its flags and call
			// back into it.
			mInterstitialAd.AdListener = new AdListener(this);
			RequestNewInterstitial();

			Window.AddFlags(WindowManagerFlags.Fullscreen);
			Window.AddFlags(WindowManagerFlags.TranslucentNavigation);

			webView = FindViewById<WebView>(Resource.Id.webView1);
			// The client is attached before the placeholder loads, so that load's page-finished
			// callback reaches it and starts the single navigation to the device page.
			webView.SetWebViewClient(new HelloWebViewClient());
			if (Android.OS.Build.VERSION.SdkInt < BuildVersionCodes.Lollipop)
			{
				CookieSyncManager.CreateInstance(this);
			}
			CookieManager.Instance.SetAcceptCookie(true);
			// The flags are cast because this property takes StatusBarVisibility, not SystemUiFlags.
			webView.SystemUiVisibility = (StatusBarVisibility)(SystemUiFlags.HideNavigation | SystemUiFlags.ImmersiveSticky);
			webView.SaveEnabled = true;
			webView.Settings.JavaScriptEnabled = true;
			webView.Settings.SavePassword = true;
			webView.SetInitialScale(100);
			webView.Settings.DisplayZoomControls = false;
			webView.Settings.BuiltInZoomControls = true;
			webView.Settings.SetSupportZoom(true);
			webView.Settings.UseWideViewPort = true;
			webView.Settings.LoadWithOverviewMode = true;
			webView.Settings.SetPluginState(WebSettings.PluginState.On);
			webView.Settings.JavaScriptCanOpenWindowsAutomatically = true;
			webView.Settings.SetRenderPriority(WebSettings.RenderPriority.High);
			webView.Settings.AllowFileAccess = true;
			
			webView.LoadData("<center><b><h1>Searching jioFi..</h1></b></center><div style='height:5000px'>&nbsp;</div>", "text/html", "utf-8");
		}

		public override void OnBackPressed()
		{

			if (webView.CanGoBack())
			{
				// When an ad is ready, it is shown and GoBack still runs; isFinishActivity stays
				// false, so closing the ad requests a fresh one.
				if(mInterstitialAd.IsLoaded)

				{
					mInterstitialAd.Show();
				}else
				RequestNewInterstitial();
				webView.GoBack();
			}
			else
			{
				if (mInterstitialAd.IsLoaded)
				{
					// Set before Show so that OnAdClosed finishes the activity instead of loading
					// another ad.
					isFinishActivity=true;
					mInterstitialAd.Show();
				}
				else
				{
				
				// With no history and no ready ad, the activity leaves at once and only starts a
				// load.
				RequestNewInterstitial();
				base.OnBackPressed();
				}

			}


		}
		protected override void OnSaveInstanceState(Android.OS.Bundle outState)
		{
			webView.SaveState(outState);
			base.OnSaveInstanceState(outState);
		}
		public void finishme(){
			Finish();
		}
		public void RequestNewInterstitial()
		{
			mInterstitialAd.LoadAd(new AdRequest.Builder().Build());
		}

		public bool isFirstLoad=true;

		class AdListener : Android.Gms.Ads.AdListener
		{
			MainActivity that;
			public AdListener(MainActivity t)
			{
				that = t;
			}
			public override void OnAdClosed()
			{
				// isFinishActivity is set only by a back press with no history left, so other
				// closes just reload an ad.
				if (that.isFinishActivity)
				{
					that.finishme();
				}
				else
				{
					that.RequestNewInterstitial();
				}
			}
			public override void OnAdLoaded()
			{
				// Only the first successful load shows straight away; later loaded ads wait for a
				// back press.
				if (that.isFirstLoad)
				{

					that.isFirstLoad = false;
					that.mInterstitialAd.Show();
				}
			}
		}

		private  string otherKeywords=
@"Free Stock
internet idea
Stock Photo
Online Rummy
Stock Photos
10 min email
Tips For Successful
submit site to alexa
99 domain registration
Insurance Plan
Children Stories
Kids Story
Stories For Kids
Daily Healthy Tips
Healthy Eating Tips
Children Stories
Historical Museum
google hindi search engine
best phone launcher
wifi password checker
Bal Majduri
Bal Shram In Hindi
Love Marriage Tips
History
History Articles
Historical
Kids Stories In English
Peepal Tree Information
My Health Care In Hindi
Health Insurance
History Of Web
Peepal Information In Hindi";
	}
}
