/*
 * Builds the flyout menu and acts on what the user picks there or taps in its tab buttons. A fixed
 * list of HomeMenuItem entries is wrapped in an observable collection and bound to ListViewMenu,
 * and the last slot always holds a theme toggle that darkModeMenuToggleCheck rewrites. Selecting
 * an item logs an analytics event, opens a modal page, composes an email or switches the theme,
 * then hands the item's Id to RootPage.NavigateFromMenu and clears the selection. TabButtonPressed
 * handles the same actions by string keys, with repeated presses filtered by a shared debounce.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using StudyPlanner.Services;
using StudyPlanner.Utils;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using StudyPlanner.Models;

namespace StudyPlanner.Views
{
	[DesignTimeVisible(false)]
	public partial class MenuPage : ContentPage
	{
		const int V = 1;
		System.Collections.ObjectModel.ObservableCollection<HomeMenuItem> menuItems;
		/// <summary>
		/// Resolved on every access; it is null when the application's main page is not a MainPage.
		/// </summary>
		MainPage RootPage => Application.Current.MainPage as MainPage;
		public Command TabButtonPressed { get; }
		/// <summary>
		/// One instance is shared across all tab presses, so the debounce window spans calls.
		/// </summary>
		DebounceHandler debounce = new DebounceHandler();


		public MenuPage()
		{

			InitializeComponent();
			TabButtonPressed = new Command(onTabPressed);
			// Lets the XAML bind to TabButtonPressed on this page.
			BindingContext = this;

			IconImageSource.AutomationId = "flyout";

			// Order matters: the final entry is the theme toggle slot that darkModeMenuToggleCheck
			// and the Dark/Light cases replace by removing the last item.
			var menuPages = new List<HomeMenuItem>
			{
				new HomeMenuItem { Id = MenuItemType.Home, Image = "\uf015", Title= "Home", Border=true, AltText="Home menu link" },
				new HomeMenuItem { Id = MenuItemType.Subjects, Image = "\uf03a", Title="Subjects", Border=false, AltText="Subject menu link" },
				new HomeMenuItem { Id = MenuItemType.Priority, Image = "\uf200", Title="Priority", Border=false, AltText="Priority menu link" },
				new HomeMenuItem { Id = MenuItemType.Availability, Image = "\uf017", Title="Availability", Border=true, AltText="Availability menu link" },
				new HomeMenuItem { Id = MenuItemType.MyPlan, Image = "\uf271", Title="My Plan", Border=false, AltText = "My study plan menu link" },
				new HomeMenuItem { Id = MenuItemType.MyProgress, Image = "\uf1fe", Title="My Progress", Border=false, AltText = "My progress menu link" },
				new HomeMenuItem { Id = MenuItemType.History, Image = "\uf1da", Title="History", Border=false, AltText = "History menu link" },
				new HomeMenuItem { Id = MenuItemType.Export, Image = "\uf56e", Title="Export", Border=true, AltText = "Export menu link" },
				new HomeMenuItem { Id = MenuItemType.Resources, Image = "\uf15c", Title="Guides", Border=false, AltText = "Study guides menu link" },
				new HomeMenuItem { Id = MenuItemType.Privacy, Image = "\uf15b", Title="Privacy Policy", Border=false, AltText = "Privacy policy menu link" },
				new HomeMenuItem { Id = MenuItemType.Accessibility, Image = "\uf193", Title="Accessibility", Border=false, AltText = "Accessibility menu link" },
				new HomeMenuItem { Id = MenuItemType.Report, Image = "\uf128", Title="Report An Issue", Border=false, AltText = "Report an issue menu link" },
				new HomeMenuItem { Id = MenuItemType.Dark, Image = "\uf186", Title="Use Dark Mode", Border=false, AltText = "Use dark mode menu link" },
			};

			menuItems = new System.Collections.ObjectModel.ObservableCollection<HomeMenuItem>(menuPages);

			// Must run after menuItems is assigned, since it edits the collection's last entry.
			darkModeMenuToggleCheck();

			ListViewMenu.ItemsSource = menuItems;

			// The ItemSelected handler is attached below, so this initial selection does not log
			// an event or navigate.
			ListViewMenu.SelectedItem = menuItems[0];

			// Re-picks the toggle entry whenever the theme changes, so its label stays opposite to
			// the current theme.
			Application.Current.RequestedThemeChanged += (s, a) => darkModeMenuToggleCheck();

			ListViewMenu.ItemSelected += async (sender, e) =>
			{
				// Clearing the selection at the end of this handler raises ItemSelected again with
				// null, which stops here.
				if (e.SelectedItem == null)
					return;

				// Read before the switch because the Dark and Light cases remove the selected item
				// from the collection.
				var id = (int)((HomeMenuItem)e.SelectedItem).Id;

				var firebase = Xamarin.Forms.DependencyService.Get<IEventTracker>();
				switch (((HomeMenuItem)e.SelectedItem).Id)
				{
					case MenuItemType.Subjects:
						firebase.SendEvent(FirebaseEvents.OPENED_SUBJECTS_PAGE_FROM_HAMBURGER);
						break;
					case MenuItemType.Priority:
						firebase.SendEvent(FirebaseEvents.OPENED_PRIORITIES_PAGE_FROM_HAMBURGER);
						break;
					case MenuItemType.Availability:
						firebase.SendEvent(FirebaseEvents.OPENED_AVAILABILTY_PAGE_FROM_HAMBURGER);
						break;
					case MenuItemType.MyPlan:
						firebase.SendEvent(FirebaseEvents.MYPLAN_PAGE_OPENED);
						break;
					case MenuItemType.MyProgress:
						firebase.SendEvent(FirebaseEvents.MYPROGRESS_PAGE_OPENED);
						break;
					case MenuItemType.History:
						firebase.SendEvent(FirebaseEvents.HISTORY_PAGE_OPENED);
						break;
					case MenuItemType.Export:
						firebase.SendEvent(FirebaseEvents.EXPORT_PAGE_OPENED);
						break;
					case MenuItemType.Resources:
						firebase.SendEvent(FirebaseEvents.GUIDES_PAGE_OPENED);
						break;
					case MenuItemType.Privacy:
						// The modal opens over the current page, and the code still goes on to
						// NavigateFromMenu with this item's id.
						await Device.InvokeOnMainThreadAsync(async () => { await Navigation.PushModalAsync(new NavigationPage(new PrivacyPolicyPage())); });
						break;
					case MenuItemType.Accessibility:
						await Device.InvokeOnMainThreadAsync(async () => { await Navigation.PushModalAsync(new NavigationPage(new AccessibilityPage())); });
						break;
					case MenuItemType.Report:
						report();
						break;
					case MenuItemType.Dark:
						// Saving "dark" makes darkModeMenuToggleCheck keep showing "Use Light
						// Mode" even if the OS theme differs.
						Application.Current.UserAppTheme = OSAppTheme.Dark;
						Application.Current.Properties["theme"] = "dark";
						// Swaps the toggle so it now offers the opposite theme.
						menuItems.RemoveAt(menuItems.Count - 1);
						menuItems.Add(new HomeMenuItem { Id = MenuItemType.Light, Image = "\uf185", Title = "Use Light Mode", Border = false, AltText = "Use light mode menu link" });
						break;
					case MenuItemType.Light:
						Application.Current.UserAppTheme = OSAppTheme.Light;
						Application.Current.Properties["theme"] = "light";
						menuItems.RemoveAt(menuItems.Count - 1);
						menuItems.Add(new HomeMenuItem { Id = MenuItemType.Dark, Image = "\uf186", Title = "Use Dark Mode", Border = false, AltText = "Use dark mode menu link" });
						break;
				}

				// Runs for every non-null item, including Privacy, Report and the theme toggles.
				await RootPage.NavigateFromMenu(id);


				ListViewMenu.SelectedItem = null;
			};
		}

		/// <summary>
		/// Logs the click, then composes a support email whose body holds the app name, app
		/// version, DeviceInfo.VersionString and platform. The main-thread task is not awaited, so
		/// the method returns before the email UI appears.
		/// </summary>
		void report()
		{
			var firebase = Xamarin.Forms.DependencyService.Get<IEventTracker>();
			firebase.SendEvent(FirebaseEvents.REPORT_AN_ISSUE_CLICKED);
			Device.InvokeOnMainThreadAsync(async () =>
			{
				var appName = AppInfo.Name;
				var version = AppInfo.VersionString;
				var build = DeviceInfo.VersionString;
				var os = DeviceInfo.Platform.ToString();
				var body = $"Type your issue here\n\n\n\n\nApp Name: {appName}\nVersion: {version}\nBundle Version: {build}\nOS: {os}\n";
				await Email.ComposeAsync(new EmailMessage
				{
					Subject = $"{appName} - user feedback",
					Body = body,
					To = new List<string> {
										"support@studyplan.example" }
				});
			});
		}


		/// <summary>
		/// A stored "theme" value outranks the OS theme: "light" shows "Use Dark Mode" and any
		/// other stored value shows "Use Light Mode". With nothing stored, an OS dark theme shows
		/// "Use Light Mode", otherwise "Use Dark Mode". Each path drops the last item and appends
		/// the new toggle, so the collection must be non-empty.
		/// </summary>
		void darkModeMenuToggleCheck()
		{
			if (Application.Current.Properties.Keys.Contains("theme"))
			{
				if (Application.Current.Properties["theme"].ToString() == "light")
				{
					menuItems.RemoveAt(menuItems.Count - 1);
					menuItems.Add(new HomeMenuItem { Id = MenuItemType.Dark, Image = "\uf186", Title = "Use Dark Mode", Border = false, AltText = "Use dark mode menu link" });
				}
				else
				{
					menuItems.RemoveAt(menuItems.Count - 1);
					menuItems.Add(new HomeMenuItem { Id = MenuItemType.Light, Image = "\uf185", Title = "Use Light Mode", Border = false, AltText = "Use light mode menu link" });
				}
			}
			else
			{
				if (Application.Current.RequestedTheme == OSAppTheme.Dark)
				{
					menuItems.RemoveAt(menuItems.Count - 1);
					menuItems.Add(new HomeMenuItem { Id = MenuItemType.Light, Image = "\uf185", Title = "Use Light Mode", Border = false, AltText = "Use light mode menu link" });
				}
				else
				{
					menuItems.RemoveAt(menuItems.Count - 1);
					menuItems.Add(new HomeMenuItem { Id = MenuItemType.Dark, Image = "\uf186", Title = "Use Dark Mode", Border = false, AltText = "Use dark mode menu link" });
				}
			}
		}


		/// <summary>
		/// obj must be a non-null string key such as "privacy", "accessibility", "report",
		/// "darkmode" or "lightmode"; any other string only closes the flyout.
		/// </summary>
		void onTabPressed(object obj)
		{
			// When Debounce(1000) reports true the press is dropped, before the flyout is closed.
			if (debounce.Debounce(1000))
			{
				return;
			}

			// The flyout closes first, so any modal page opens over the detail page.
			RootPage.IsPresented = false;
			var tab = obj as string;
			if (tab.Equals("privacy"))
			{
				Device.InvokeOnMainThreadAsync(async () => { await Navigation.PushModalAsync(new NavigationPage(new PrivacyPolicyPage())); });
			}
			if (tab.Equals("accessibility"))
			{
				Device.InvokeOnMainThreadAsync(async () => { await Navigation.PushModalAsync(new NavigationPage(new AccessibilityPage())); });
			}
			else if (tab.Equals("report"))
			{
				var firebase = Xamarin.Forms.DependencyService.Get<IEventTracker>();
				firebase.SendEvent(FirebaseEvents.REPORT_AN_ISSUE_CLICKED);
				// Not awaited, so the command returns while the email is still being composed.
				Device.InvokeOnMainThreadAsync(async () =>
				{
					var appName = AppInfo.Name;
					var version = AppInfo.VersionString;
					var build = DeviceInfo.VersionString;
					var os = DeviceInfo.Platform.ToString();
					var body = $"Type your issue here\n\n\n\n\nApp Name: {appName}\nVersion: {version}\nBundle Version: {build}\nOS: {os}\n";
					await Email.ComposeAsync(new EmailMessage
					{
						Subject = $"{appName} - user feedback",
						Body = body,
						To = new List<string> {
					"support@studyplan.example" } });
				});
			}
			if (tab.Equals("darkmode"))
			{
				// Stored first: the theme change runs darkModeMenuToggleCheck, which reads it.
				Application.Current.Properties["theme"] = "dark";
				Application.Current.UserAppTheme = OSAppTheme.Dark;
			}
			// Uses the same order as the dark branch, storing "light" before the theme change.
			if (tab.Equals("lightmode"))
			{
				Application.Current.Properties["theme"] = "light";
				Application.Current.UserAppTheme = OSAppTheme.Light;
			}
		}

	}
}
