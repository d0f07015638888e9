/*
 * Study-progress page with three lists (weekly, monthly, total) that the user switches between,
 * each tab marked by a thin bar that is highlighted when selected. The constructor makes the view
 * model the binding context, hides the back button, styles the bars and lists with weekly shown,
 * and loads the data once. OnAppearing reloads on later appearances, using the firstLoad flag to
 * skip the first one. Export renders the total progress as HTML, writes it to the cache directory
 * and attaches it to an email draft. The tab handlers log an event and switch which list and bar
 * are active.
 */
using System;
using System.IO;
using System.Collections.Generic;
using StudyPlanner.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using StudyPlanner.Models;
using StudyPlanner.Services;
using Xamarin.Essentials;
using StudyPlanner.Models.Queries;
using StudyPlanner.Views.Html;

namespace StudyPlanner.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyProgress : ContentPage
    {
        /// <summary>
        /// Also the page's BindingContext; every data load here goes through its Refresh or
        /// DataStore.
        /// </summary>
        MyProgressViewModel viewModel;

        /// <summary>
        /// Set in the constructor and cleared by the first OnAppearing, so the data the constructor
        /// loads is not reloaded as soon as the page first shows.
        /// </summary>
        bool firstLoad = false;

        public MyProgress()
        {
            this.firstLoad = true;
            InitializeComponent();
            this.BindingContext = viewModel = new MyProgressViewModel();
            NavigationPage.SetHasBackButton(this, false);
            NavigationPage.SetHasNavigationBar(this, true);

            // Each tab gets a 4-unit bar pinned to its bottom edge; the selected tab uses
            // ColorActionLight and the others ColorSecondaryLight, looked up from app resources,
            // so a missing key fails here.
            WeeklyTab.HeightRequest = 4;
            WeeklyTab.HorizontalOptions = LayoutOptions.FillAndExpand;
            WeeklyTab.VerticalOptions = LayoutOptions.End;
            WeeklyTab.BackgroundColor = (Color) App.Current.Resources["ColorActionLight"];

            MonthlyTab.HeightRequest = 4;
            MonthlyTab.HorizontalOptions = LayoutOptions.FillAndExpand;
            MonthlyTab.VerticalOptions = LayoutOptions.End;
            MonthlyTab.BackgroundColor = (Color) App.Current.Resources["ColorSecondaryLight"];

            TotalTab.HeightRequest = 4;
            TotalTab.HorizontalOptions = LayoutOptions.FillAndExpand;
            TotalTab.VerticalOptions = LayoutOptions.End;
            TotalTab.BackgroundColor = (Color) App.Current.Resources["ColorSecondaryLight"];

            // Weekly is the only list visible at start, matching the highlighted weekly bar above.
            WeeklyView.IsGroupingEnabled = false;
            WeeklyView.IsVisible = true;
            WeeklyView.HasUnevenRows = true;
            WeeklyView.SeparatorVisibility = SeparatorVisibility.None;

            MonthlyView.IsGroupingEnabled = false;
            MonthlyView.IsVisible = false;
            MonthlyView.HasUnevenRows = true;
            MonthlyView.SeparatorVisibility = SeparatorVisibility.None;

            TotalView.IsGroupingEnabled = false;
            TotalView.IsVisible = false;
            TotalView.HasUnevenRows = true;
            TotalView.SeparatorVisibility = SeparatorVisibility.None;

            // The only load on first display, because OnAppearing returns early the first time.
            viewModel.Refresh();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Trace: the page is created and the constructor refreshes, the first OnAppearing
            // clears the flag and returns, and a later return to the page refreshes again.
            if (this.firstLoad == true)
            {
                this.firstLoad = false;
                return;
            }
            viewModel.Refresh();
        }

        /// <summary>
        /// async void because it is an event handler, so a failed file write or a device without
        /// a mail app is reported here in an alert.
        /// </summary>
        async void Export(object sender, EventArgs args)
        {
            DependencyService.Get<IEventTracker>().SendEvent(FirebaseEvents.EXPORT_MYPROGRESS_FROM_MYPROGRESS_PAGE);
            // The export always uses total progress, whichever tab is showing.
            List<MyProgressResult> progress = (await viewModel.DataStore.GetTotalProgress());

            string html = new MyProgressHtml { Model = progress }.GenerateString();

            var message = new EmailMessage
            {
                Subject = "Study Progress Export",
                Body = "I've generated my study progress using the ELNORIO MyStudyPlan app."
            };

            // A fixed file name in the cache directory means each export replaces the last; an
            // existing file is deleted before the new HTML is written.
            String htmlFileName = "studyplanprogress.html";
            String htmlPath = Path.Combine(FileSystem.CacheDirectory, htmlFileName);
            try
            {
                if (File.Exists(htmlPath))
                {
                    File.Delete(htmlPath);
                }

                File.WriteAllText(htmlPath, html);

                // The attachment refers to the file by path, so the file must be written before
                // the composer opens.
                message.Attachments.Add(new EmailAttachment(htmlPath, "text/html"));

                await Xamarin.Essentials.Email.ComposeAsync(message);
            }
            catch (Exception e)
            {
                // Any exception from the file steps or the composer ends here, and its message is
                // shown to the user.
                await DisplayAlert("Export failed", e.Message, "OK");
            }
        }

        /// <summary>
        /// Each show handler logs its event, makes exactly one list visible and highlights only its
        /// bar; all six properties are set every time so no earlier state is left over.
        /// </summary>
        void showWeekly(object sender, EventArgs e)
        {
            DependencyService.Get<IEventTracker>().SendEvent(FirebaseEvents.MYPROGRESS_WEEKLY_PAGE_OPENED);
            WeeklyView.IsVisible = true;
            MonthlyView.IsVisible = false;
            TotalView.IsVisible = false;
            WeeklyTab.BackgroundColor = (Color) App.Current.Resources["ColorActionLight"];
            MonthlyTab.BackgroundColor = (Color) App.Current.Resources["ColorSecondaryLight"];
            TotalTab.BackgroundColor = (Color) App.Current.Resources["ColorSecondaryLight"];
        }

        void showMonthly(object sender, EventArgs e)
        {
            DependencyService.Get<IEventTracker>().SendEvent(FirebaseEvents.MYPROGRESS_MONTHLY_PAGE_OPENED);
            WeeklyView.IsVisible = false;
            MonthlyView.IsVisible = true;
            TotalView.IsVisible = false;
            WeeklyTab.BackgroundColor = (Color) App.Current.Resources["ColorSecondaryLight"];
            MonthlyTab.BackgroundColor = (Color) App.Current.Resources["ColorActionLight"];
            TotalTab.BackgroundColor = (Color) App.Current.Resources["ColorSecondaryLight"];
        }

        void showTotal(object sender, EventArgs e)
        {
            DependencyService.Get<IEventTracker>().SendEvent(FirebaseEvents.MYPROGRESS_TOTAL_PAGE_OPENED);
            WeeklyView.IsVisible = false;
            MonthlyView.IsVisible = false;
            TotalView.IsVisible = true;
            WeeklyTab.BackgroundColor = (Color) App.Current.Resources["ColorSecondaryLight"];
            MonthlyTab.BackgroundColor = (Color) App.Current.Resources["ColorSecondaryLight"];
            TotalTab.BackgroundColor = (Color) App.Current.Resources["ColorActionLight"];
        }
    }
}
