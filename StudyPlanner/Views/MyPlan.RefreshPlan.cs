/*
 * Reloads the plan on the MyPlan page by having its view model refresh itself.
 */
using Xamarin.Forms;
using StudyPlanner.Models;
using StudyPlanner.Services;
using StudyPlanner.ViewModels;

namespace StudyPlanner.Views
{
    public partial class MyPlan : ContentPage
    {
        void RefreshPlan(ContentPage page)
        {
            viewModel.Refresh();
        }
}
}
