using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using StudyPlanner.Models;
using StudyPlanner.Models.Entities;
using StudyPlanner.Services;
using StudyPlanner.ViewModels;
using Xamarin.Forms;

namespace StudyPlanner.Views
{
    /// <summary>
    /// Setup step 3: the study blocks, the default weekly one first and then dated overrides.
    /// </summary>
    public partial class Step3Availability : ContentPage
    {
        private static Step3Availability current;

        /// <summary>
        /// The one availability page of the app, shared by the menu, the home page and the other
        /// steps.
        /// </summary>
        public static Step3Availability Current => current ?? (current = new Step3Availability());

        private Grid root;
        private ListView ListViewMenu;
        private Step3ViewModel viewModel;
        private readonly HashSet<object> deleteList = new HashSet<object>();
        private MainPage RootPage => Application.Current.MainPage as MainPage;

        public Step3Availability()
        {
            InitializeComponent();
            BindingContext = viewModel = new Step3ViewModel();
            MessagingCenter.Subscribe<ContentPage>(this, Events.REFRESH, async (page) => await viewModel.Refresh(this));
            Device.InvokeOnMainThreadAsync(() => viewModel.Refresh(this));
        }

        private async void ShowHelp(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Help());
        }

        private void EditClicked(object sender, EventArgs e)
        {
            deleteList.Clear();
            viewModel.IsEditModeOn = true;
        }

        private async void CancelClicked(object sender, EventArgs e)
        {
            viewModel.IsEditModeOn = false;
            deleteList.Clear();
            await viewModel.Refresh(this);
        }

        /// <summary>
        /// Deletes the marked blocks with their sessions.
        /// </summary>
        private async void SaveClicked(object sender, EventArgs e)
        {
            viewModel.IsEditModeOn = false;
            await viewModel.DataStore.DeleteAll<StudyBlock>(deleteList.ToList());
            deleteList.Clear();
            MessagingCenter.Send<ContentPage>(this, Events.REFRESH);
        }

        /// <summary>
        /// Marks the row's block for deletion and takes it off the list until Save or Cancel.
        /// </summary>
        private void itemDeleteClick(object sender, EventArgs e)
        {
            var block = (StudyBlock)((Button)sender).CommandParameter;
            deleteList.Add(block.Id.Value);
            viewModel.StudyBlocks.Remove(block);
        }

        private async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ListViewMenu.SelectedItem = null;
            if (e.SelectedItem is StudyBlock block && !viewModel.IsEditModeOn)
            {
                await Navigation.PushModalAsync(new NavigationPage(new AddEditAvailbility(block)));
            }
        }

        /// <summary>
        /// The first block is the default weekly one; later ones cover the dates they are given.
        /// </summary>
        private async void AddAvailability(object sender, EventArgs e)
        {
            var page = await viewModel.DataStore.GetDefaultStudyBlock() == null
                ? new AddEditAvailbility(new StudyBlock { IsDefault = true, Tag = "Default Week" })
                : new AddEditAvailbility();
            await Navigation.PushModalAsync(new NavigationPage(page));
        }

        private async void Previous(object sender, EventArgs e)
        {
            await RootPage.NavigateFromMenu((int)MenuItemType.Priority);
        }

        private async void GoToStudyPlan(object sender, EventArgs e)
        {
            await new PlanGenerater().RegeneratePlan();
            await RootPage.NavigateFromMenu((int)MenuItemType.MyPlan);
        }

        /// <summary>
        /// Opens the timer of today's first session.
        /// </summary>
        private async void GoToTimer(object sender, EventArgs e)
        {
            var session = (await viewModel.DataStore.GetExamSessions(true)).FirstOrDefault(x => x.IsToday);
            if (session != null)
            {
                await Navigation.PushModalAsync(new NavigationPage(new BeginStudyPeriod(session)));
            }
        }

        private sealed class StudyBlockTemplate
        {
            internal Step3Availability root;

            internal object LoadDataTemplate() => root.CreateAvailabilityItemTemplate().CreateContent();
        }
    }
}
