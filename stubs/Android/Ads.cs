// Stand-in for Google Play services Ads: no ad network; a request fills on the main-thread queue,
// and an interstitial shown stays on screen over its activity until the user closes it.
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.Gms.Ads
{
	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() => new AdRequest();
		}
	}

	public abstract class AdListener
	{
		public virtual void OnAdClosed()
		{
		}

		public virtual void OnAdLoaded()
		{
		}
	}

	public class AdView : View
	{
		public AdView(Context context) : base(context)
		{
		}

		public string AdUnitId { get; set; }
		public bool IsLoaded { get; private set; }

		public void LoadAd(AdRequest request) => Looper.Post(() => IsLoaded = true);
	}

	public class InterstitialAd
	{
		readonly Activity activity;

		public InterstitialAd(Context context) => activity = (Activity)context;

		public string AdUnitId { get; set; }
		public AdListener AdListener { get; set; }
		public bool IsLoaded { get; private set; }

		public void LoadAd(AdRequest request) => Looper.Post(() =>
		{
			IsLoaded = true;
			AdListener?.OnAdLoaded();
		});

		public void Show()
		{
			if (!IsLoaded)
				return;
			IsLoaded = false;
			activity.ShownAd = this;
		}

		/// <summary>The user closes the ad on screen (the back key).</summary>
		public void Close()
		{
			activity.ShownAd = null;
			AdListener?.OnAdClosed();
		}
	}
}
