/*
 * Modal page for editing an exam session's study period. Cancel closes it without storing
 * anything. Save sends an analytics event, writes the session through the view model's data store,
 * broadcasts a refresh message, and then closes.
 */
using StudyPlanner.Models.Entities;
using StudyPlanner.Services;
using StudyPlanner.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace StudyPlanner.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditBeginStudyPeriod : ContentPage
    {
        /// <summary>
        /// Also serves as the binding context; Save reads ShowTimeStudied, DataStore and Session
        /// from it.
        /// </summary>
        EditBeginStudyPeriodViewModel viewModel;

        public EditBeginStudyPeriod(ExamSession examSession, bool showTimeStudied = true)
        {
            InitializeComponent();
            // The showTimeStudied flag, true by default, later decides which analytics event Save
            // sends.
            BindingContext = viewModel = new EditBeginStudyPeriodViewModel(examSession, showTimeStudied);
        }

        void Cancel(object sender, System.EventArgs args)
        {
            // The pop is not awaited.
            Navigation.PopModalAsync();
        }

        async void Save(object sender, System.EventArgs args)
        {
            var analytics = DependencyService.Get<IEventTracker>();

            if (viewModel.ShowTimeStudied)
            {
                analytics.SendEvent(FirebaseEvents.TODAYS_STUDYPLAN_EDITED);
            }
            else
            {
                analytics.SendEvent(FirebaseEvents.STUDYPLAN_EDITED_FROM_MYPLANPAGE);
            }

            // The dialog closes only after the store call completes, and pages reload what it
            // stored.
            await viewModel.DataStore.InsertOrReplace(viewModel.Session);
            // The sender is typed as ContentPage, so only subscribers registered for that sender
            // type receive the REFRESH message.
            MessagingCenter.Send<ContentPage>(this, Events.REFRESH);
            await Navigation.PopModalAsync();
        }
    }
}
