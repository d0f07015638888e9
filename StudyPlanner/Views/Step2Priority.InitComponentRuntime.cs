using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace StudyPlanner.Views
{
	public partial class Step2Priority : global::Xamarin.Forms.ContentPage
	{

		/// <summary>
		/// Parses this page's XAML at runtime, then binds the named elements to fields; the lookups
		/// must come after loading, since the names only exist once the markup is parsed.
		/// </summary>
		private void __InitComponentRuntime()
		{
			global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::StudyPlanner.Views.Step2Priority));
			// Each string must match an x:Name in the XAML, or the field stays null.
			Diagram = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "Diagram");
			root = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "root");
			ListViewMenu = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ListView>(this, "ListViewMenu");
		}
	}
}
