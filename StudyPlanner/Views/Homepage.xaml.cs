/*
 * Home screen that lists today's study sessions and reacts to messages from its view model, the
 * plan generator, the subject importer and the app by navigating, showing popups or reloading
 * data. The constructor builds the list templates, binds a HomepageViewModel and subscribes every
 * handler through MessagingCenter, then queues the first refresh on the main thread. Each
 * appearance reruns the exam-app detection, and every appearance after the first compares the
 * stored plan hash with the current one to decide whether to rebuild the plan. The view model's
 * BuildingPlan flag is shared state: generator start and finish messages set and clear it, and
 * while it is set the hash check is skipped.
 */
namespace StudyPlanner.Views
{
    using System;
    using System.Threading.Tasks;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using StudyPlanner.ViewModels;
    using StudyPlanner.Utils;
    using StudyPlanner.Views.Modals;
    using System.Linq;
    using StudyPlanner.Models;
    using StudyPlanner.Models.Entities;
    using StudyPlanner.Services;
    using Rg.Plugins.Popup.Services;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Homepage : ContentPage
    {
        private HomepageViewModel viewModel;
        private DebounceHandler debounceHandler;
        private PlanGenerater planGenerater;

        /// <summary>
        /// The row template of today's sessions, made by LoadDataTemplate.
        /// </summary>
        private DataTemplate DataTemplate;

        /// <summary>
        /// Set in the constructor and cleared by the first OnAppearing, so the plan-hash check runs
        /// only when the page appears again.
        /// </summary>
        private bool firstLoad;

        /// <summary>
        /// The "as" cast gives null when the application's main page is not a MainPage, so the
        /// navigation handlers below rely on it being one.
        /// </summary>
        private MainPage RootPage { get => Application.Current.MainPage as MainPage; }

        public Homepage()
        {
            debounceHandler = new DebounceHandler();
            planGenerater = new PlanGenerater();
            firstLoad = true;
            // InitializeComponent creates the XAML elements such as ListViewMenu, and
            // LoadDataTemplate fills the DataTemplate field, so both must run before the templates
            // are assigned.
            InitializeComponent();
            LoadDataTemplate();
            ListViewMenu.ItemTemplate = DataTemplate;
            ListViewMenu.GroupHeaderTemplate = CreateTodayTemplate();

            BindingContext = viewModel = new HomepageViewModel();

            MessagingCenter.Subscribe<HomepageViewModel>(
                this,
                Events.HOME_PAGE_SUBJECTS_CLICK,
                subjectsClick
            );

            MessagingCenter.Subscribe<HomepageViewModel>(
                this,
                Events.HOME_PAGE_PRIORITY_CLICK,
                priorityClick
            );

            MessagingCenter.Subscribe<HomepageViewModel>(
                this,
                Events.HOME_PAGE_AVAILABILITY_CLICK,
                availabilityClick
            );

            MessagingCenter.Subscribe<PlanGenerater>(
                this,
                Events.GENERATOR_STARTED,
                GeneratorStarted
            );

            MessagingCenter.Subscribe<PlanGenerater>(
                this,
                Events.GENERATOR_FINISHED,
                GeneratorFinished
            );

            MessagingCenter.Subscribe<BaseSubjectImporter, bool>(this, Events.IMPORT_COMPLETED, importCompleted);

            // Any ContentPage can send REFRESH to make the home data reload.
            MessagingCenter.Subscribe<ContentPage>(this, Events.REFRESH, (page) =>
            {
                viewModel.Refresh();
            });

            MessagingCenter.Subscribe<FirstInstanceModal>(
                this,
                Events.OPEN_MY_EXAMS_STORE,
                openStore
            );

            // The same detection runs whether the request comes from the subjects step or from the
            // iOS event interface.
            MessagingCenter.Subscribe<Step1Subjects>(
                this,
                Events.AUTODETECT_MY_EXAMS_ON_SUBJECT_PAGE,
                foregroundDetect
            );

            MessagingCenter.Subscribe<iOSEventInterface>(
                this,
                Events.AUTODETECT_MY_EXAMS_ON_SUBJECT_PAGE,
                foregroundDetect
            );

            MessagingCenter.Subscribe<App, string>(
                this,
                Events.NOTIFICATION_TAP,
                notifcationTapped
            );

            // The constructor cannot await, so the first load is queued on the main thread and the
            // page can show before the data arrives. Missed sessions are pointed out once a start.
            Device.InvokeOnMainThreadAsync(async () =>
            {
                await viewModel.Refresh();
                if (viewModel.HasMissedSessions)
                {
                    await PopupNavigation.Instance.PushAsync(new StudyReminderModal());
                }
            });
        }

        /// <summary>
        /// arg2 carries the session id as decimal text; int.Parse throws if it is not a number.
        /// </summary>
        private void notifcationTapped(App arg1, string arg2)
        {
            Device.InvokeOnMainThreadAsync(async () =>
            {
                int sessionId = int.Parse(arg2);
                ExamSession session = await viewModel.DataStore.GetExamSession(sessionId);

                DependencyService.Get<IEventTracker>().SendEvent(FirebaseEvents.TODAYS_STUDYPLAN_OPENED_FROM_NOTIFICATION);

                // If NavigationPage is the top and is showing the correct session, then it is already being shown.
                if (Navigation.ModalStack.LastOrDefault() is NavigationPage navPage && navPage.RootPage is BeginStudyPeriod && (navPage.RootPage as BeginStudyPeriod).viewModel.Session.Id == sessionId)
                {
                    return;
                }

                await Navigation.PushModalAsync(new NavigationPage(new BeginStudyPeriod(session)));
            });
        }

        #region OPENING MY EXAMS
        /// <summary>
        /// Chooses the store link by platform: Android opens the Play Store URL, every other
        /// platform opens the Apple store URL.
        /// </summary>
        private void openStore(FirstInstanceModal obj)
        {
            DependencyService.Get<IEventTracker>().SendEvent(FirebaseEvents.MYEXAMS_LINK_CLICKED_FROM_AUTO_DETECT);
            Device.InvokeOnMainThreadAsync(async () =>
            {
                if (DeviceInfo.Platform == DevicePlatform.Android)
                {
                    await Browser.OpenAsync(Constants.PlayStoreUrl);
                }
                else
                {
                    await Browser.OpenAsync(Constants.AppleStoreUrl);
                }
            });
        }
        #endregion

        #region OPENING MY APP

        /// <summary>
        /// Runs on every appearance and on detection messages. Each "first instance" popup is
        /// guarded by a preference that defaults to true and is set to false before the popup
        /// opens, so each variant is shown at most once while that preference stays false.
        /// </summary>
        private void foregroundDetect(object arg)
        {
            Device.InvokeOnMainThreadAsync(async () =>
            {
                if (DependencyService.Get<ISubjectImporter>().IsMyExamsInstalledAndReady())
                {
                    // USER HAS DOWNLOADED AND SIGNED UP TO MY EXAMS
                    if (Preferences.Get(Constants.DETECTED_MYEXAMS, true))
                    {
                        Preferences.Set(Constants.DETECTED_MYEXAMS, false);
                        await PopupNavigation.Instance.PushAsync(new FirstInstanceModal(true));
                    }
                }
                else
                {
                    if (Preferences.Get(Constants.NOT_DETECTED_MYEXAMS, true))
                    {
                        Preferences.Set(Constants.NOT_DETECTED_MYEXAMS, false);
                        await PopupNavigation.Instance.PushAsync(new FirstInstanceModal(false));
                    }
                }

                // Unlike the popups above, the privacy policy is shown on every pass until
                // PP_ACCEPTED is stored as true.
                if (!Preferences.Get(Constants.PP_ACCEPTED, false))
                {
                    await showPrivacyPolicy();
                }

                await viewModel.Refresh();
            });
        }

        public async Task showPrivacyPolicy()
        {
            await PopupNavigation.Instance.PushAsync(new PPLaunchScreenPage(), false);
        }

        #endregion

        /// <summary>
        /// result tells whether the import brought in any subjects; both outcomes still refresh the
        /// data and open the Subjects page.
        /// </summary>
        private void importCompleted(BaseSubjectImporter arg1, bool result)
        {
            var tracker = DependencyService.Get<IEventTracker>();
            if (result)
            {
                tracker.SendEvent(FirebaseEvents.IMPORT_FROM_MY_EXAMS_COMPLETED);
                // The alert is not awaited, so the refresh and the jump to Subjects below run
                // while it is still open.
                DisplayAlert("Success!", "Your Exams have been imported.", "Ok");
            }
            else
            {
                tracker.SendEvent(FirebaseEvents.IMPORT_FROM_MY_EXAMS_FAILED_NO_SUBJECTS);

                DisplayAlert("Warning", "You do not currently have any Exams to import.", "Ok");
            }

            Device.InvokeOnMainThreadAsync(async () =>
            {
                await viewModel.Refresh();

                // After an import the user is taken to Subjects, the same target as the
                // Subjects button.
                await RootPage.NavigateFromMenu((int)MenuItemType.Subjects);
            });
        }

        private void GeneratorStarted(PlanGenerater obj)
        {
            viewModel.BuildingPlan = true;
        }

        /// <summary>
        /// Refresh is awaited before BuildingPlan is cleared, so the hash check in OnAppearing
        /// stays blocked until the new plan's data has loaded.
        /// </summary>
        private async void GeneratorFinished(PlanGenerater obj)
        {
            await viewModel.Refresh();
            viewModel.BuildingPlan = false;
        }

        private async void ShowHelp(object sender, EventArgs e)
        {
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Detection runs even on the first appearance, before the firstLoad early return.
            foregroundDetect(null);

            if (firstLoad)
            {
                firstLoad = false;
                return;
            }

            Device.InvokeOnMainThreadAsync(async () =>
            {
                // While the generator is running, comparing hashes would see a half-built plan, so
                // the check waits for a later appearance.
                if (viewModel.BuildingPlan) return;

                // A missing PLAN_HASH reads as 0, so 0 means no plan hash has been stored yet.
                int lastPlanHash = Preferences.Get(Constants.PLAN_HASH, 0);
                int currentHash = await planGenerater.GetCurrentPlanHash();

                if (!lastPlanHash.Equals(currentHash))
                {
                    try
                    {
                        // Example: stored 0 and current 4711 rebuild the plan with no prompt.
                        // Stored 4711 and current 815 ask first, and only when SubjectsCompleted
                        // is true. Otherwise nothing changes and the check repeats on the next
                        // appearance.
                        if (lastPlanHash == 0)
                        {
                            await planGenerater.RegeneratePlan();
                        }
                        else if (viewModel.SubjectsCompleted)
                        {
                            if (await DisplayAlert("Warning", "Your Subjects, Priorities or Availiablity have changed! Do you wish to regenerate your plan? Any changes you made to your plan will be lost...", "Yes", "Cancel"))
                            {
                                await planGenerater.RegeneratePlan();
                            }
                            else
                            {
                                // Declining stores the current hash, so the prompt does not return
                                // until the inputs change again.
                                Preferences.Set(Constants.PLAN_HASH, currentHash);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        await DisplayAlert("Error", ex.Message, "Ok");
                    }
                }
            });
        }

        /// <summary>
        /// Only sessions dated today open a study period; a row from any other day is just
        /// deselected.
        /// </summary>
        public void SessionSelected(object sender, SelectedItemChangedEventArgs args)
        {
            var item = args.SelectedItem as ExamSession;
            // Setting SelectedItem to null below raises this handler again with a null item, and
            // this check lets that second call return at once.
            if (item == null || DateTime.Parse(item.SessionDate).Date != DateTime.Today)
            {
                ListViewMenu.SelectedItem = null;
                return;
            }

            DependencyService.Get<IEventTracker>().SendEvent(FirebaseEvents.TODAYS_STUDYPLAN_OPENED_FROM_HOMEPAGE);
            Navigation.PushModalAsync(
                 new NavigationPage(new BeginStudyPeriod(item))
             );

            // Clearing the selection lets the same row raise the event again the next time it is
            // tapped.
            ListViewMenu.SelectedItem = null;
        }

        #region Homepage Button Clicks

        /// <summary>
        /// The three button handlers below follow the same pattern: log an event, then switch the
        /// root page to the matching menu item on the main thread.
        /// </summary>
        private void subjectsClick(HomepageViewModel obj)
        {
            DependencyService.Get<IEventTracker>().SendEvent(FirebaseEvents.OPENED_SUBJECTS_PAGE_FROM_HOMEPAGE);

            Device.InvokeOnMainThreadAsync(async () => await RootPage.NavigateFromMenu((int)MenuItemType.Subjects));
        }

        private void priorityClick(HomepageViewModel obj)
        {
            DependencyService.Get<IEventTracker>().SendEvent(FirebaseEvents.OPENED_PRIORITIES_PAGE_FROM_HOMEPAGE);

            Device.InvokeOnMainThreadAsync(async () => await RootPage.NavigateFromMenu((int)MenuItemType.Priority));
        }

        private void availabilityClick(HomepageViewModel obj)
        {
            DependencyService.Get<IEventTracker>().SendEvent(FirebaseEvents.OPENED_AVAILABILTY_PAGE_FROM_HOMEPAGE);

            Device.InvokeOnMainThreadAsync(async () => await RootPage.NavigateFromMenu((int)MenuItemType.Availability));
        }
        #endregion
    }
}
