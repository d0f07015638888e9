/*
 * Shows a list of resource links bound to a view model; picking a row records a click event with
 * that row's URL and opens the URL in the system's preferred browser.
 */
using StudyPlanner.Services;
using StudyPlanner.ViewModels;
using System;
using StudyPlanner.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace StudyPlanner.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Resources : ContentPage
    {
        private ResourceViewModel viewModel;

        public Resources()
        {
            InitializeComponent ();
            NavigationPage.SetHasBackButton(this, false);
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = viewModel = new ResourceViewModel();
        }

        public void ResourceSelected(Object sender, SelectedItemChangedEventArgs args) {
            ResourceMenuItem resource = args.SelectedItem as ResourceMenuItem;
            // Clearing the selection lets the same row be picked again; the change back to null
            // raises this handler again, and the null check below ends that call.
            ListItems.SelectedItem = null;
            if (resource == null) {
                return;
            }
            // The click is recorded before the browser opens, and the URL is passed as the event's
            // value.
            DependencyService.Get<IEventTracker>().SendEvent(FirebaseEvents.URL_CLICKED, "url", resource.Url);
            Browser.OpenAsync(resource.Url, BrowserLaunchMode.SystemPreferred);
        }
    }
}
