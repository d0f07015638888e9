using System;
using System.IO;
using StudyPlanner.Host;
using StudyPlanner.Services;
using Xamarin.Forms;

namespace StudyPlanner.Tests
{
    /// <summary>
    /// The app started once inside the test process, for tests of the rules under the screens:
    /// the app's resources and its data store are there as on the phone.
    /// </summary>
    public static class InApp
    {
        static readonly Lazy<HostApp> host = new Lazy<HostApp>(() =>
        {
            var data = new HostRun().Data;
            return HostApp.Start(data, TextWriter.Null);
        });

        public static HostApp Host => host.Value;

        public static SQLiteDataStore Store
        {
            get
            {
                _ = Host;
                return DependencyService.Get<SQLiteDataStore>();
            }
        }
    }
}
