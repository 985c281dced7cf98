#pragma warning disable 1591

namespace Syncfusion.XForms.Android.TreeView
{
	/// <summary>
	///  Resource class for tree view.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public class Resource
	{
		static Resource()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}

		public class Drawable
		{

			public static int NodeExpand = 2130968576;

			public static int NodeCollapse = 2130968577;

			static Drawable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Drawable()
			{
			}
		}

		public class Layout
		{

			public static int borderlayout;

			static Layout()
			{
				borderlayout = 2130968578;
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Layout()
			{
			}
		}

		public class Id
		{

			public static int BorderView;

			static Id()
			{
				BorderView = 2130968579;
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Id()
			{
			}
		}
	}
}
#pragma warning restore 1591
