/*
 * Banner view that binds to its own view model, starts that model's async init in the background,
 * and opens a fixed web page in the system browser when tapped.
 */
using StudyPlanner.ViewModels.GlobalBanner;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace StudyPlanner.Views.GobalBanner
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CovidWarning : ContentView
    {
        CovidWarningViewModel viewModel;
        string moreInfoUrl;
        public CovidWarning()
        {
			moreInfoUrl = "https://www.exam-board.example/info/93778.html";

            InitializeComponent();
            BindingContext = viewModel = new CovidWarningViewModel();

            // The task is not awaited, so the constructor returns and the banner shows before the
            // model finishes loading.
            Task.Run(async () =>
            {
                await viewModel.init();
            });
        }

        void OnTapGestureRecognizerTapped(object sender, EventArgs args)
        {
            Browser.OpenAsync(moreInfoUrl);
        }
    }
}
