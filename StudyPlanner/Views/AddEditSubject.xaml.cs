using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FluentValidation.Results;
using StudyPlanner.ViewModels;
using StudyPlanner.Models.Entities;
using StudyPlanner.Models.Validators;
using StudyPlanner.Services;

namespace StudyPlanner.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddEditSubject : ContentPage
    {

        AddEditSubjectViewModel viewModel;

        // used to add a subject
        public AddEditSubject()
        {
            InitializeComponent();

            // viewModel instance created and then bound to this page
            BindingContext = viewModel = new AddEditSubjectViewModel();
        }

        // used to edit a subject
        public AddEditSubject(Subject subject)
        {
            InitializeComponent();

            // The edit constructor passes the existing subject, so bound fields start with its
            // values.
            BindingContext = viewModel = new AddEditSubjectViewModel(subject);

        }

        private void Remove_Exam(object sender, System.EventArgs e)
        {
            // cannot delete exam if only one present
            if(viewModel.Subject.Exams.Count <= 1)
            {
                return;
            }

            // gets button which has been clicked for specific exam
            var button = (Button) sender;
            
            // CommandParameter is bound to the row's own Exam, so this is the item to remove from
            // the bound collection.
            Exam exam = (Exam)button.CommandParameter;
            
            // removes that exam from collection 
            viewModel.Subject.Exams.Remove(exam);

            // cannot delete exam if only one present
            if (viewModel.Subject.Exams.Count == 1)
            {
                // Reached only after a removal leaves one exam, so the delete buttons are greyed
                // to show removal is now blocked; the count guard above does the actual blocking.
                viewModel.DeleteExamColour = 
                    (Color)Application.Current.Resources["ColorLightGreyLight"];
            }
        }

        private void Fab_Click(object sender, System.EventArgs e)
        {
            // adds new empty exam to add new fields on the view
            viewModel.Subject.Exams.Add(new Exam());
            // Adding guarantees at least two exams, so the delete buttons get the active colour
            // again.
            viewModel.DeleteExamColour =
                    (Color)Application.Current.Resources["ColorDangerLight"];
        }

        private async void Save_Click(object sender, System.EventArgs e)
        {
            // call the validator method to validate the subject model
            SubjectValidator subjectValidator = new SubjectValidator();
            ValidationResult result = subjectValidator.Validate(viewModel.Subject);

            // if there are no errors then data is saved
            if (result.IsValid)
            {
                // Runs only when validation passes, so nothing invalid is stored.
                await viewModel.DataStore.InsertOrReplace(viewModel.Subject);

                // send analytics to firebase
                DependencyService.Get<IEventTracker>().SendEvent(FirebaseEvents.SUBJECT_ADDED_MANUALLY);

                // Sent before closing so the subject list reloads and shows the saved subject.
                MessagingCenter.Send<ContentPage>(this, Events.REFRESH);

                // go back to subject list page
                await Navigation.PopModalAsync();
            }
            else
            {
                // if there are any errors then they are displayed 
                foreach (var error in result.Errors)
                {
                    // Only the first validation error is shown; the return leaves after one alert.
                    await DisplayAlert("Invalid", error.ErrorMessage, "Ok");
                    return;
                }
            }
            
        }

        private void Cancel_Click(object sender, System.EventArgs e)
        {
            // The pop is not awaited, so any edits are dropped without saving.
            Navigation.PopModalAsync();
        }
    }
}
