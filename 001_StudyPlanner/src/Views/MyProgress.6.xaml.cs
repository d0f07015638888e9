using Plugin.Calendars;
using Plugin.Calendars.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace StudyPlanner.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyProgress : ContentPage
    {
        /// <summary>
        /// Page has no code-behind logic; list items and bindings come from XAML.
        /// </summary>
        public MyProgress()
        {
            // Loads the XAML layout; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
