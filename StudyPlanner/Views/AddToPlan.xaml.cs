/*
 * Builds an exam session from the view model's selections, validates it, and on success stores it,
 * broadcasts a refresh, logs an analytics event, schedules a reminder and closes the modal page.
 * On failure, it shows a validation message instead and stays open.
 */
using FluentValidation.Results;
using Plugin.LocalNotification;
using StudyPlanner.Models.Entities;
using StudyPlanner.Models.Validators;
using StudyPlanner.Services;
using StudyPlanner.ViewModels;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace StudyPlanner.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddToPlan : ContentPage
    {
        private AddToPlanViewModel viewModel;
        public AddToPlan()
        {
            InitializeComponent();
            // The same view model is both the binding context and the source `Save` reads, so
            // bound picker choices reach the session.
            BindingContext = viewModel = new AddToPlanViewModel();
            viewModel.Refresh();
        }

        async void Cancel(object sender, EventArgs args)
        {
            await Navigation.PopModalAsync();
        }

        async void Save(object sender, EventArgs args)
        {
            ExamSessionValidator validator = new ExamSessionValidator();
            ExamSession session = new ExamSession()
            {
                Subject = viewModel.SelectedSubject
            };

            // The sortable "s" format is what `DateTime.Parse` reads back below when scheduling
            // the reminder.
            session.SessionDate = viewModel.SelectedDate.ToString("s");
            // A missing duration becomes 0 rather than null, so the validator judges it.
            session.StudyLength = viewModel.SelectedStudyDuration == null ? 0 : viewModel.SelectedStudyDuration.Minutes;

            ValidationResult results = validator.Validate(session);

            if (results.IsValid)
            {
                // The returned session is kept because its `Id` keys the notification and its
                // returning data.
                session = await viewModel.DataStore.InsertOrReplace(session);
                MessagingCenter.Send<ContentPage>(this, Events.REFRESH);
                DependencyService.Get<IEventTracker>().SendEvent(FirebaseEvents.STUDYPLAN_ADDED_MANUALLY);

                // `.Date.AddHours(9)` drops the time of day, so the reminder fires at 09:00 on the
                // session's date.
                var notification = new NotificationRequest
                {
                    NotificationId = session.Id.Value,
                    Title = "Study Reminder",
                    Description = $"{session.Subject.Name}, is due for revision today",
                    ReturningData = session.Id.Value.ToString(),
                    Schedule = new NotificationRequestSchedule
                    {
                        NotifyTime = DateTime.Parse(session.SessionDate).Date.AddHours(9)
                    }
                };
                await NotificationCenter.Current.Show(notification);

                await Navigation.PopModalAsync();
            }
            else
            {
                // The `return` inside the loop means only the first validation error is shown.
                foreach (ValidationFailure validationFailure in results.Errors) 
                {
                    await DisplayAlert("Invalid", validationFailure.ErrorMessage, "Ok");
                    return;
                }
            }
        }
    }
}
