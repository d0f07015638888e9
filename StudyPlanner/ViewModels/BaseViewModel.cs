/*
 * Gives every view model property-change support from Bindable, plus a shared Title, an IsBusy
 * flag and access to the data store.
 */
using StudyPlanner.Services;
using Xamarin.Forms;

namespace StudyPlanner.ViewModels
{
    public class BaseViewModel : Bindable
    {
        private bool isBusy = false;
        private string title = string.Empty;

        /// <summary>
        /// Resolved through DependencyService on each access, so an SQLiteDataStore must be
        /// registered first.
        /// </summary>
        public SQLiteDataStore DataStore =>
            DependencyService.Get<SQLiteDataStore>();

        public bool IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value); }
        }

        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }
    }
}
