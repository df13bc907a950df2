// Stand-in for the Android framework's views, window and layouts: a tree of views found by id.
using Android.Content;

namespace Android.Views
{
	[Flags]
	public enum WindowManagerFlags
	{
		Fullscreen = 0x400,
		TranslucentNavigation = 0x8000000
	}

	[Flags]
	public enum SystemUiFlags
	{
		HideNavigation = 0x2,
		ImmersiveSticky = 0x1000
	}

	public enum StatusBarVisibility
	{
		Visible = 0
	}

	public class Window
	{
		public WindowManagerFlags Flags { get; private set; }

		public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
	}

	public class View
	{
		public View(Context context)
		{
		}

		/// <summary>
		/// A view without an id keeps 0 here, where Android uses View.NO_ID (-1).
		/// </summary>
		public int Id { get; set; }
		public StatusBarVisibility SystemUiVisibility { get; set; }
		public bool SaveEnabled { get; set; }

		public virtual View FindViewById(int id) => Id == id ? this : null;
	}

	public class ViewGroup : View
	{
		readonly List<View> children = new();

		public ViewGroup(Context context) : base(context)
		{
		}

		public void AddView(View child) => children.Add(child);

		public override View FindViewById(int id) =>
			base.FindViewById(id) ?? children.Select(c => c.FindViewById(id)).FirstOrDefault(v => v != null);
	}
}

namespace Android.Widget
{
	public class LinearLayout : Views.ViewGroup
	{
		public LinearLayout(Context context) : base(context)
		{
		}
	}
}
