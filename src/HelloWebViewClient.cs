using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;using Android.Webkit;

namespace jiofiadmin
{
	public class HelloWebViewClient : WebViewClient {

		/// <summary>
		/// Stays false until the first page finishes, so the router page is requested exactly once,
		/// after the placeholder.
		/// </summary>
		private bool isloaded =false;
		public override void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error)
		{
			// Each error override swaps in the same notice for the page itself, not for a failed image
			// or script; the 5000px spacer keeps the page taller than the screen.
			if(!request.IsForMainFrame) return;
			view.StopLoading();
			view.LoadData("<center><b><h1>This device is not connected to jioFi</h1></b></center><div style='height:5000px'>&nbsp;</div>", "text/html", "utf-8");
		}

		public override void OnReceivedError(WebView view, [GeneratedEnum] ClientError errorCode, string description, string failingUrl)
		{
			view.StopLoading();
			view.LoadData("<center><b><h1>This device is not connected to jioFi</h1></b></center><div style='height:5000px'>&nbsp;</div>", "text/html", "utf-8");
		}

		public override void OnReceivedHttpError(WebView view, IWebResourceRequest request, WebResourceResponse errorResponse)
		{
			if(!request.IsForMainFrame) return;
			view.StopLoading();
			view.LoadData("<center><b><h1>This device is not connected to jioFi</h1></b></center><div style='height:5000px'>&nbsp;</div>", "text/html", "utf-8");
		}

		public override void OnPageFinished(WebView view, string url)
		{
			// Later finishes, including the error notice itself, never reload, so an unreachable
			// router cannot cause a retry loop.
			if(!isloaded){
				view.LoadUrl("http://jiofi.local.html/index.htm");
				isloaded=true;
			}
		}
	}


}
