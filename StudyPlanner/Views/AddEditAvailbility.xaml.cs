/*
 * Modal page for creating or editing a study block: the parameterless constructor binds a fresh
 * view model, the other wraps the given block. Saving validates the block with rules picked by its
 * default flag, then stores it, logs an analytics event, broadcasts a refresh message and closes
 * the modal. Invalid input shows an alert and keeps the page open.
 */
using FluentValidation.Results;
using StudyPlanner.Models.Entities;
using StudyPlanner.Models.Validators;
using StudyPlanner.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace StudyPlanner.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddEditAvailbility : ContentPage
    {
        StudyPlanner.ViewModels.AddEditAvailabilityViewModel viewModel;

        public AddEditAvailbility()
        {
            InitializeComponent();

            BindingContext = viewModel = new ViewModels.AddEditAvailabilityViewModel();
        }

        public AddEditAvailbility(StudyBlock studyBlock)
        {
            InitializeComponent();

            BindingContext = viewModel = new ViewModels.AddEditAvailabilityViewModel(studyBlock);
        }

        private void Save_Click(object sender, EventArgs e)
        {
            // Runs the save flow on the main thread because it shows alerts and navigates; the
            // click handler returns without waiting for it.
            Device.InvokeOnMainThreadAsync(async () =>
            {
                // Passing IsDefault selects which rule set the validator applies to default versus
                // override blocks.
                var validator = new StudyBlockValidator(this.viewModel.StudyBlock.IsDefault);
                ValidationResult results = validator.Validate(this.viewModel.StudyBlock);
                if (results.IsValid)
                {

                    await viewModel.DataStore.InsertOrReplace(viewModel.StudyBlock);
                    var eventTracker = DependencyService.Get<IEventTracker>();
                    if (viewModel.StudyBlock.IsDefault)
                    {
                        eventTracker.SendEvent(FirebaseEvents.DEFAULT_AVAILABILTY_ADDED);
                    }
                    else
                    {
                        eventTracker.SendEvent(FirebaseEvents.OVERRIDE_AVAILABILTY_ADDED);
                    }
                    // Sent before the modal closes so listening pages reload with the stored
                    // block.
                    MessagingCenter.Send<ContentPage>(this, Constants.Events.REFRESH);
                    await Navigation.PopModalAsync();
                }
                else
                {
                    foreach (ValidationFailure failure in results.Errors)
                    {
                        await DisplayAlert("Warning", failure.ErrorMessage, "Ok");
                        // Leaves after the first alert, so only one failure message is ever shown
                        // per save attempt.
                        return;
                    }
                }

            });

        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            // Closes the modal without storing anything, discarding edits to the bound block.
            Navigation.PopModalAsync();
        }

    }
}
