// Stand-in for Android's web view: it fetches pages over HTTP with HttpClient (so http_proxy and
// HttpClient.DefaultProxy apply), shows them on the main-thread queue, calls its client's callbacks
// there and keeps the pages loaded from URLs for going back and for saving state. A page's images and
// scripts (src attributes) are fetched too, and their errors reported as not for the main frame.
using System.Net;
using System.Text.RegularExpressions;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Webkit
{
	public enum ClientError
	{
		Connect = -6
	}

	public interface IWebResourceRequest
	{
		bool IsForMainFrame { get; }
	}

	class WebResourceRequest : IWebResourceRequest
	{
		public bool IsForMainFrame { get; init; }
	}

	public class WebResourceError
	{
	}

	public class WebResourceResponse
	{
	}

	public class WebViewClient
	{
		public virtual void OnPageFinished(WebView view, string url)
		{
		}

		/// <summary>
		/// Empty in this stub. Android's default forwards main-frame errors to the four-argument
		/// overload below, which this stub never calls.
		/// </summary>
		public virtual void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error)
		{
		}

		public virtual void OnReceivedError(WebView view, [GeneratedEnum] ClientError errorCode, string description, string failingUrl)
		{
		}

		public virtual void OnReceivedHttpError(WebView view, IWebResourceRequest request, WebResourceResponse errorResponse)
		{
		}
	}

	public class WebSettings
	{
		public enum PluginState
		{
			On,
			OnDemand,
			Off
		}

		public enum RenderPriority
		{
			Normal,
			High,
			Low
		}

		/// <summary>
		/// These settings are only stored in this stub and nothing reads them, whereas Android's
		/// WebView applies them to scripts, zoom and layout.
		/// </summary>
		public bool JavaScriptEnabled { get; set; }
		public bool SavePassword { get; set; }
		public bool DisplayZoomControls { get; set; }
		public bool BuiltInZoomControls { get; set; }
		public bool UseWideViewPort { get; set; }
		public bool LoadWithOverviewMode { get; set; }
		public bool JavaScriptCanOpenWindowsAutomatically { get; set; }
		public bool AllowFileAccess { get; set; }
		public bool SupportZoom { get; private set; }
		public PluginState Plugins { get; private set; }
		public RenderPriority Priority { get; private set; }

		public void SetSupportZoom(bool support) => SupportZoom = support;
		public void SetPluginState(PluginState state) => Plugins = state;
		public void SetRenderPriority(RenderPriority priority) => Priority = priority;
	}

	public class CookieManager
	{
		bool accept;

		public static CookieManager Instance { get; } = new CookieManager();

		internal CookieContainer Cookies { get; } = new CookieContainer();

		public void SetAcceptCookie(bool accept) => this.accept = accept;

		public bool AcceptCookie() => accept;
	}

	public class CookieSyncManager
	{
		static CookieSyncManager instance;

		public static CookieSyncManager CreateInstance(Context context) => instance ??= new CookieSyncManager();
	}

	public class WebView : View
	{
		WebViewClient client;
		readonly List<(string Url, string Page)> history = new();
		int current = -1;
		int generation;

		public WebView(Context context) : base(context)
		{
		}

		public WebSettings Settings { get; } = new WebSettings();
		public int InitialScale { get; private set; }
		public string Url { get; private set; }
		/// <summary>The page on screen, as the HTML that it was loaded from.</summary>
		public string Content { get; private set; }

		public void SetWebViewClient(WebViewClient client) => this.client = client;

		public void SetInitialScale(int scaleInPercent) => InitialScale = scaleInPercent;

		public void LoadData(string data, string mimeType, string encoding) => Load(g => Show("data:" + mimeType, data));

		public void LoadUrl(string url) => Load(g => Fetch(url, g));

		public void StopLoading() => generation++;

		public bool CanGoBack() => current > 0;

		public void GoBack()
		{
			current--;
			Load(g => Show(history[current].Url, history[current].Page));
		}

		/// <summary>
		/// Android's SaveState returns the WebBackForwardList. This one returns nothing and stores
		/// only the URLs under "urls" and the index under "current".
		/// </summary>
		public void SaveState(Bundle outState)
		{
			outState.PutStringArray("urls", history.Select(h => h.Url).ToArray());
			outState.PutInt("current", current);
		}

		// A later load or StopLoading drops the work that an earlier load posted.
		void Load(Action<int> work)
		{
			int g = ++generation;
			Looper.Post(() =>
			{
				if (g == generation)
					work(g);
			});
		}

		void Fetch(string url, int g)
		{
			string page = Get(url, true);
			if (page == null || g != generation)
				return;
			history.RemoveRange(current + 1, history.Count - current - 1);
			history.Add((url, page));
			current++;
			foreach (Match src in Regex.Matches(page, "src=[\"']([^\"']+)"))
				if (g == generation)
					Get(new Uri(new Uri(url), src.Groups[1].Value).ToString(), false);
			if (g == generation)
				Show(url, page);
		}

		// Returns the body, or null when the connection fails.
		string Get(string url, bool mainFrame)
		{
			var request = new WebResourceRequest { IsForMainFrame = mainFrame };
			var cookies = CookieManager.Instance;
			using var http = new HttpClient(new HttpClientHandler { CookieContainer = cookies.Cookies, UseCookies = cookies.AcceptCookie() });
			HttpResponseMessage response;
			try
			{
				response = http.Send(new HttpRequestMessage(HttpMethod.Get, url));
			}
			catch (Exception e) when (e is HttpRequestException or TaskCanceledException)
			{
				client?.OnReceivedError(this, request, new WebResourceError());
				return null;
			}
			string page = new StreamReader(response.Content.ReadAsStream()).ReadToEnd();
			if ((int)response.StatusCode >= 400)
				client?.OnReceivedHttpError(this, request, new WebResourceResponse());
			return page;
		}

		void Show(string url, string page)
		{
			Url = url;
			Content = page;
			client?.OnPageFinished(this, url);
		}
	}
}
