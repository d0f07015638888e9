/*
 * Covers the study timer and its notifications, the history page and the missed-sessions popup
 * through HostRun scripts run after the scripted plan. It then checks ExamSession's progress
 * figures and the edit view model directly. Clock pulls hh:mm:ss labels from a printed page,
 * WithPlan drops the plan's outputs, and AddPastSession adds a dated session through My Plan.
 * Where a clock is running, tests compare clocks with each other or with bounds rather than with
 * exact values.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using StudyPlanner.Models.Entities;
using StudyPlanner.ViewModels;
using Xunit;

namespace StudyPlanner.Tests
{
    /// <summary>
    /// The study timer, its notifications, history and missed sessions; then the rules under them.
    /// </summary>
    public class TimerTests
    {
        static readonly string Today = DateTime.Today.ToString("dd MMMM yyyy");

        /// <summary>The timer page's study clock (0) or pause clock (1), as shown.</summary>
        static TimeSpan Clock(string show, int which) =>
            TimeSpan.Parse(Regex.Matches(show, "label \"(\\d\\d:\\d\\d:\\d\\d)\"")[which].Groups[1].Value);

        /// <summary>Builds the plan as a person would, then runs the commands; item i is what command i printed.</summary>
        static string[] WithPlan(HostRun host, params string[] commands)
        {
            var plan = host.WithPlan();
            return host.Steps(plan.Concat(commands).ToArray()).Skip(plan.Length).ToArray();
        }

        /// <summary>Adds a 45-minute session some days ago with My Plan's add button.</summary>
        static string[] AddPastSession(int daysAgo, string subject = "English") => new[]
        {
            "menu My Plan", "tap Add", $"pick Maths {subject}",
            $"date {DateTime.Today:yyyy-MM-dd} {DateTime.Today.AddDays(-daysAgo):yyyy-MM-dd}", "pick None 00hr 45m", "tap tick icon"
        };

        [Fact]
        public void TimerRunsPausesResumesAndSavesTheStudiedTime()
        {
            var host = new HostRun();
            // Index 4 is two seconds into the run, and indices 8 and 10 are one and two and a half
            // seconds into the pause. Index 14 comes after resuming, index 16 after stopping, and
            // index 20 after reopening the session.
            var steps = WithPlan(host, "tap Maths", "show", "tap start timer", "wait 2", "show", "notifications",
                "tap pause timer", "wait 1", "show", "wait 1.5", "show", "notifications", "tap start timer", "wait 1.5", "show",
                "tap stop timer", "show", "notifications", "tap \\uF00D", "tap Maths", "show");

            Assert.Contains("modals: NavigationPage[BeginStudyPeriod]", steps[1]);
            Assert.Contains("label \"Maths\"", steps[1]);
            Assert.Contains($"label \"{Today}\"", steps[1]);
            Assert.Equal(TimeSpan.Zero, Clock(steps[1], 0));

            var running = Clock(steps[4], 0);
            Assert.True(running >= TimeSpan.FromSeconds(1), steps[4]);
            Assert.Contains("name=\"pause timer\"", steps[4]);
            var completed = Regex.Match(steps[5], "Completed! \\| Maths Session Completed! \\| (.+)");
            Assert.True(completed.Success, steps[5]);
            // Maths is a 75-minute session, so the alert is due 75 minutes after the start.
            // Checked about two seconds later, Now plus 73 to 75 minutes brackets that time.
            var due = DateTime.ParseExact(completed.Groups[1].Value.Trim(), "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
            Assert.InRange(due, DateTime.Now.AddMinutes(73), DateTime.Now.AddMinutes(75));

            // Paused: the study clock stands still, the pause clock runs, the alert is cancelled.
            var paused = Clock(steps[8], 0);
            Assert.Equal(paused, Clock(steps[10], 0));
            Assert.True(Clock(steps[10], 1) > Clock(steps[8], 1), steps[10]);
            Assert.Contains("name=\"start timer\"", steps[8]);
            Assert.DoesNotContain("Completed!", steps[11]);

            // Resumed from the saved total, then stopped and saved.
            Assert.True(Clock(steps[14], 0) > paused, steps[14]);
            Assert.Equal(TimeSpan.Zero, Clock(steps[14], 1));
            var saved = Clock(steps[16], 0);
            Assert.DoesNotContain("Completed!", steps[17]);
            // Stopping leaves no completion alert, and reopening the session, in this run or a
            // later one, shows the saved total.
            Assert.Equal(saved, Clock(steps[20], 0));

            var restarted = host.Steps("tap Maths", "show");
            Assert.Equal(saved, Clock(restarted[1], 0));
        }

        [Fact]
        public void SessionRunToItsEndIsCappedCompletedAndCannotBeRestarted()
        {
            var host = new HostRun();
            // Sets English to 29 minutes 58 seconds studied; after Skip(5), index 2 is the page
            // 3.5 seconds into the run.
            var steps = WithPlan(host, "tap English", "tap Edit session", "type min 29", "type sec 58",
                "tap tick icon", "tap start timer", "wait 3.5", "show").Skip(5).ToArray();

            Assert.Contains("[sound] system sound played", string.Concat(steps));
            // 29:58 plus 3.5 seconds would be 30:01.5, but the clock stops at the 30-minute
            // length.
            Assert.Equal(TimeSpan.FromMinutes(30), Clock(steps[2], 0));
            Assert.Contains("label \"Completed\"", steps[2]);
            Assert.Contains("progress 1", steps[2]);
            Assert.Matches("name=\"start timer[^\"]*\" \\(disabled\\)", steps[2]);
            Assert.Contains("name=\"stop timer\" (disabled)", steps[2]);
        }

        [Fact]
        public void EditButtonStopsTheClockAndTheTimerShowsTheSavedValues()
        {
            var host = new HostRun();
            // Edit is opened one second into the run. Index 4 shows a nonzero seconds entry, the
            // value the clock stopped at, and index 5 shows that the completion alert was
            // withdrawn.
            var steps = WithPlan(host, "tap Maths", "tap start timer", "wait 1", "tap Edit session", "show",
                "notifications", "pick \"01hr 15m\" 01hr 30m", "type hr 1", "type min 2", "type sec 5", "tap tick icon", "wait 1", "show");

            Assert.Contains("modals: NavigationPage[BeginStudyPeriod] > NavigationPage[EditBeginStudyPeriod]", steps[4]);
            Assert.Matches("entry \"[1-9]\\d*\" placeholder=\"sec\"", steps[4]);
            Assert.DoesNotContain("Completed!", steps[5]);

            Assert.Contains("modals: NavigationPage[BeginStudyPeriod] |", steps[12]);
            // A second later, the clock still reads the typed 1:02:05, so it stays stopped after
            // editing; against the new 1hr 30m length, 27:55 remains.
            Assert.Equal(new TimeSpan(1, 2, 5), Clock(steps[12], 0));
            Assert.Contains("Time Remaining: 00:27:55", steps[12]);
            Assert.Contains("name=\"start timer\"", steps[12]);
        }

        [Fact]
        public void TappingATodaysReminderOpensItsTimerOnlyOnce()
        {
            var host = new HostRun();
            // Only the first output is needed: the pending list, with one numbered line per
            // notification.
            var pending = WithPlan(host, "notifications")[0].Split('\n');
            var reminder = pending.First(line => line.Contains("Study Reminder | Maths") && line.Contains($"{DateTime.Today:yyyy-MM-dd}"));
            var number = Regex.Match(reminder, "^\\[(\\d+)\\]").Groups[1].Value;
            var count = pending.Count(line => line.StartsWith("["));

            // Tapping the reminder opens today's Maths timer. Starting the timer adds a completion
            // alert numbered count, and tapping that alert with the timer open must leave a single
            // timer modal.
            var steps = host.Steps($"notification tap {number}", "show", "tap start timer", "notifications", $"notification tap {count}", "show", "tap stop timer");
            Assert.Contains("modals: NavigationPage[BeginStudyPeriod] |", steps[1]);
            Assert.Contains("label \"Maths\"", steps[1]);
            Assert.Contains($"label \"{Today}\"", steps[1]);
            Assert.Contains($"[{count}] Completed! | Maths Session Completed!", steps[3]);
            Assert.Contains("modals: NavigationPage[BeginStudyPeriod] |", steps[5]);
        }

        [Fact]
        public void HistoryGroupsPastSessionsByDateAndCompletesOne()
        {
            var host = new HostRun();
            var steps = WithPlan(host, new[] { "menu History", "show" }.Concat(AddPastSession(3)).Concat(AddPastSession(5, "Maths"))
                .Concat(new[] { "menu History", "show", "tap English", "show", "tap Add / Edit time", "show", "type min 15", "tap tick icon", "show",
                    "tap Mark as Complete", "show", "tap \\uF00D", "show" }).ToArray());

            Assert.Contains("No History...", steps[1]);
            var history = steps[15];
            // History headings are the session dates, newest first, and today's plan sessions are
            // not listed.
            var (recent, older) = ($"--- {DateTime.Today.AddDays(-3):dd MMMM yyyy}", $"--- {DateTime.Today.AddDays(-5):dd MMMM yyyy}");
            Assert.DoesNotContain("No History...", history);
            Assert.DoesNotContain(Today, history);
            Assert.Matches($"{recent}\n\\[\\d+\\] row \"English .*Time Remaining: 00:45:00\"", history);
            Assert.Matches($"{older}\n\\[\\d+\\] row \"Maths .*Time Remaining: 00:45:00\"", history);
            Assert.True(history.IndexOf(recent) < history.IndexOf(older), history);

            Assert.Contains("modals: NavigationPage[HistoryItem]", steps[17]);
            Assert.Contains($"label \"{DateTime.Today.AddDays(-3):dd MMMM yyyy}\"", steps[17]);
            Assert.Contains("modals: NavigationPage[HistoryItem] > NavigationPage[EditBeginStudyPeriod]", steps[19]);
            // Adding 15 minutes to a 45-minute session leaves 30 minutes, and Mark as Complete
            // turns the label to Completed.
            Assert.Contains("Time Remaining: 00:30:00", steps[22]);
            Assert.Contains("label \"Completed\"", steps[24]);
            Assert.Contains("== History", steps[26]);
            Assert.Contains("modals: - ", steps[26]);
            Assert.Matches("row \"English .*Completed\"", steps[26]);
        }

        [Fact]
        public void MissedSessionsPopupAtStartLeadsToHistoryOrCloses()
        {
            var host = new HostRun();
            // A 45-minute session two days back, never started, makes the next run open the
            // missed-sessions popup.
            host.Run(host.WithPlan().Concat(AddPastSession(2)).ToArray());

            var closed = host.Steps("show", "tap Close", "show");
            Assert.Contains("popups: StudyReminderModal", closed[0]);
            Assert.Contains("You appear to have missed some study sessions", closed[0]);
            Assert.Contains("== Homepage \"Home\"", closed[2]);
            Assert.Contains("popups: -", closed[2]);

            // Closing the popup does not clear it, so it returns on the next run; once the past
            // session is completed through History, it no longer appears.
            var toHistory = host.Steps("show", "tap Go to history", "show", "tap English", "tap Mark as Complete");
            Assert.Contains("popups: StudyReminderModal", toHistory[0]);
            Assert.Contains("stack: Homepage > History | modals: - | popups: -", toHistory[2]);

            var complete = host.Steps("show");
            Assert.Contains("== Homepage \"Home\"", complete[0]);
            Assert.Contains("popups: -", complete[0]);
        }

        [Fact]
        public void SessionProgressAndRemainingTime()
        {
            _ = InApp.Host;
            var session = new ExamSession { StudyLength = 75, StudiedTimeLength = 3725 };
            // 75 minutes is 4500 seconds, so 3725 seconds studied gives about 0.828 progress and
            // 775 seconds, 00:12:55, remaining.
            Assert.Equal(3725 / 4500.0, session.Progress, 5);
            Assert.Equal("Time Remaining: 00:12:55", session.TimeRemaining);

            // Studied time set before the length still gives the right figures.
            var reversed = new ExamSession { StudiedTimeLength = 600, StudyLength = 30 };
            // 600 of 1800 seconds is one third with 1200 seconds, 00:20:00, left, even though the
            // studied time was set before the length.
            Assert.Equal(1 / 3.0, reversed.Progress, 5);
            Assert.Equal("Time Remaining: 00:20:00", reversed.TimeRemaining);

            reversed.StudiedTimeLength = 1800;
            Assert.Equal(1, reversed.Progress);
            Assert.Equal("Completed", reversed.TimeRemaining);
            // Studied time at or past the length reads Completed. Raising the length to 60 minutes
            // gives 3600 minus 2400, again 00:20:00.
            reversed.StudiedTimeLength = 2400;
            Assert.Equal("Completed", reversed.TimeRemaining);
            reversed.StudyLength = 60;
            Assert.Equal("Time Remaining: 00:20:00", reversed.TimeRemaining);
        }

        [Fact]
        public void EditedStudiedTimeIsMadeOfHoursMinutesAndSeconds()
        {
            _ = InApp.Host;
            var original = new ExamSession { StudyLength = 90, StudiedTimeLength = 3725 };
            var read = new EditBeginStudyPeriodViewModel(original, true);
            // 3725 seconds splits into 1 hour, 2 minutes and 5 seconds, and the 90-minute length
            // selects the matching picker entry.
            Assert.Equal((1, 2, 5), (read.SessionHours, read.SessionMins, read.SessionSecs));
            Assert.Equal(90, read.SelectedStudyDuration.Minutes);

            var edit = new EditBeginStudyPeriodViewModel(new ExamSession { StudyLength = 30 }, true);
            edit.SessionHours = 1;
            edit.SessionMins = 2;
            edit.SessionSecs = 5;
            Assert.Equal(3725, edit.Session.StudiedTimeLength);
            // Minutes are not folded into hours: 90 minutes adds 5400 seconds, for 9005 in all.
            edit.SessionMins = 90;
            Assert.Equal(3600 + 90 * 60 + 5, edit.Session.StudiedTimeLength);
            edit.SelectedStudyDuration = edit.StudyDuration.Single(d => d.Minutes == 45);
            Assert.Equal(45, edit.Session.StudyLength);

            // 90000 seconds reads as 25 hours, with no wrap at a day.
            Assert.Equal(25, new EditBeginStudyPeriodViewModel(new ExamSession { StudyLength = 30, StudiedTimeLength = 90000 }, true).SessionHours);
            // Building read left original's 3725 seconds unchanged.
            Assert.Equal(3725, original.StudiedTimeLength);
        }
    }
}
