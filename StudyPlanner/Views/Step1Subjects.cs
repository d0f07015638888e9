/*
 * Code-behind of the subjects page; one shared instance reloads whenever any page broadcasts
 * REFRESH. Edit mode only stages deletions: rows leave the view model's list and their ids go into
 * deleteList. Save deletes them from the store and broadcasts REFRESH; Cancel discards them and
 * reloads. Each reload recomputes ShowContinue from the subjects' priorities and the stored study
 * blocks. The add popup's choices arrive as messages and open either the import flow or the
 * add-subject form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using StudyPlanner.Models;
using StudyPlanner.Models.Entities;
using StudyPlanner.Services;
using StudyPlanner.ViewModels;
using StudyPlanner.Views.Modals;
using Xamarin.Forms;
using Subject = StudyPlanner.Models.Entities.Subject;

namespace StudyPlanner.Views
{
    /// <summary>
    /// Setup step 1: the subjects with their exams.
    /// </summary>
    public partial class Step1Subjects : ContentPage
    {
        /// <summary>
        /// Created lazily on the first read of Current and kept for the life of the app, so its
        /// message subscriptions stay active while the page is off screen.
        /// </summary>
        private static Step1Subjects current;

        /// <summary>
        /// The one subjects page of the app, shared by the menu, the home page and the other steps.
        /// </summary>
        public static Step1Subjects Current => current ?? (current = new Step1Subjects());

        private Grid root;
        private ListView SubjectsView;
        private StackLayout loadingOverlay;
        private Step1ViewModel viewModel;
        /// <summary>
        /// Holds subject ids (Id.Value), not Subject objects, and that is what DeleteAll receives.
        /// Being a set, a repeated delete of the same subject is queued once.
        /// </summary>
        private readonly HashSet<object> deleteList = new HashSet<object>();
        /// <summary>
        /// Null when the app's main page is not a MainPage; Next and GoToStudyPlan call into it
        /// without checking.
        /// </summary>
        private MainPage RootPage => Application.Current.MainPage as MainPage;

        public Step1Subjects()
        {
            InitializeComponent();
            // The view model is in place before the subscriptions, so their handlers can use it.
            BindingContext = viewModel = new Step1ViewModel();
            // Any ContentPage can send REFRESH, this page's own Save included, so it also reloads
            // after its own deletions.
            MessagingCenter.Subscribe<ContentPage>(this, Events.REFRESH, async (page) => await Refresh());
            MessagingCenter.Subscribe<AddSubjectsPopup>(this, Events.ADD_SUBJECTS_IMPORT, ImportSubjects);
            MessagingCenter.Subscribe<AddSubjectsPopup>(this, Events.ADD_SUBJECTS_MANUAL,
                async (popup) => await Navigation.PushModalAsync(new NavigationPage(new AddEditSubject())));
            // A constructor cannot await, so the first load is queued on the main thread and may
            // finish after the page first shows.
            Device.InvokeOnMainThreadAsync(Refresh);
        }

        /// <summary>
        /// "Begin Study Plan" shows once subjects, a priority above 0 and a study block are all set.
        /// </summary>
        private async Task Refresh()
        {
            // ShowContinue is computed after the reload so it sees the fresh Subjects. For
            // example, priorities 0 and 3 with one study block give true; all priorities at 0 give
            // false whatever the blocks.
            await viewModel.Refresh(this);
            viewModel.ShowContinue = viewModel.Subjects.Any(x => x.Priority > 0) && (await viewModel.DataStore.GetStudyBlocksAsync()).Count > 0;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Sent on each appearance, not only the first, with this page as sender.
            MessagingCenter.Send(this, Events.AUTODETECT_MY_EXAMS_ON_SUBJECT_PAGE);
        }

        private void ImportSubjects(AddSubjectsPopup popup)
        {
            // The importer is a per-platform service, looked up anew on each import.
            var importer = DependencyService.Get<ISubjectImporter>();
            if (importer.IsMyExamsInstalledAndReady())
            {
                importer.ImportFromMyExams();
            }
            else
            {
                // The add popup closes itself after sending this message, so the not-installed
                // popup goes on top once it has.
                Device.BeginInvokeOnMainThread(async () => await PopupNavigation.Instance.PushAsync(new FirstInstanceModal(false)));
            }
        }

        private async void ShowHelp(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Help());
        }

        private void EditClicked(object sender, EventArgs e)
        {
            // Clears leftover marks so each edit session starts empty.
            deleteList.Clear();
            viewModel.IsEditModeOn = true;
        }

        private async void CancelClicked(object sender, EventArgs e)
        {
            viewModel.IsEditModeOn = false;
            deleteList.Clear();
            // The reload restores the rows that itemDeleteClick took only from the in-memory list.
            await Refresh();
        }

        /// <summary>
        /// Deletes the marked subjects with their exams and sessions.
        /// </summary>
        private async void SaveClicked(object sender, EventArgs e)
        {
            viewModel.IsEditModeOn = false;
            // An empty deleteList still calls DeleteAll with an empty list. Marks are cleared only
            // after the delete completes.
            await viewModel.DataStore.DeleteAll<Subject>(deleteList.ToList());
            deleteList.Clear();
            // The broadcast reloads this page and every other subscriber from the store.
            MessagingCenter.Send<ContentPage>(this, Events.REFRESH);
        }

        /// <summary>
        /// Marks the row's subject for deletion and takes it off the list until Save or Cancel.
        /// </summary>
        private void itemDeleteClick(object sender, EventArgs e)
        {
            // CommandParameter must be the row's Subject. Id.Value throws
            // InvalidOperationException for a subject without an id.
            var subject = (Subject)((Button)sender).CommandParameter;
            deleteList.Add(subject.Id.Value);
            // Only the displayed list changes; nothing reaches the store until Save.
            viewModel.Subjects.Remove(subject);
        }

        private async void ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection lets the same row be tapped again. It raises this handler
            // once more with a null item, which the type test below ignores.
            SubjectsView.SelectedItem = null;
            // In edit mode, tapping a row does not open the editor.
            if (e.SelectedItem is Subject subject && !viewModel.IsEditModeOn)
            {
                await Navigation.PushModalAsync(new NavigationPage(new AddEditSubject(subject)));
            }
        }

        private async void fabClick(object sender, EventArgs e)
        {
            // The popup's choices are handled by the constructor's subscriptions, which expect an
            // AddSubjectsPopup as sender.
            await PopupNavigation.Instance.PushAsync(new AddSubjectsPopup());
        }

        private async void Next(object sender, EventArgs e)
        {
            // Menu navigation takes the MenuItemType value as an int.
            await RootPage.NavigateFromMenu((int)MenuItemType.Priority);
        }

        private async void GoToStudyPlan(object sender, EventArgs e)
        {
            // The plan is regenerated and awaited before the switch, so the plan page loads the
            // new sessions.
            await new PlanGenerater().RegeneratePlan();
            await RootPage.NavigateFromMenu((int)MenuItemType.MyPlan);
        }

        /// <summary>
        /// Header template holder: LoadDataTemplate builds the group header through the page's
        /// CreateDateHeaderCell, so root must be set before it is used.
        /// </summary>
        private sealed class SubjectGroupHeaderTemplate
        {
            internal Step1Subjects root;
            internal object[] parentValues;

            internal object LoadDataTemplate() => root.CreateDateHeaderCell();
        }

        private sealed partial class SubjectItemTemplate
        {
            internal Step1Subjects root;
            internal object[] parentValues;
        }
    }
}
