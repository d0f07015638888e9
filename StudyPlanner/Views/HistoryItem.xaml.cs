/*
 * Shows one exam session in a modal page backed by a view model built from it. Its buttons close
 * the page, open the edit page in a new modal stack, or mark the session complete and save it.
 * Each appearance after the first reloads the view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using StudyPlanner.Models.Entities;
using StudyPlanner.ViewModels;

namespace StudyPlanner.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HistoryItem : ContentPage
    {
        private readonly HistoryItemViewModel _viewModel;
        bool _firstLoad;

        public HistoryItem(ExamSession examSession)
        {
            _firstLoad = true;
            InitializeComponent();

            BindingContext = _viewModel = new HistoryItemViewModel(examSession);
        }
         
        void CloseBtn(object sender, System.EventArgs e)
        {
           Navigation.PopModalAsync();
        }
        void AddEditButton_Clicked(object sender, System.EventArgs e)
        {
            Navigation.PushModalAsync( new NavigationPage(new EditBeginStudyPeriod(_viewModel.Session, true)));
        }

        async void MarkAsCompleteButton_Clicked(object sender, System.EventArgs e)
        {
            // Sets the studied time to the full study length times 60, so a StudyLength of 45
            // gives 2700.
            _viewModel.Session.StudiedTimeLength = _viewModel.Session.StudyLength * 60;
            // Keeps the session returned by the save in place of the edited one.
            _viewModel.Session = await _viewModel.DataStore.InsertOrReplace(_viewModel.Session);
            
        }




        protected override void OnAppearing()
        {
            base.OnAppearing();
            // We refresh only if it wasn't already done at constructor
            if (_firstLoad)
            {
                // Once this is cleared, every later appearance, such as returning from the edit
                // page, calls Refresh.
                _firstLoad = false;
                return;
            }
            _viewModel.Refresh();


        }
    }
}
