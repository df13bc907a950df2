// Stand-in for the Android framework's activity, context, OS and runtime types: an activity that inflates
// its layout from Resources/ and reads its strings there, and one main-thread queue that the host runs.
using System.Xml.Linq;
using Android.Gms.Ads;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.Content
{
	public abstract class Context
	{
	}
}

namespace Android.Runtime
{
	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
	public class GeneratedEnumAttribute : Attribute
	{
	}

	public static class ResourceIdManager
	{
		public static void UpdateIdValues()
		{
		}
	}
}

namespace Android.OS
{
	public enum BuildVersionCodes
	{
		Lollipop = 21,
		M = 23
	}

	public static class Build
	{
		public static class VERSION
		{
			/// <summary>
			/// Fixed at M (23) in this stub, while a real device reports its own API level.
			/// </summary>
			public static BuildVersionCodes SdkInt => BuildVersionCodes.M;
		}
	}

	public class Bundle
	{
		readonly Dictionary<string, object> values = new();

		public void PutInt(string key, int value) => values[key] = value;
		public void PutStringArray(string key, string[] value) => values[key] = value;
		public object Get(string key) => values.GetValueOrDefault(key);

		public override string ToString() => "Bundle[" + string.Join(", ", values.Select(p =>
			p.Key + "=" + (p.Value is string[] list ? "[" + string.Join(", ", list) + "]" : p.Value))) + "]";
	}

	/// <summary>The main thread's queue: posted work runs, in order, when the host runs the loop.</summary>
	public static class Looper
	{
		static readonly Queue<Action> queue = new();

		internal static void Post(Action work) => queue.Enqueue(work);

		public static bool RunOne()
		{
			if (!queue.TryDequeue(out var work))
				return false;
			work();
			return true;
		}

		public static void RunUntilIdle()
		{
			while (RunOne())
			{
			}
		}
	}
}

namespace Android.App
{
	[AttributeUsage(AttributeTargets.Class)]
	public class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public bool MainLauncher { get; set; }
		public string Icon { get; set; }
		public string Theme { get; set; }
	}

	public class Activity : Content.Context
	{
		View content;

		public Window Window { get; } = new Window();
		public bool IsFinishing { get; private set; }
		/// <summary>The interstitial ad on screen over this activity, until the user closes it.</summary>
		public InterstitialAd ShownAd { get; internal set; }

		protected virtual void OnCreate(Bundle savedInstanceState)
		{
		}

		protected virtual void OnSaveInstanceState(Bundle outState)
		{
		}

		public virtual void OnBackPressed() => Finish();

		/// <summary>
		/// Only sets the flag here; on Android, Finish also moves the activity through pause, stop
		/// and destroy.
		/// </summary>
		public void Finish() => IsFinishing = true;

		// The host's calls.
		public void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);
		public void PerformSaveInstanceState(Bundle outState) => OnSaveInstanceState(outState);

		public void SetContentView(int layoutResID) =>
			content = Inflate(XElement.Load(ResourcePath("layout", ResourceName("Layout", layoutResID) + ".axml")));

		public T FindViewById<T>(int id) where T : View => (T)content?.FindViewById(id);

		/// <summary>
		/// A resource id or name that is not found throws InvalidOperationException from First in
		/// this stub, where Android throws Resources.NotFoundException.
		/// </summary>
		public string GetString(int resId) =>
			XElement.Load(ResourcePath("values", "Strings.xml")).Elements("string")
				.First(s => (string)s.Attribute("name") == ResourceName("String", resId)).Value;

		View Inflate(XElement element)
		{
			string name = element.Name.LocalName.Split('.').Last();
			var view = (View)Activator.CreateInstance(typeof(View).Assembly.GetTypes().First(t => t.Name == name), this);
			string Attribute(string local) => (string)element.Attributes().FirstOrDefault(a => a.Name.LocalName == local);
			if (Attribute("id") is string id)
				view.Id = ResourceId("Id", id.Split('/')[1]);
			if (view is AdView ad)
				ad.AdUnitId = GetString(ResourceId("String", Attribute("adUnitId").Split('/')[1]));
			foreach (var child in element.Elements())
				((ViewGroup)view).AddView(Inflate(child));
			return view;
		}

		static string ResourcePath(string folder, string file) => Path.Combine(AppContext.BaseDirectory, "Resources", folder, file);

		// The ids come from the app's Resource class: Resource.Layout, Resource.Id, Resource.String.
		System.Reflection.FieldInfo[] ResourceFields(string kind) =>
			GetType().Assembly.GetType(GetType().Namespace + ".Resource+" + kind).GetFields();

		string ResourceName(string kind, int id) => ResourceFields(kind).First(f => f.IsLiteral && (int)f.GetRawConstantValue() == id).Name;

		int ResourceId(string kind, string name) => (int)ResourceFields(kind).First(f => f.Name == name).GetRawConstantValue();
	}
}
