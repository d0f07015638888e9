/*
 * Checks the information pages, the exam board's banner, My Plan's re-schedule warning, and a few
 * helpers, converters and a validator. Most tests feed HostRun a script of steps and search the
 * text each step printed, indexed in script order. HostRun.FirstStart takes the first two slots,
 * so the first step after it is steps[2]. The other tests build app classes directly after
 * touching InApp.Host, so they share the in-process app's theme, preferences and data store, and
 * each one puts back what it changes in a finally block. MetaServer stands in for the meta file,
 * whose version line decides whether the banner and the warning show.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using StudyPlanner.Models.Entities;
using StudyPlanner.Utils.Converters;
using StudyPlanner.Utils.Helpers;
using StudyPlanner.ViewModels.GlobalBanner;
using Xamarin.Forms;
using Xunit;

namespace StudyPlanner.Tests
{
    /// <summary>
    /// Guides, Privacy Policy and Accessibility, Help, the exam board's banner and My Plan's
    /// re-scheduled exams notice; the version match, the exam dates helper and the topic converters.
    /// </summary>
    public class GuidesTests
    {
        /// <summary>Serves the meta file on a free port of 127.0.0.1; the version can change between runs.</summary>
        sealed class MetaServer : IDisposable
        {
            /// <summary>
            /// One listener per server; Dispose closes it, which makes the pending GetContextAsync
            /// throw and so ends the serving loop.
            /// </summary>
            readonly HttpListener listener = new HttpListener();
            /// <summary>
            /// Read afresh for each request, so setting it in the middle of a test changes what the
            /// next fetch sees.
            /// </summary>
            public string Version { get; set; }
            public string Url { get; }

            public MetaServer(string version)
            {
                Version = version;
                // Binding port 0 lets the system pick a free port, and the probe is stopped so
                // that HttpListener can take that port.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                var port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                listener.Prefixes.Add($"http://127.0.0.1:{port}/");
                listener.Start();
                Url = $"http://127.0.0.1:{port}/meta.txt";
                // Answers every request, whatever its path, with the current Version and a
                // newline; the loop runs on the pool and returns once the listener is closed.
                Task.Run(async () =>
                {
                    while (true)
                    {
                        HttpListenerContext context;
                        try { context = await listener.GetContextAsync(); } catch { return; }
                        var body = Encoding.UTF8.GetBytes(Version + "\n");
                        context.Response.ContentLength64 = body.Length;
                        context.Response.OutputStream.Write(body);
                        context.Response.Close();
                    }
                });
            }

            public void Dispose() => listener.Close();
        }

        // The in-process app's main thread has its own queue; app awaits run on the pool instead.
        static T Run<T>(Func<Task<T>> work) => Task.Run(work).GetAwaiter().GetResult();
        static void Run(Func<Task> work) => Task.Run(work).GetAwaiter().GetResult();

        /// <summary>
        /// The banner's text when the version turns it on; the banner test both finds it as a label
        /// and taps it by this text.
        /// </summary>
        const string Banner = "All 2021 ELNORIO exams have been cancelled";

        [Fact]
        public void GuidesAndAppTilesOpenTheirAddresses()
        {
            var host = new HostRun();
            // FirstStart fills steps 0 and 1, so "menu Guides" is steps[2] and "show" is steps[3];
            // each tap after that is one index on, ending with MyELNORIO at steps[8].
            var steps = host.Steps(HostRun.FirstStart.Concat(new[] { "menu Guides", "show", "tap Preparing for exams",
                "tap Past papers and marking instructions", "tap Past papers and marking instructions", "tap MyExams App", "tap MyELNORIO" }).ToArray());
            Assert.Contains("stack: Homepage > Resources |", steps[3]);
            foreach (var guide in new[] { "Planning your revision", "Preparing for exams", "On the day of the exam", "Past papers and marking instructions" })
                Assert.Contains($"row \"{guide}\"", steps[3]);

            var url = "https://www.exam-board.example/guides/preparing-for-exams";
            Assert.Contains($"[event] url_clicked url={url}", steps[4]);
            Assert.Contains($"[browser] {url}", steps[4]);
            // The same guide again still opens (the selection is cleared).
            url = "https://www.exam-board.example/guides/past-papers";
            Assert.All(new[] { steps[5], steps[6] }, step => Assert.Contains($"[event] url_clicked url={url}\n[browser] {url}", step));
            Assert.Contains("[browser] https://store.example/android/myexams", steps[7]);
            Assert.Contains("[browser] https://www.exam-board.example/myelnorio", steps[8]);
        }

        [Fact]
        public void PolicyPagesSendWebLinksToTheBrowserAndClose()
        {
            var host = new HostRun();
            // The same five steps run for each policy page: show the page, follow a web link that
            // must go to the browser and be cancelled in the view, follow a packaged file link
            // that must stay in the view, tap the close button, and show again to see that no
            // modal is left.
            var page = new[] { "show", "navigate 3 https://www.exam-board.example/more", "navigate 3 file:///android_asset/more.html", @"tap \uF00D", "show" };
            var steps = host.Steps(HostRun.FirstStart.Concat(new[] { "menu Privacy Policy" }).Concat(page)
                .Concat(new[] { "menu Accessibility" }).Concat(page)
                .Concat(new[] { "menu Use Dark Mode", "menu Privacy Policy", "show" }).ToArray());
            // Privacy Policy's block starts at 3 (two first-start steps, then its menu step), and
            // Accessibility's at 9 (3 plus five page steps plus its menu step); at + 4 is each
            // block's closing show.
            for (var at = 3; at <= 9; at += 6)
            {
                Assert.Contains(at == 3 ? "webview \"Privacy Policy MyStudyPlan keeps" : "webview \"Accessibility MyStudyPlan aims", steps[at]);
                Assert.Contains("[browser] https://www.exam-board.example/more\n[webview] navigation to https://www.exam-board.example/more cancelled", steps[at + 1]);
                Assert.Contains("[webview] navigated to file:///android_asset/more.html", steps[at + 2]);
                Assert.DoesNotContain("[browser]", steps[at + 2]);
                Assert.Contains("modals: - |", steps[at + 4]);
            }
            // Steps 14 to 16 switch to dark mode, then open Privacy Policy again and show it.
            Assert.Contains("webview \"Privacy Policy MyStudyPlan keeps", steps[16]);
        }

        [Fact]
        public void DarkThemeGivesThePoliciesTheirDarkHtml()
        {
            _ = InApp.Host;
            var before = Application.Current.UserAppTheme;
            // Sets the theme first, then builds the page and reads its HTML; the casts expect the
            // content to be a StackLayout holding exactly one WebView with an HtmlWebViewSource,
            // and they throw otherwise.
            string Html(Func<Page> open, OSAppTheme theme)
            {
                Application.Current.UserAppTheme = theme;
                var web = ((StackLayout)((ContentPage)open()).Content).Children.OfType<WebView>().Single();
                return ((HtmlWebViewSource)web.Source).Html;
            }
            try
            {
                var privacy = Html(() => new Views.PrivacyPolicyPage(), OSAppTheme.Light);
                var privacyDark = Html(() => new Views.PrivacyPolicyPage(), OSAppTheme.Dark);
                var accessibility = Html(() => new Views.AccessibilityPage(), OSAppTheme.Light);
                var accessibilityDark = Html(() => new Views.AccessibilityPage(), OSAppTheme.Dark);
                Assert.Equal(new Views.Html.PrivacyPolicy().GenerateString(), privacy);
                Assert.Equal(new Views.Html.PrivacyPolicyDark().GenerateString(), privacyDark);
                Assert.Equal(new Views.Html.Accessibility().GenerateString(), accessibility);
                Assert.Equal(new Views.Html.AccessibilityDark().GenerateString(), accessibilityDark);
                Assert.NotEqual(privacy, privacyDark);
                Assert.NotEqual(accessibility, accessibilityDark);
            }
            finally
            {
                // Every test that uses the in-process app shares this theme, so it is put back
                // even when an assertion fails.
                Application.Current.UserAppTheme = before;
            }
        }

        [Fact]
        public void EachStepsHelpButtonOpensHelp()
        {
            var host = new HostRun();
            host.MyExams(("Maths", new[] { ("Paper 1", DateTime.Today.AddDays(20)) }));
            var help = new[] { @"tap \uF059", "show", "back" };
            var steps = host.Steps(HostRun.FirstStart.Concat(new[] { "menu Subjects" }).Concat(help)
                .Concat(new[] { "tap Add subject", "tap Import from MyExams", "answer Ok", "menu Priority" }).Concat(help)
                .Concat(new[] { "slide 12 80", "menu Availability" }).Concat(help).ToArray());
            // Each pair is the index of the show after a help tap and the stack under Help: 4 is
            // two first-start steps, then menu Subjects, the help tap and show; 11 comes after the
            // import and Priority steps; 16 comes after the slide and Availability steps.
            var pages = new[] { (4, "Step1Subjects"), (11, "Step1Subjects > Step2Priority"), (16, "Step1Subjects > Step2Priority > Step3Availability") };
            foreach (var (at, under) in pages)
            {
                Assert.Contains($"== Help \"Help\" | stack: Homepage > {under} > Help |", steps[at]);
                Assert.Contains("Step 1: Subjects", steps[at]);
                Assert.Contains("Step 2: Priority", steps[at]);
                Assert.Contains("Step 3: Availability", steps[at]);
                Assert.Contains("your time is shared between your subjects by priority", steps[at]);
            }
        }

        [Fact]
        public void BannerShowsForACancelledExamsVersionAndOpensItsPage()
        {
            using var server = new MetaServer("77.55.0");
            var host = new HostRun(server.Url);
            // The wait gives the banner time to fetch the meta file before the show at steps[3];
            // 77.55.0 is a version that turns it on.
            var steps = host.Steps(HostRun.FirstStart.Concat(new[] { "wait 1", "show", $"tap {Banner}" }).ToArray());
            Assert.Contains($"label \"{Banner}\"", steps[3]);
            Assert.Contains("[browser] https://www.exam-board.example/info/93778.html", steps[4]);

            // Same host with a new version: after another wait, 10.2.0 leaves the banner off.
            server.Version = "10.2.0";
            var other = host.Steps("wait 1", "show");
            Assert.Contains("== Homepage", other[1]);
            Assert.DoesNotContain(Banner, other[1]);

            // A host made without a meta URL never shows the banner.
            var offline = new HostRun().Steps(HostRun.FirstStart.Concat(new[] { "wait 1", "show" }).ToArray());
            Assert.Contains("== Homepage", offline[3]);
            Assert.DoesNotContain(Banner, offline[3]);
        }

        [Fact]
        public void MyPlanWarnsOnceWhenTheMetaVersionChanges()
        {
            using var server = new MetaServer("77.55.0");
            var host = new HostRun(server.Url);
            // The plan is made under 77.55.0, so My Plan opens with no popup.
            var first = host.Steps(host.WithPlan().Concat(new[] { "wait 1", "show" }).ToArray());
            Assert.Contains("== MyPlan | stack:", first.Last());
            Assert.Contains("popups: -", first.Last());

            server.Version = "78.0.1";
            // Indices of changed: 0 is menu My Plan, 1 wait, 2 show with the warning, 3 More info
            // opening the browser, 4 Close, 5 to 7 back to My Plan, and 8 the show with no popup.
            var changed = host.Steps("menu My Plan", "wait 1", "show", "tap More info", "tap Close", "menu Home", "menu My Plan", "wait 1", "show");
            Assert.Contains("popups: MyPlanELNORIOWarning", changed[2]);
            Assert.Contains("exams may have been re-scheduled", changed[2]);
            Assert.Matches(@"\[browser\] https://\S+/93778\.html", changed[3]);
            // Seen once, the new version warns no more.
            Assert.Contains("== MyPlan | stack: Homepage > MyPlan | modals: - | popups: -", changed[8]);
        }

        [Fact]
        public void BannerTurnsOnForListedFirstTwoVersionNumbersOnly()
        {
            _ = InApp.Host;
            // The URL preference is shared app state, so it is kept here and put back in finally.
            var before = Xamarin.Essentials.Preferences.Get(Constants.META_FILE_URL, null);
            using var server = new MetaServer("");
            Xamarin.Essentials.Preferences.Set(Constants.META_FILE_URL, server.Url);
            try
            {
                // Only the first two numbers count: 77.55 and 33.17 turn the banner on with any
                // third number, while 77.56, 33.55, 17.33 and text that is not a version leave it
                // off.
                foreach (var (version, on) in new[] { ("77.55.0", true), ("77.55.12", true), ("33.17.4", true),
                    ("77.56.0", false), ("33.55.0", false), ("17.33.0", false), ("not a version", false) })
                {
                    server.Version = version;
                    var banner = new CovidWarningViewModel();
                    // init is awaited on the pool through Run before IsEnabled is read; the
                    // version is passed as the assertion message so a failure names it.
                    Run(() => banner.init());
                    Assert.True(on == banner.IsEnabled, version);
                }
            }
            finally
            {
                Xamarin.Essentials.Preferences.Set(Constants.META_FILE_URL, before);
            }
        }

        [Fact]
        public void ExamsBetweenStartNoEarlierThanNowAndNextExamIsTheSoonest()
        {
            _ = InApp.Host;
            var now = DateTime.Now;
            // The names carry a prefix so that Mine can filter these exams out of whatever else
            // the shared store holds.
            Exam At(string name, DateTime date) => new Exam { Name = "GuidesTests " + name, ExamDateTime = date };
            var subject = new Subject
            {
                Name = "GuidesTests",
                Exams = new ObservableCollection<Exam> { At("yesterday", now.AddDays(-1)), At("soon", now.AddMinutes(10)),
                    At("in 4 days", now.AddDays(4)), At("in 30 days", now.AddDays(30)) }
            };
            Run(() => InApp.Store.InsertOrReplace(subject));
            try
            {
                var helper = new ExamDayHelper();
                string[] Mine(List<Exam> exams) => exams.Select(e => e.Name).Where(n => n.StartsWith("GuidesTests ")).ToArray();
                // A window from a week back to ten days ahead still drops yesterday's exam, since
                // results start no earlier than now; the exam in 30 days falls past the end.
                Assert.Equal(new[] { "GuidesTests soon", "GuidesTests in 4 days" },
                    Mine(Run(() => helper.GetExamsBetween(now.AddDays(-7), now.AddDays(10)))));
                // Starting a day ahead leaves only the exam in 4 days.
                Assert.Equal(new[] { "GuidesTests in 4 days" }, Mine(Run(() => helper.GetExamsBetween(now.AddDays(1), now.AddDays(10)))));
                // soon, ten minutes ahead, is the nearest of the four exams that has not yet
                // passed.
                Assert.Equal("GuidesTests soon", Run(() => helper.GetNextExam()).Name);
            }
            finally
            {
                // Deleting by the subject's Id leaves the shared store as it was found.
                Run(() => InApp.Store.DeleteAll<Subject>(new List<object> { subject.Id }));
            }
        }

        [Fact]
        public void ConvertersGiveOutlineFlagAndPresetTopics()
        {
            var outline = new OutlineConverter();
            // Any positive OutlineID gives "1"; zero and negative values give "0".
            Assert.Equal("1", outline.Convert(new Models.Topic { OutlineID = 3 }, typeof(string), null, null));
            Assert.Equal("0", outline.Convert(new Models.Topic { OutlineID = 0 }, typeof(string), null, null));
            Assert.Equal("0", outline.Convert(new Models.Topic { OutlineID = -1 }, typeof(string), null, null));

            Assert.Equal(MathsPresetHelper.HigherPresets, new AutoTopicConverter().Convert("Higher Maths", typeof(string[]), null, null));

            var maths = new Models.Subject { Name = "Maths", Level = "Higher", SelectedTopics = new[] { "Surds", "Circles" } };
            // For Maths the selected topics come first, followed by MathPresets.
            var preset = Assert.IsType<Models.PresetSubject>(new AutoTopicConverterClass().Convert(maths, typeof(object), null, null));
            Assert.Equal(("Maths", "Higher"), (preset.Name, preset.Level));
            Assert.Equal(new[] { "Surds", "Circles" }.Concat(MathsPresetHelper.MathPresets), preset.Presets);

            // A subject's own additional topics are its own: they are combined, not replaced.
            var physics = new Models.Subject { Name = "Physics", Level = "Higher", SelectedTopics = new[] { "Waves" }, AdditionalTopics = new[] { "Optics" } };
            preset = Assert.IsType<Models.PresetSubject>(new AutoTopicConverterClass().Convert(physics, typeof(object), null, null));
            Assert.Equal(new[] { "Waves", "Optics" }, preset.Presets);
            Assert.Equal(new[] { "Optics" }, physics.AdditionalTopics);
        }

        [Fact]
        public void TopicNeedsAName()
        {
            var validator = new Models.TopicValidator();
            // A null name and an empty name both fail.
            Assert.False(validator.Validate(new Models.Topic { Name = null }).IsValid);
            Assert.False(validator.Validate(new Models.Topic { Name = "" }).IsValid);
            Assert.True(validator.Validate(new Models.Topic { Name = "Surds" }).IsValid);
        }
    }
}
