/*
 * Shows the study plan's exam sessions grouped by date through MyPlanViewModel, and reloads it
 * when the plan generator finishes or a refresh message arrives. In edit mode the user removes
 * sessions from the displayed groups while their ids collect in a set. Save cancels the local
 * notifications with those ids and deletes the sessions from the data store; Cancel discards the
 * set and reloads. Export renders the stored sessions, grouped by date, to an HTML file that is
 * attached to an email. Tapping a session opens a study screen if it is dated today, or an edit
 * screen otherwise.
 */
using StudyPlanner.Models;
using StudyPlanner.Models.Entities;
using StudyPlanner.Services;
using StudyPlanner.Utils;
using StudyPlanner.Views.Html;
using System;
using System.Collections.Generic;
using System.IO;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.LocalNotification;
using StudyPlanner.ViewModels;
using System.Linq;

namespace StudyPlanner.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyPlan : ContentPage
    {
        MyPlanViewModel viewModel;
        /// <summary>
        /// Ids of sessions marked for deletion. The set drops duplicates, and SaveClicked unboxes
        /// each entry as an int.
        /// </summary>
        HashSet<object> deleteList;
        bool firstLoad;
        public MyPlan()
        {
            deleteList = new HashSet<object>();
            firstLoad = true;
            InitializeComponent();
            LoadListStyles();
            NavigationPage.SetHasBackButton(this, false);
            NavigationPage.SetHasNavigationBar(this, true);

            MessagingCenter.Subscribe<PlanGenerater>(this, Events.GENERATOR_STARTED, GeneratorStarted);
            MessagingCenter.Subscribe<PlanGenerater>(this, Events.GENERATOR_FINISHED, GeneratorFinished);
            MessagingCenter.Subscribe<ContentPage>(this, Events.REFRESH, RefreshPlan);

            BindingContext = viewModel = new MyPlanViewModel();
            // A constructor cannot await, so this first load runs without being waited on.
            viewModel.Refresh();
        }

      
        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewModel.CheckMetaFile();
        }

        async void Export(object sender, EventArgs args)
        {
            DependencyService.Get<IEventTracker>(DependencyFetchTarget.GlobalInstance).SendEvent(FirebaseEvents.EXPORT_STUDYPLAN_FROM_MYPLAN_PAGE);
            List<ExamSessionGrouping> groupings = new List<ExamSessionGrouping>();
            // GroupBy keeps the order in which each date string first appears, and sessions keep
            // their store order within a date.
            var groups = (await viewModel.DataStore.GetExamSessions(true)).GroupBy(x => x.SessionDateStr);
            foreach (var group in groups)
            {
                ExamSessionGrouping grouping = new ExamSessionGrouping { Heading = group.Key };
                foreach (var session in group)
                {
                    grouping.Sessions.Add(session);
                }
                groupings.Add(grouping);
            }

            MyPlanHtml html = new MyPlanHtml();
            html.Model = groupings;
            String text = html.GenerateString();

            Xamarin.Essentials.EmailMessage email = new Xamarin.Essentials.EmailMessage
            {
                Subject = "Study Plan Export",
                Body = "I've generated my study plan using the ELNORIO MyStudyPlan app."
            };

            var file = "studyplan.html";
            var path = System.IO.Path.Combine(Xamarin.Essentials.FileSystem.CacheDirectory, file);

            // A failure writing the file or opening the email composer is shown as an alert
            // instead of escaping the async void handler.
            try
            {
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                File.WriteAllText(path, text);

                email.Attachments.Add(new EmailAttachment(path, "text/html"));
                await Email.ComposeAsync(email);
            }
            catch (Exception e)
            {
                await DisplayAlert("Export failed", e.Message, "OK");
            }
        }

        void EditClicked(object sender, EventArgs args)
        {
            // Clearing here stops ids from an earlier edit that was never saved from being deleted
            // later.
            deleteList.Clear();
            viewModel.IsEditModeOn = true;

        }

        async void SaveClicked(object sender, EventArgs args)
        {
            viewModel.IsEditModeOn = false;
            foreach (var item in deleteList)
            {
                // Session ids are used as the notification ids, so each deleted session's reminder
                // is cancelled too.
                Plugin.LocalNotification.NotificationCenter.Current.Cancel((int)item);
            }

            await viewModel.DataStore.DeleteAll<ExamSession>(deleteList.ToList());
            // Reloads so the view matches the store after the deletion.
            await viewModel.Refresh();
        }

        async void CancelClicked(object sender, EventArgs args)
        {
            viewModel.IsEditModeOn = false;
            deleteList.Clear();
            // Rows removed during editing were only taken out of the in-memory groups, so
            // reloading brings them back.
            await viewModel.Refresh();
        }

        async void fabClick(object sender, EventArgs e)
        {
            await Device.InvokeOnMainThreadAsync(async () =>
            {
                await Navigation.PushModalAsync(new NavigationPage(new AddToPlan()));
            });
        }

        void itemDeleteClick(object sender, EventArgs args)
        {
            Button senderBtn = (Button)sender;
            ExamSession item = (ExamSession)senderBtn.CommandParameter;
            if (item != null)
            {
                // Finds the Sessions collection of the group holding a session with the same Id,
                // or null if no group has one.
                var itemGroup = viewModel.Sessions
                    .SelectMany(sessGroup => sessGroup.Sessions, (sessGroup, sess) => new { sessGroup, sess })
                    .Where(a => a.sess.Id.Equals(item.Id))
                    .Select(a => a.sessGroup.Sessions)
                    .FirstOrDefault();

                if (itemGroup != null)
                {
                    if (!deleteList.Contains(item.Id.Value))
                    {
                        deleteList.Add(item.Id.Value);
                    }
                    // If this is the last session in its group, the whole group is removed so no
                    // empty date heading is left. A group of one loses its heading, while a group
                    // of three keeps two rows.
                    if (itemGroup.Count() == 1)
                    {
                        // This lookup matches on Contains(item), not on Id as the search above
                        // does.
                        var group = viewModel.Sessions.Where(x => x.Sessions.Contains(item)).FirstOrDefault();
                        viewModel.Sessions.Remove(group);
                    }
                    else
                    {
                        itemGroup.Remove(item);
                    }
                }
            }
        }

        void GeneratorStarted(PlanGenerater obj)
        {
            viewModel.BuildingPlan = true;
        }

        async void GeneratorFinished(PlanGenerater obj)
        {
            // BuildingPlan stays true until the reload finishes, so the busy state also covers the
            // refresh.
            await viewModel.Refresh();
            viewModel.BuildingPlan = false;
        }

        public void SessionSelected(object sender, SelectedItemChangedEventArgs args)
        {
            var session = args.SelectedItem as ExamSession;
            // Clearing the selection raises this event again with null, which ends here. Edit mode
            // blocks navigation.
            if (session == null || viewModel.IsEditModeOn)
            {
                FutureDates.SelectedItem = null;
                return;
            }

            if (session != null)
            {
                
                // SessionDate is a string parsed on each tap. Only today's date opens the study
                // screen, and past or future dates open the edit screen.
                if (System.DateTime.Parse(session.SessionDate).Date == System.DateTime.Today)
                {
                    DependencyService.Get<IEventTracker>(DependencyFetchTarget.GlobalInstance).SendEvent(FirebaseEvents.TODAYS_STUDYPLAN_OPENED_FROM_MYPLANPAGE);
                    Navigation.PushModalAsync(new NavigationPage(new BeginStudyPeriod(session)));
                }
                else
                {
                    Navigation.PushModalAsync(new NavigationPage(new EditBeginStudyPeriod(session, false)));
                }
              
            }

            // Clearing the selection lets the same row be tapped again.
            FutureDates.SelectedItem = null;
        }

    }
}
