/*
 * Shows the given calendars in a popup bound to a view model. Tapping a calendar sends it through
 * MessagingCenter as SELECT_CALENDAR, then closes the popup.
 */
using Plugin.Calendars.Abstractions;
using Rg.Plugins.Popup.Services;
using StudyPlanner.ViewModels;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace StudyPlanner.Views.Modals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectCalendarPopupPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        SelectCalendarViewModel viewModel;

        public SelectCalendarPopupPage(IList<Calendar> items)
        {
            InitializeComponent();
            BindingContext = viewModel = new SelectCalendarViewModel(items);
        }

        async void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            // Ignores any selection that is not a Calendar, including the null that a cleared
            // selection gives.
            if (!(args.SelectedItem is Calendar item))
                return;

            MessagingCenter.Send(this, Events.SELECT_CALENDAR, item);

            // MessagingCenter.Send has already run the subscribers, so the popup closes (animated)
            // after they receive the calendar.
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }
    }
}
