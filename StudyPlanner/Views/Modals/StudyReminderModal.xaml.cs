/*
 * A popup page whose handlers close it without animation, one of them then sending the app's main
 * page to the history menu entry.
 */
using System;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using StudyPlanner.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace StudyPlanner.Views.Modals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StudyReminderModal : PopupPage
    {
        /// <summary>
        /// Yields null when the current main page is not a MainPage.
        /// </summary>
        private MainPage RootPage => Application.Current.MainPage as MainPage;
        
        public StudyReminderModal()
        {
            InitializeComponent();
        }

        void LoadHistory(object sender, EventArgs e)
        {
            Device.InvokeOnMainThreadAsync(async () =>
            {
                // The popup is removed first, so navigation happens with it off the stack.
                await PopupNavigation.Instance.PopAsync(false);
                await RootPage.NavigateFromMenu((int)MenuItemType.History);
            });
        }

        void CloseModal(object sender, EventArgs e)
        {
            // Not awaited, so the handler returns before the popup is gone.
            PopupNavigation.Instance.PopAsync(false);
        }
    }
}
