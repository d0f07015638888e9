/*
 * A popup page: one button opens a fixed web page in the system browser, and the other takes this
 * popup off the popup navigation stack.
 */
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace StudyPlanner.Views.Modals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyPlanELNORIOWarning : Rg.Plugins.Popup.Pages.PopupPage
    {
        readonly string elnorioTimeTableUrl = "https://www.elnorio.org.uk/elnorio/93778.html";

        public MyPlanELNORIOWarning()
        {
            InitializeComponent();
        }

        private void MoreInfoBtn_Clicked(object sender, EventArgs e)
        {
            Browser.OpenAsync(elnorioTimeTableUrl);
        }

        private void CloseBtn_Clicked(object sender, EventArgs e)
        {
            // Passing false removes the popup without its closing animation.
            PopupNavigation.Instance.PopAsync(false);
        }
    }
}
