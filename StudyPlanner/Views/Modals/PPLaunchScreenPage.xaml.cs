/*
 * Shows the privacy policy as generated HTML in a popup web view, picking dark or light markup
 * from the app theme once at construction. Links that are not file URLs open outside the app.
 * Accepting stores a flag, sends an event, then closes the popup.
 */
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using StudyPlanner.Services;
using StudyPlanner.ViewModels;
using StudyPlanner.Views.Html;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace StudyPlanner.Views.Modals
{
    public partial class PPLaunchScreenPage : PopupPage
    {
        private OfflineWebViewViewModel viewModel;

        public PPLaunchScreenPage()
        {
            InitializeComponent();
            string html;

            if (Application.Current.RequestedTheme == OSAppTheme.Dark)
                html = new PrivacyPolicyDark().GenerateString();
            else
                html = new PrivacyPolicy().GenerateString();

            webView.Navigating += OnNavigating;

            if (Device.RuntimePlatform == Device.iOS)
                popup.SystemPaddingSides = PaddingSide.Left | PaddingSide.Right;

            BindingContext = viewModel = new OfflineWebViewViewModel(html);
        }

        private void OnNavigating(object sender, WebNavigatingEventArgs e)
        {
            // Any URL not starting with "file", such as an http link, opens in the system handler
            // and is cancelled, so the view keeps the local policy page.
            if (!e.Url.StartsWith("file", System.StringComparison.CurrentCulture))
            {
                Device.OpenUri(new System.Uri(e.Url));
                e.Cancel = true;
            }
        }

        public async void PrivacyAcceptClick(object sender, System.EventArgs args)
        {
            Preferences.Set(Constants.PP_ACCEPTED, true);
            DependencyService.Get<IEventTracker>().SendEvent(FirebaseEvents.PRIVACY_POLICY_ACCEPTED_CLICKED);
            // Passing false closes the popup without animation.
            await PopupNavigation.Instance.PopAsync(false);
        }
    }
}
