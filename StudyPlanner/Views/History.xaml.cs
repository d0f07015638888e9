using System.Linq;
using StudyPlanner.Models.Entities;
using StudyPlanner.ViewModels;
using StudyPlanner.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace StudyPlanner.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class History : ContentPage
    {
        private HistoryViewModel viewModel;
        
        //Variable used to prevent the refreshing from occuring when the page loads initially
        private bool firstLoad;

        public History()
        {
            // Starts true so the OnAppearing that follows construction skips its refresh; the
            // constructor already refreshed once.
            firstLoad = true;
            InitializeComponent();
            BindingContext = viewModel = new HistoryViewModel();
            NavigationPage.SetHasBackButton(this, false);
            NavigationPage.SetHasNavigationBar(this, true);
            // Loads sessions once here; every later appearance of the page refreshes through
            // OnAppearing.
            viewModel.Refresh();
    }

        //Method to allow the history screen to react to different exam history selections
        private void SessionSelected(object sender, SelectedItemChangedEventArgs args)
        {
            // SelectedItem is null when the selection is cleared; there is no session to show then.
            ExamSession examSession = args.SelectedItem as ExamSession;
            if (examSession == null)
            {
                return;
            }
            // Shown modally inside its own NavigationPage so the detail screen gets a navigation
            // bar.
            Navigation.PushModalAsync(new NavigationPage(new HistoryItem(examSession)));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (firstLoad)
            {
                //If this is the first time this page is being loaded we know this refresh will occur again so skip
                firstLoad = false;
            }
            else
            {
                //The refresh command is called every time we navigate to this page after the first time
                viewModel.Refresh();
            }
        }
    }
}
