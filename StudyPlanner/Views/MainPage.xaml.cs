/*
 * Routes flyout menu selections onto one shared Home navigation stack. The constructor registers
 * the XAML detail stack under Home and one wrapper for the three planning steps. NavigateFromMenu
 * creates wrappers lazily for other ids. For a known id it switches Detail to Home and then either
 * pushes the chosen page or pops back to it through PopToPage when it is already stacked. The
 * planning steps and the plan screens open only when the database holds the data they check, and
 * the later steps get their earlier steps inserted beneath them so Back walks the sequence.
 */
using StudyPlanner.Models;
using StudyPlanner.Models.Entities;
using Subject = StudyPlanner.Models.Entities.Subject;
using StudyPlanner.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using System.Linq;

namespace StudyPlanner.Views
{
    [DesignTimeVisible(false)]
    public partial class MainPage : FlyoutPage
    {
        /// <summary>
        /// Maps a MenuItemType id to the NavigationPage whose root page that entry shows; ids
        /// beyond the constructor's are added on first use in NavigateFromMenu and are never
        /// removed here.
        /// </summary>
        Dictionary<int, NavigationPage> MenuPages = new Dictionary<int, NavigationPage>();
        public MainPage()
        {
            InitializeComponent();

            // The Home key is the XAML detail stack with Homepage at its root. Every branch switches
            // Detail back to it, so all screens share one back stack.
            MenuPages.Add((int)MenuItemType.Home, (NavigationPage)Detail);
            // Subjects, Priority and Availability share this one wrapper around Step1Subjects.Current.
            // Branches that use a wrapper push only its RootPage, which here is Step1Subjects.Current.
            NavigationPage Navpage = new NavigationPage(Step1Subjects.Current);
            MenuPages.Add((int)MenuItemType.Subjects, Navpage);
            MenuPages.Add((int)MenuItemType.Priority, Navpage);
            MenuPages.Add((int)MenuItemType.Availability, Navpage);
        }

        /// <summary>
        /// Pops the Detail stack without animation, top first, until page is on top, then sends it
        /// Events.REFRESH. The stack is copied with ToArray before reversing, so popping does not
        /// disturb the loop. Example: with [Homepage, Step1, Step2, Step3] and page Step1, it pops
        /// Step3 and Step2, then refreshes Step1.
        /// </summary>
        public async Task PopToPage(Object page)
        {
            // There is nothing to pop when Detail is missing or its stack is empty.
            if (this.Detail == null || this.Detail.Navigation.NavigationStack.Count() == 0) return;
            foreach (var item in this.Detail.Navigation.NavigationStack.ToArray().Reverse())
            {
                if (item != page)
                {
                    await Detail.Navigation.PopAsync(false);
                }
                else
                {
                    MessagingCenter.Send((page as ContentPage), Events.REFRESH);
                    break;
                }
            }
        }
        /// <summary>
        /// Handles a menu selection by id; for an id with no wrapper it only re-enables the gesture
        /// and does not navigate.
        /// </summary>
        public async Task NavigateFromMenu(int id)
        {
            IsGestureEnabled = true;
            // Only these five ids get wrappers created here; any other id missing from MenuPages
            // stays missing and leaves newPage null below.
            if (!MenuPages.ContainsKey(id))
            {
                switch (id)
                {
                    case (int)MenuItemType.Resources:  // Student Resources
                        MenuPages.Add(id, new NavigationPage(new Views.Resources()));
                        break;
                    case (int)MenuItemType.History:  // History
                        MenuPages.Add(id, new NavigationPage(new Views.History()));
                        break;
                    case (int)MenuItemType.Export:  // Export
                        MenuPages.Add(id, new NavigationPage(new Views.Export()));
                        break;
                    case (int)MenuItemType.MyPlan:  // My Plan
                        MenuPages.Add(id, new NavigationPage(new Views.MyPlan()));
                        break;
                    case (int)MenuItemType.MyProgress:  // My Progress
                        MenuPages.Add(id, new NavigationPage(new Views.MyProgress()));
                        break;
                }
            }
            NavigationPage newPage = null;
            try
            {
                // A missing key throws KeyNotFoundException, which the catch turns into null, so
                // the method ends without navigating.
                newPage = MenuPages[id];
            }
            catch
            {
                newPage = null;
            }
            if (newPage != null)
            {
                var database = DependencyService.Get<SQLiteDataStore>();
                // The subject list gates the Priority and Availability branches, but it is loaded
                // for every known id.
                List<Subject> subjects = await database.GetSubjectsAsync();
                if (((int)MenuItemType.Subjects) == id)  // Subjects
                {
                    Detail = MenuPages[(int)MenuItemType.Home];
                    // On Android the method waits 100 ms after swapping Detail, before closing the
                    // flyout and changing the stack; the same pause repeats in each branch.
                    if (Device.RuntimePlatform == "Android") await Task.Delay(100);
                    IsPresented = false;
                    Step1Subjects page = Step1Subjects.Current;
                    // If Step1Subjects is already stacked, it pops back to it, which also
                    // refreshes it; otherwise it pushes the page and refreshes it explicitly.
                    if (Detail.Navigation.NavigationStack.Contains(page)) await PopToPage(page);
                    else
                    {
                        // Clears the parent left by the wrapper NavigationPage or an earlier stack
                        // before the page is pushed onto the Home stack.
                        page.Parent = null;
                        await Detail.Navigation.PushAsync(page);
                        MessagingCenter.Send<ContentPage>(page, Events.REFRESH);
                    }
                }
                else if (((int)MenuItemType.Priority) == id)  // Priorities
                {
                    // On iOS the flyout swipe gesture stays off after this branch; this method
                    // turns it back on only at the start of its next call.
                    if (DeviceInfo.Platform == DevicePlatform.iOS) { IsGestureEnabled =false; }
                    Detail = MenuPages[(int)MenuItemType.Home];
                    if (Device.RuntimePlatform == "Android") await Task.Delay(100);
                    // With no subjects the flyout stays open and nothing is pushed, although
                    // Detail has already been switched to Home.
                    if (subjects.Count > 0)
                    {
                        IsPresented = false;
                        Step2Priority page = Step2Priority.Current;
                        if (Detail.Navigation.NavigationStack.Contains(page)) await PopToPage(page);
                        else
                        {
                            page.Parent = null;
                            await Detail.Navigation.PushAsync(page);
                            Step1Subjects step1page = Step1Subjects.Current;
                            // Step1Subjects is inserted beneath Step2Priority when absent, so Back
                            // from priorities returns to subjects; for example [Homepage, Step2]
                            // becomes [Homepage, Step1, Step2].
                            if (!Detail.Navigation.NavigationStack.Contains(step1page))
                            {
                                Detail.Navigation.InsertPageBefore(step1page, page);
                                MessagingCenter.Send<ContentPage>(page, Events.REFRESH);
                            }
                        }
                    }
                }
                else if (((int)MenuItemType.Availability) == id)  // Availability
                {
                    Detail = MenuPages[(int)MenuItemType.Home];
                    if (Device.RuntimePlatform == "Android") await Task.Delay(100);
                    // Availability opens only when at least one subject has a Priority above zero;
                    // otherwise nothing is pushed and the flyout stays open.
                    if (subjects.Count > 0 && subjects.Where(x => x.Priority > 0).FirstOrDefault() != null)
                    {
                        IsPresented = false;
                        Step3Availability page = Step3Availability.Current;
                        if (Detail.Navigation.NavigationStack.Contains(page)) await PopToPage(page);
                        else
                        {
                            page.Parent = null;
                            await Detail.Navigation.PushAsync(page);
                            Step1Subjects page1 = Step1Subjects.Current;
                            Step2Priority page2 = Step2Priority.Current;
                            if (subjects.Count > 0)
                            {
                                // Each insert lands directly below Step3, so inserting Step1 and
                                // then Step2 gives [Homepage, Step1, Step2, Step3].
                                if (!Detail.Navigation.NavigationStack.Contains(page1))
                                {
                                    Detail.Navigation.InsertPageBefore(page1, page);
                                    MessagingCenter.Send<ContentPage>(page, Events.REFRESH);
                                }
                                if (!Detail.Navigation.NavigationStack.Contains(page2))
                                {
                                    Detail.Navigation.InsertPageBefore(page2, page);
                                }
                            }
                            else if (!Detail.Navigation.NavigationStack.Contains(page1))
                            {
                                Detail.Navigation.InsertPageBefore(page1, page);
                                MessagingCenter.Send<ContentPage>(page, Events.REFRESH);
                            }
                        }
                    }
                }
                else if (((int)MenuItemType.StudySessions) == id || ((int)MenuItemType.Resources) == id)  // Study Sessions, Student Resources
                {
                    Detail = MenuPages[(int)MenuItemType.Home];
                    if (Device.RuntimePlatform == "Android") await Task.Delay(100);
                    IsPresented = false;
                    // Only the wrapper's root page is used; it is moved onto the Home stack rather
                    // than showing the wrapper as Detail.
                    Page p = newPage.RootPage;
                    if (Detail.Navigation.NavigationStack.Contains(p)) await PopToPage(p);
                    else
                    {
                        p.Parent = null;
                        await Detail.Navigation.PushAsync(p);
                    }
                }
                else if (((int)MenuItemType.Home) == id)  // Overview
                {
                    Detail = MenuPages[(int)MenuItemType.Home];
                    if (Device.RuntimePlatform == "Android") await Task.Delay(100);
                    IsPresented = false;
                    // Overview is Homepage, the root of the Home stack.
                    await Detail.Navigation.PopToRootAsync(false);
                }
                else // Final History, Export, Timeplan,  and MyPrpgress
                {
                    Detail = MenuPages[(int)MenuItemType.Home];
                    if (Device.RuntimePlatform == "Android") await Task.Delay(100);
                    // These screens open only when CountExamsSessionsFromToday reports more than
                    // zero; otherwise the flyout stays open over the Home stack.
                    if (await database.CountExamsSessionsFromToday() > 0)
                    {
                        IsPresented = false;
                        Page page = newPage.RootPage;
                        if (Detail.Navigation.NavigationStack.Contains(page)) await PopToPage(page);
                        else
                        {
                            page.Parent = null;
                            await Detail.Navigation.PushAsync(page);
                        }
                    }
                }
            }
        }
    }
}
