/*
 * Checks the first-start popups, the home page buttons, the side menu, the stored theme and the
 * composed support mail through HostRun command scripts. Each test reads the printed output of
 * chosen commands by index.
 */
using Xunit;

namespace StudyPlanner.Tests
{
    /// <summary>
    /// Start, home page, menu, theme and "Report An Issue".
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void FirstStartShowsPrivacyPolicyAndDetectionOnce()
        {
            var host = new HostRun();
            // Before Accept, the privacy policy sits on top of the first-run popup; after Accept,
            // the MyExams check shows its not-installed message.
            var first = host.Steps("show", "tap Accept", "show");
            Assert.Contains("popups: FirstInstanceModal > PPLaunchScreenPage", first[0]);
            Assert.Contains("webview \"Privacy Policy", first[0]);
            Assert.Contains("You do not have MyExams installed", first[2]);

            // A second run on the same host opens straight to the home page with no popups, so
            // both are shown only once.
            var second = host.Steps("show");
            Assert.Contains("== Homepage \"Home\"", second[0]);
            Assert.Contains("popups: -", second[0]);
        }

        [Fact]
        public void HomeStepButtonsOpenTheSteps()
        {
            var host = new HostRun();
            var steps = host.Steps("tap Accept", "tap Close", "show", "tap Subjects", "show");
            Assert.Contains("button \"Availability\"", steps[2]);
            Assert.Contains("stack: Homepage > Step1Subjects", steps[4]);
        }

        [Fact]
        public void MenuOpensOnlyWhatIsReady()
        {
            var host = new HostRun();
            // With no subjects yet, Priority and My Plan leave the menu open on the home page,
            // while Subjects opens its step.
            var steps = host.Steps("tap Accept", "tap Close", "menu Priority", "show", "menu My Plan", "show", "menu Subjects", "show");
            Assert.Contains("stack: Homepage (menu open)", steps[3]);
            Assert.Contains("stack: Homepage (menu open)", steps[5]);
            Assert.Contains("stack: Homepage > Step1Subjects |", steps[7]);
        }

        [Fact]
        public void DarkModeIsKeptAcrossRestarts()
        {
            var host = new HostRun();
            var steps = host.Steps("tap Accept", "tap Close", "menu Use Dark Mode", "menu", "show");
            Assert.Contains("Use Light Mode", steps[4]);

            // The menu still offers Use Light Mode in a later run, so the dark theme is stored.
            var restarted = host.Steps("menu", "show");
            Assert.Contains("Use Light Mode", restarted[1]);
            Assert.DoesNotContain("Use Dark Mode", restarted[1]);
        }

        [Fact]
        public void ReportAnIssueComposesTheSupportMail()
        {
            var host = new HostRun();
            host.Run("tap Accept", "tap Close", "menu Report An Issue");
            // Run keeps no outputs, so the mail is read back from the host's outbox and must name
            // the recipient, the app and the OS.
            var message = host.Outbox("message.txt");
            Assert.Contains("To: support@studyplan.example", message);
            Assert.Contains("App Name: MyStudyPlan", message);
            Assert.Contains("OS: Android", message);
        }
    }
}
