/*
 * Shows the privacy policy as generated HTML in a web view, choosing a dark or light version by
 * system theme, logging an analytics event each time the page appears, and sending non-file links
 * to the system browser.
 */
using StudyPlanner.Services;
using StudyPlanner.ViewModels;
using StudyPlanner.Views.Html;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace StudyPlanner.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivacyPolicyPage : ContentPage
    {
        private OfflineWebViewViewModel viewModel;

        public PrivacyPolicyPage()
        {            
            InitializeComponent();

            // The theme is read only here, so changing it while the page is open keeps the first
            // HTML.
            if (Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                var policyHtml = new PrivacyPolicyDark();

                webView.Navigating += OnNavigating;

                viewModel = new OfflineWebViewViewModel(policyHtml.GenerateString());
                BindingContext = viewModel;
            }
            else
            {
                var policyHtml = new PrivacyPolicy();

                webView.Navigating += OnNavigating;

                viewModel = new OfflineWebViewViewModel(policyHtml.GenerateString());
                BindingContext = viewModel;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            DependencyService.Get<IEventTracker>().SendEvent(FirebaseEvents.PRIVACY_POLICY_OPENED_FROM_HAMBURGER);
        }

        private void OnNavigating(object sender, WebNavigatingEventArgs e)
        {
            // Links that don't start with "file", such as an https link, open externally, and
            // cancelling keeps the policy shown.
            if (!e.Url.StartsWith("file", StringComparison.CurrentCulture))
            {
                Device.OpenUri(new Uri(e.Url));
                e.Cancel = true;
            }
        }

        private async void Cancel_Clicked(object sender, EventArgs e)
        {
            // Assumes the page was pushed modally.
            await Navigation.PopModalAsync();
        }
    }
}
