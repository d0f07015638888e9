/*
 * Sets up the Xamarin.Forms app: registers the SQLite data store, rebroadcasts tapped local
 * notifications through MessagingCenter, and on start launches App Center analytics and crash
 * reporting and applies a saved theme.
 */
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Plugin.LocalNotification;
using StudyPlanner.Services;
using StudyPlanner.Views;
using Xamarin.Forms;

namespace StudyPlanner
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            DependencyService.Register<SQLiteDataStore>();
            NotificationCenter.Current.NotificationTapped += OnLocalNotificationTapped;
            MainPage = new MainPage();
        }
        private void OnLocalNotificationTapped(NotificationEventArgs e)
        {
            // Subscribers to Events.NOTIFICATION_TAP receive the tapped request's returning data,
            // with this App as sender.
            MessagingCenter.Send(this, Events.NOTIFICATION_TAP, e.Request.ReturningData);
        }
        protected override void OnStart()
        {
            AppCenter.Start("android={android-app-secret};ios={ios-app-secret};",
                  typeof(Analytics), typeof(Crashes));
            // Only the stored values "dark" and "light" change UserAppTheme; a missing key or any
            // other value leaves the theme as it is.
            if (Current.Properties.ContainsKey("theme"))
            {
                if (Current.Properties["theme"].ToString() == "dark")
                    Current.UserAppTheme = OSAppTheme.Dark;
                else if (Current.Properties["theme"].ToString() == "light")
                    Current.UserAppTheme = OSAppTheme.Light;
            }
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
