/*
 * Shows accessibility HTML in a web view, picking dark or light HTML from the app theme when the
 * page is built. Links to anything but local files open outside the app, appearing logs an
 * analytics event, and the cancel button closes the modal page.
 */
using System;

using Xamarin.Forms;
using StudyPlanner.ViewModels;
using StudyPlanner.Views.Html;
using StudyPlanner.Services;

namespace StudyPlanner.Views
{
	public partial class AccessibilityPage : ContentPage
	{
        OfflineWebViewViewModel viewModel;

		public AccessibilityPage()
		{
			InitializeComponent();

            // The theme is read only here, so a theme change while the page is open does not
            // regenerate the HTML.
            if (Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                AccessibilityDark accessibilityHtml = new AccessibilityDark();

                webView.Navigating += OnNavigating;
                viewModel = new OfflineWebViewViewModel(accessibilityHtml.GenerateString());
                BindingContext = viewModel;
            }
            else
            {
                Accessibility accessibilityHtml = new Accessibility();

                webView.Navigating += OnNavigating;
                viewModel = new OfflineWebViewViewModel(accessibilityHtml.GenerateString());
                BindingContext = viewModel;
            }

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This runs on every appearance, so the event is sent each time the page becomes
            // visible.
            var analytics = DependencyService.Get<IEventTracker>();
            analytics.SendEvent(FirebaseEvents.PRIVACY_POLICY_OPENED_FROM_HAMBURGER);
        }

        void OnNavigating(object sender, WebNavigatingEventArgs e)
        {
            // Any URL not starting with "file" is handed to the system and cancelled, keeping the
            // web view on local content.
            if (!e.Url.StartsWith("file", StringComparison.CurrentCulture))
            {
                Device.OpenUri(new Uri(e.Url));
                e.Cancel = true;
            }
        }

        private async void Cancel_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }

    }
}
