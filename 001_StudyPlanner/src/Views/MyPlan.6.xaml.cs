using StudyPlanner.Models;
using StudyPlanner.Services;
using StudyPlanner.Utils.Helpers;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace StudyPlanner.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MyPlan : ContentPage
	{
        /// <summary>
        /// Page Constructor
        /// </summary>
		public MyPlan ()
		{
			InitializeComponent ();
        }

        /// <summary>
        /// Handles the delete button click of a list item
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void itemDeleteClick(object sender, EventArgs e)
        {
            // The page's BindingContext must be a MyPlanPage; otherwise vm is null and the next
            // line throws.
            var vm = this.BindingContext as ViewModels.MyPlanPage;
            // IndexOf gives -1 when no row is selected or the selected row is not in
            // UserDaysItems.
            var index = vm.UserDaysItems.IndexOf((PlannedDayHeaderView)this.CollectionViewRef.SelectedItem);
        }
	}
}
