/*
 * Lets the user export exam sessions from a list of menu items in three ways: as an emailed study
 * plan HTML file, as an emailed progress HTML file, or as events in a device calendar. HTML
 * exports build a model from the view model's data store, render it to a cache file and attach it
 * to a composed email. Calendar export is split across two steps: the menu handler checks
 * permission and opens a calendar picker popup, and the popup's choice comes back through a
 * MessagingCenter subscription to handleCalendarSelect, which writes every session to that
 * calendar. The view model's IsBusy flag marks the calendar write while it runs.
 */
using Plugin.Calendars;
using Plugin.Calendars.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Rg.Plugins.Popup.Services;
using StudyPlanner.Models;
using StudyPlanner.Models.Entities;
using StudyPlanner.Services;
using StudyPlanner.ViewModels;
using StudyPlanner.Views.Html;
using StudyPlanner.Views.Modals;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using PermissionStatus = Plugin.Permissions.Abstractions.PermissionStatus;

namespace StudyPlanner.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Export : ContentPage
    {
        /// <summary>
        /// Binding context of the page; its DataStore feeds both HTML exports and its IsBusy flag
        /// is raised during the calendar write.
        /// </summary>
        ExportViewModel viewModel;

        public Export()
        {
            InitializeComponent();
            NavigationPage.SetHasBackButton(this, false);
            NavigationPage.SetHasNavigationBar(this, true);
            // Registered in the constructor so the subscription already exists when the calendar
            // popup sends its selection under Events.SELECT_CALENDAR.
            MessagingCenter.Subscribe<SelectCalendarPopupPage, Calendar>(this, Events.SELECT_CALENDAR, handleCalendarSelect);
            BindingContext = viewModel = new ExportViewModel();
        }

        private void handleCalendarSelect(SelectCalendarPopupPage arg1, Calendar selectedCalendar)
        {
            // Marshalled to the main thread because it shows alerts and changes the bound IsBusy
            // flag.
            Device.InvokeOnMainThreadAsync(async () =>
            {
                viewModel.IsBusy = true;
                var DataStore = DependencyService.Get<SQLiteDataStore>();
                var allExams = await DataStore.GetExamSessions(true);
                foreach (ExamSession exam in allExams)
                {
                    CalendarEvent examEvent = null;

                    //Try find an existing event for given exam
                    if (exam.calendarId != null)
                    {
                        examEvent = await CrossCalendars.Current.GetEventByIdAsync(exam.calendarId);
                    }


                    // SessionDate carries no time, so 17 hours are added to midnight: a session
                    // dated on any day starts at 17:00, and with StudyLength 90 it ends at 18:30.
                    var examDateTime = DateTime.Parse(exam.SessionDate).AddHours(17); //Doesn't contain an hour, so set some arbitrary hour.

                    //There isn't an existing event, or the event has been deleted from the calendar, create a new one to add to the calendar.
                    if (examEvent == null)
                    {
                        // No stored or found event, so a fresh one is built; the reminder list
                        // holds a single default reminder.
                        examEvent = new CalendarEvent
                        {
                            Name = $"StudyPlanner: {exam.Subject.Name}",
                            Start = examDateTime,
                            End = examDateTime.AddMinutes(exam.StudyLength),
                            Reminders = new List<CalendarEventReminder>() { new CalendarEventReminder() }
                        };
                    }

                    //Otherwise the event is already in the calendar(and hasn't been deleted), we update instead.
                    else
                    {
                        // The found event is changed in place, keeping its ExternalID, so
                        // re-exporting updates the same calendar entry rather than adding another.
                        examEvent.Name = $"StudyPlanner: {exam.Subject.Name}";
                        examEvent.Start = examDateTime;
                        examEvent.End = examDateTime.AddMinutes(exam.StudyLength);
                        examEvent.Reminders = new List<CalendarEventReminder>() { new CalendarEventReminder() };
                    }

                    //Try and add or update the event
                    try
                    {
                        // ExternalID is read only after this call, since a new event has no id
                        // until it is added; storing it then lets the next export find this event.
                        await CrossCalendars.Current.AddOrUpdateEventAsync(selectedCalendar, examEvent);
                        exam.calendarId = examEvent.ExternalID; //Save the events external id to the database, so we can find it later.
                        await DataStore.Update<ExamSession>(exam);
                    }
                    catch (Exception e)
                    {
                        // The busy flag is cleared and the error shown before rethrowing, so the
                        // loop stops at the first failing session; sessions handled before it keep
                        // their saved ids.
                        viewModel.IsBusy = false;
                        await DisplayAlert("Export failed", e.Message, "OK");
                        throw e;
                    }

                    examEvent = null;
                }


                // Reached only when every session was added or updated without an exception.
                viewModel.IsBusy = false;
                DependencyService.Get<IEventTracker>().SendEvent(FirebaseEvents.EXPORT_TO_CALENDAR);
                await DisplayAlert("Export Success", "Your exams have been successfully exported!", "OK");
            });
        }

        private void exportCompleted(Homepage obj)
        {
            viewModel.IsBusy = false;
        }

        private void exportStarted(Homepage obj)
        {
            viewModel.IsBusy = true;
        }



        /// <summary>
        /// Returns true only when the calendar permission ends up Granted. If it is not yet
        /// granted, a rationale alert may be shown first and then the permission is requested.
        /// Denied, Unknown or any exception all yield false.
        /// </summary>
        private async Task<bool> checkCalenderPermission()
        {
            try
            {
                var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Calendar);

                // Instead of doing a simple check in, See if we need to show a rationale
                if (status != PermissionStatus.Granted)
                {
                    if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Calendar))
                    {
                        await DisplayAlert("Need calendar access", "We'll need access to your calander to export your exams.", "OK");
                    }

                    // Now request the permission
                    var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Calendar);
                    // The request result may lack the Calendar key; status then keeps its earlier
                    // non-granted value.
                    if (results.ContainsKey(Permission.Calendar))
                        status = results[Permission.Calendar];
                }

                if (status == PermissionStatus.Granted)
                {
                    return true;
                }
                else if (status != PermissionStatus.Unknown)
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Dispatches on the tapped menu item's id to one of the three export paths.
        /// </summary>
        void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            var item = args.SelectedItem as ExportMenuItem;
            if (item == null)
            {
                return;
            }

            // Clearing the selection lets the same row be tapped again; this raises the event once
            // more with a null item, which the check above ignores.
            ItemsListView.SelectedItem = null;

            Device.InvokeOnMainThreadAsync(async () =>
            {
                if (item.id == ExportMenuItem.exportHtml)
                {
                    DependencyService.Get<IEventTracker>().SendEvent(FirebaseEvents.EXPORT_STUDYPLAN_FROM_EXPORTPAGE);
                    List<ExamSessionGrouping> grouping = new List<ExamSessionGrouping>();
                    // Sessions are grouped by their date string, in order of first appearance:
                    // sessions dated A, A, B give two groups, headed A with two sessions and B
                    // with one.
                    foreach (var sessionDate in (await viewModel.DataStore.GetExamSessions(true)).GroupBy(session => session.SessionDateStr))
                    {
                        var group = new ExamSessionGrouping { Heading = sessionDate.Key };
                        foreach (var dt in sessionDate)
                        {
                            group.Sessions.Add(dt);
                        }
                        grouping.Add(group);
                    }

                    var html = new MyPlanHtml
                    {
                        Model = grouping
                    };

                    var exportContent = html.GenerateString();
                    var message = new EmailMessage
                    {
                        Subject = "Study Plan Export",
                        Body = "I've generated my study plan using the ELNORIO MyStudyPlan app."
                    };
                    // The same cache file name is reused on each export, so any old copy is
                    // deleted and rewritten, leaving only this export's content in the attachment.
                    var fileName = "studyplan.html";
                    var localFile = Path.Combine(FileSystem.CacheDirectory, fileName);
                    if (File.Exists(localFile))
                    {
                        File.Delete(localFile);
                    }
                    File.WriteAllText(localFile, exportContent);
                    message.Attachments.Add(new EmailAttachment(localFile, "text/html"));
                    // Opens the device's mail composer with the file attached; sending is left to
                    // the user.
                    await Email.ComposeAsync(message);
                }
                else if (item.id == ExportMenuItem.exportHtmlProgress)
                {
                    DependencyService.Get<IEventTracker>().SendEvent(FirebaseEvents.EXPORT_MYPROGRESS_FROM_EXPORTPAGE);
                    // The progress table from the data store is the whole model for the progress
                    // HTML.
                    var progressTable = await viewModel.DataStore.GetTotalProgress();

                    var html = new MyProgressHtml
                    {
                        Model = progressTable
                    };

                    var exportContent = html.GenerateString();
                    var message = new EmailMessage
                    {
                        Subject = "Study Progress Export",
                        Body = "I've generated my study progress using the ELNORIO MyStudyPlan app."
                    };
                    // A separate file name keeps the progress export apart from the study plan
                    // file in the cache.
                    var fileName = "studyplanprogress.html";
                    var localFile = Path.Combine(FileSystem.CacheDirectory, fileName);
                    if (File.Exists(localFile))
                    {
                        File.Delete(localFile);
                    }
                    File.WriteAllText(localFile, exportContent);
                    message.Attachments.Add(new EmailAttachment(localFile, "text/html"));
                    await Email.ComposeAsync(message);
                }
                else if (item.id == ExportMenuItem.exportToCalendar)
                {
                    // Without permission, calendars are never queried and a denial alert is shown
                    // instead.
                    if (await checkCalenderPermission())
                    {
                        var calendars = await CrossCalendars.Current.GetCalendarsAsync();
                        // An empty calendar list ends here with an alert, because the popup needs
                        // at least one calendar to choose from.
                        if (calendars.Count > 0)
                        {
                            // The export continues in handleCalendarSelect once the popup reports
                            // the chosen calendar.
                            await PopupNavigation.Instance.PushAsync(new SelectCalendarPopupPage(calendars));
                        }
                        else
                        {
                            await DisplayAlert("Export failed", "Could not find a calendar setup on your device.", "OK");
                        }
                    }
                    else
                    {
                        await DisplayAlert("Export failed", "Permission to access you calendar denied.", "OK");
                    }
                }
            });
        }
    }
}
