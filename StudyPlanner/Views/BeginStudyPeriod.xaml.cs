/*
 * Page that drives a study timer for one exam session through its view model, which also serves as
 * the binding context. Every way off the page (edit, cancel, hardware back) stops the timer first,
 * and cancel and back then send a REFRESH message.
 */
using System;
using System.Threading.Tasks;
using StudyPlanner.Models.Entities;
using StudyPlanner.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace StudyPlanner.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BeginStudyPeriod : ContentPage
    {
        public BeginStudyPeriodViewModel viewModel;
        
        public BeginStudyPeriod(ExamSession session)
        {
            InitializeComponent();

            // The same instance serves as binding context and as the target of the handlers below,
            // so XAML bindings and code share one state.
            BindingContext = viewModel = new BeginStudyPeriodViewModel(session);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on each appearance, including the return from the edit modal.
            viewModel.Refresh();
        }

        public async void EditSession(object sender, EventArgs args)
        {
            // Awaited so the timer has stopped before the edit modal opens.
            await viewModel.StopTimer();
            await Navigation.PushModalAsync(new NavigationPage(new EditBeginStudyPeriod(viewModel.Session, showTimeStudied: true)));
        }

        public async void Cancel(object sender, EventArgs args)
        {
            await viewModel.StopTimer();
            MessagingCenter.Send<ContentPage>(this, Events.REFRESH);
            await Navigation.PopModalAsync();
        }

        protected override bool OnBackButtonPressed()
        {
            // kludgy, but will do, as I don't care about the result of the timer stopping etc. - just fire and forget :)
            _ = Task.Run(async () =>
            {
                await viewModel.StopTimer();
                MessagingCenter.Send<ContentPage>(this, Events.REFRESH);
            });
            return base.OnBackButtonPressed();
        }

        public void StartTimer(object sender, EventArgs args)
        {
            viewModel.StartTimer();
        }

        public void StopTimer(object sender, EventArgs args)
        {
            viewModel.StopTimer();
        }
    }
}
