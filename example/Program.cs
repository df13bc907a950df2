// Android's part: starts MainActivity, runs the main-thread queue until idle and prints the screen, then
// takes typed lines: "open URL" (a link tapped), "back" (the back key), "save" (the activity may be stopped).
using System.Net;
using System.Text.RegularExpressions;
using Android.Gms.Ads;
using Android.OS;
using Android.Webkit;
using jiofiadmin;

var activity = new MainActivity();
activity.PerformCreate(null);
var web = activity.FindViewById<WebView>(Resource.Id.webView1);
var banner = activity.FindViewById<AdView>(Resource.Id.adView);
for (string line = ""; line != null; line = activity.IsFinishing ? null : Console.ReadLine())
{
	string[] words = line.Split(' ', 2);
	if (words[0] == "open")
		web.LoadUrl(words[1]);
	else if (words[0] == "back" && activity.ShownAd != null)
		activity.ShownAd.Close();
	else if (words[0] == "back")
		activity.OnBackPressed();
	else if (words[0] == "save")
	{
		var state = new Bundle();
		activity.PerformSaveInstanceState(state);
		Console.WriteLine(state);
	}
	Looper.RunUntilIdle();
	Console.WriteLine("---- " + web.Url);
	Console.WriteLine(Regex.Replace(WebUtility.HtmlDecode(Regex.Replace(web.Content ?? "", "<[^>]*>", " ")), @"\s+", " ").Trim());
	if (banner.IsLoaded)
		Console.WriteLine("[banner ad]");
	if (activity.ShownAd != null)
		Console.WriteLine("[interstitial ad on screen]");
}
if (activity.IsFinishing)
	Console.WriteLine("finished");
