/*
 * Runs MainActivity on the stub framework against a fake router on loopback, which is set as
 * HttpClient's default proxy, so every page the web view fetches reaches that router. Each test
 * gets a Router answering 200 from the field initializer. It launches the activity, drains the
 * main-thread queue and then checks the web view's URL and HTML, the targets the router logged,
 * the ad state and the finishing flag. A test that builds a second Router replaces the proxy,
 * because each constructor overwrites HttpClient.DefaultProxy.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using Android.Gms.Ads;
using Android.OS;
using Android.Views;
using Android.Webkit;
using jiofiadmin;
using Xunit;

// One class, so the tests share the main-thread queue and HttpClient.DefaultProxy one at a time.
public class MainActivityTests : IDisposable
{
	const string Index = "http://jiofi.local.html/index.htm";
	const string Device = "http://jiofi.local.html/device.htm";
	readonly Router router = new Router(200);

	public void Dispose() => router.Dispose();

	/// <summary>
	/// The cap of 100 items makes the test fail, instead of hang, if work keeps posting more work,
	/// such as a reload that never stops retrying.
	/// </summary>
	static void RunUntilIdle()
	{
		for (int i = 0; i < 100; i++)
			if (!Looper.RunOne())
				return;
		Assert.Fail("the main-thread queue never goes idle");
	}

	static MainActivity Launch()
	{
		var activity = new MainActivity();
		activity.PerformCreate(null);
		RunUntilIdle();
		return activity;
	}

	static WebView Web(MainActivity activity) => activity.FindViewById<WebView>(Resource.Id.webView1);

	[Fact]
	public void LaunchShowsPlaceholderThenRouterPageOnceWithAds()
	{
		var activity = new MainActivity();
		activity.PerformCreate(null);
		var web = Web(activity);
		// Stops at the first item that sets Content, so the placeholder can be seen before any
		// fetch has run; the empty request log confirms that.
		while (web.Content == null && Looper.RunOne())
		{
		}
		Assert.Contains("Searching jioFi..", web.Content);
		Assert.Empty(router.Requests);
		RunUntilIdle();

		Assert.Equal(Index, web.Url);
		Assert.Contains("page /index.htm", web.Content);
		Assert.Equal(new[] { Index }, router.Requests);
		Assert.True(activity.FindViewById<AdView>(Resource.Id.adView).IsLoaded);
		Assert.Equal("ca-app-pub-3940256099942544/1033173712", activity.ShownAd.AdUnitId);
		Assert.True(activity.Window.Flags.HasFlag(WindowManagerFlags.Fullscreen));
		Assert.True(web.Settings.JavaScriptEnabled && web.Settings.BuiltInZoomControls && web.Settings.SupportZoom);
		Assert.True(CookieManager.Instance.AcceptCookie());
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void NotConnectedShowsNoticeWithoutRetry(bool listening)
	{
		// When not listening, the stopped port refuses the connection and the fetch fails. When
		// listening, it gets a 404. Either way the proxy now points at this router, so a count of
		// 0 or 1 shows there was no retry.
		using var answer404 = new Router(404);
		if (!listening)
			answer404.Dispose();

		var web = Web(Launch());

		Assert.Contains("This device is not connected to jioFi", web.Content);
		Assert.Equal(listening ? 1 : 0, answer404.Requests.Count);
	}

	[Theory]
	[InlineData("<img src='icon.png'>")]
	[InlineData("<script src='app.js'></script>")]
	public void FailedImageOrScriptKeepsTheRouterPage(string resource)
	{
		// Extra is added to every page body. The png gets a 404 and the js connection is dropped,
		// so each resource fails as a request outside the main frame.
		router.Extra = resource;

		var web = Web(Launch());

		Assert.Contains(router.Requests, r => r != Index);
		Assert.Equal(Index, web.Url);
		Assert.Contains("page /index.htm", web.Content);
	}

	[Fact]
	public void BackInHistoryWithAdReadyShowsItAndGoesBack()
	{
		var activity = Launch();
		var ad = activity.ShownAd;
		ad.Close();
		Web(activity).LoadUrl(Device);
		RunUntilIdle();
		// Show cleared IsLoaded, so true here means the closed ad was loaded again by the time the
		// queue drained.
		Assert.True(ad.IsLoaded);
		Assert.Null(activity.ShownAd);

		activity.OnBackPressed();
		RunUntilIdle();

		Assert.Same(ad, activity.ShownAd);
		Assert.Equal(Index, Web(activity).Url);
		Assert.False(activity.IsFinishing);
	}

	[Fact]
	public void BackInHistoryWithNoAdReadyRequestsOneAndGoesBack()
	{
		var activity = Launch();
		var ad = activity.ShownAd;
		Web(activity).LoadUrl(Device);
		RunUntilIdle();
		Assert.False(ad.IsLoaded);

		activity.OnBackPressed();
		RunUntilIdle();

		Assert.True(ad.IsLoaded);
		Assert.Equal(Index, Web(activity).Url);
		Assert.False(activity.IsFinishing);
	}

	[Fact]
	public void BackAtFirstPageWithAdReadyFinishesWhenTheAdCloses()
	{
		var activity = Launch();
		var ad = activity.ShownAd;
		ad.Close();
		RunUntilIdle();

		activity.OnBackPressed();
		Assert.Same(ad, activity.ShownAd);
		Assert.False(activity.IsFinishing);

		// The stub's Close calls OnAdClosed directly, so the activity finishes without another
		// RunUntilIdle.
		ad.Close();
		Assert.True(activity.IsFinishing);
	}

	[Fact]
	public void BackAtFirstPageWithNoAdReadyFinishesAtOnce()
	{
		var activity = Launch();

		// Launch leaves the ad on screen, with IsLoaded cleared by Show, so no ad is ready.
		activity.OnBackPressed();

		Assert.True(activity.IsFinishing);
	}

	[Fact]
	public void SaveStatePutsTheRouterPageIntoTheBundle()
	{
		var activity = Launch();
		var state = new Bundle();

		activity.PerformSaveInstanceState(state);

		Assert.Equal(Index, ((string[])state.Get("urls"))[(int)state.Get("current")]);
	}

	// The router on loopback, reached as the proxy: it answers each page with its path, Extra and the given
	// status, each .png with 404, and drops the connection for each .js.
	sealed class Router : IDisposable
	{
		/// <summary>
		/// Port 0 lets the OS pick a free port, which the constructor then reads back for the proxy
		/// URL.
		/// </summary>
		readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		public readonly List<string> Requests = new();
		public string Extra = "";

		public Router(int status)
		{
			listener.Start();
			HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
			_ = Serve(status);
		}

		async Task Serve(int status)
		{
			while (true)
			{
				using var client = await listener.AcceptTcpClientAsync();
				var stream = client.GetStream();
				var reader = new StreamReader(stream);
				string target = (await reader.ReadLineAsync()).Split(' ')[1];
				while (await reader.ReadLineAsync() != "")
				{
				}
				// Serve runs on pool threads after its first await, while the tests read the list.
				lock (Requests)
					Requests.Add(target);
				string path = new Uri(target).AbsolutePath;
				// Leaving the loop disposes the client without a reply, so the fetch fails as a
				// dropped connection.
				if (path.EndsWith(".js"))
					continue;
				byte[] body = Encoding.UTF8.GetBytes("<p>page " + path + "</p>" + Extra);
				// "Connection: close" matches the one-request-per-accept loop, so HttpClient does
				// not reuse the socket.
				await stream.WriteAsync(Encoding.ASCII.GetBytes($"HTTP/1.1 {(path.EndsWith(".png") ? 404 : status)} X\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n"));
				await stream.WriteAsync(body);
			}
		}

		/// <summary>
		/// Stopping also refuses later connections; the non-listening case in
		/// NotConnectedShowsNoticeWithoutRetry relies on that.
		/// </summary>
		public void Dispose() => listener.Stop();
	}
}
