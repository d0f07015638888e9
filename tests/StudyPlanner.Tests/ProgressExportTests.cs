/*
 * Drives the host process through a plan, then My Progress, My Plan and the Export page. It reads
 * figures back from the printed screens, the mail log, the outbox and the calendar listing. The
 * progress sums are also checked directly on the in-process data store. Regex helpers turn printed
 * rows into minutes and calendar lines into event tuples, so the asserts compare numbers rather
 * than text. Host tests index their steps from the first command after HostRun.WithPlan.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using StudyPlanner.Models.Entities;
using Xunit;

namespace StudyPlanner.Tests
{
    /// <summary>
    /// My Progress, the Export page (plan and progress by e-mail, the device calendar) and the
    /// progress figures under them.
    /// </summary>
    public class ProgressExportTests
    {
        /// <summary>
        /// Read once, so all dates built within a test use the same day.
        /// </summary>
        static readonly DateTime Today = DateTime.Today;

        /// <summary>Today's English session edited to 30 minutes studied, from My Plan.</summary>
        static readonly string[] StudyEnglishHalfAnHour = { "menu My Plan", "tap English", "tap Edit session", "type min 30", "tap tick icon", "tap \\uF00D" };

        /// <summary>
        /// Runs the plan commands plus the given ones in one process and drops the plan's steps, so
        /// item k is what commands[k] printed.
        /// </summary>
        static string[] WithPlan(HostRun host, params string[] commands)
        {
            var plan = host.WithPlan();
            return host.Steps(plan.Concat(commands).ToArray()).Skip(plan.Length).ToArray();
        }

        /// <summary>A subject's studied and remaining minutes on the shown My Progress tab.</summary>
        static (int studied, int remaining) Figures(string show, string subject)
        {
            // Matches a My Progress row such as Maths | Time Studied | 1hr 15m | Time Remaining |
            // 30m and returns both times in minutes.
            var row = Regex.Match(show, $"row \"{subject} \\| Time Studied \\| (.+?) \\| Time Remaining \\| (.+?)\"");
            Assert.True(row.Success, show);
            static int Minutes(string text)
            {
                var parts = Regex.Match(text, "^(?:(\\d+)hr )?(\\d+)m$");
                Assert.True(parts.Success, text);
                // Hours, if present, times 60 plus the minutes: "1hr 15m" gives 75 and "30m" gives
                // 30.
                return (parts.Groups[1].Success ? int.Parse(parts.Groups[1].Value) * 60 : 0) + int.Parse(parts.Groups[2].Value);
            }
            return (Minutes(row.Groups[1].Value), Minutes(row.Groups[2].Value));
        }

        /// <summary>
        /// Each calendar line gives the name, start, end, reminder count and event id, with start
        /// and end read in the invariant yyyy-MM-dd HH:mm form.
        /// </summary>
        static (string name, DateTime start, DateTime end, int reminders, string id)[] Events(string calendar) =>
            Regex.Matches(calendar, "\\[\\d+\\] (.+?) \\| (.+?) \\| (.+?) \\| reminders: (\\d+) \\| id (\\S+)").Select(m => (m.Groups[1].Value,
                DateTime.ParseExact(m.Groups[2].Value, "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture),
                DateTime.ParseExact(m.Groups[3].Value, "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture), int.Parse(m.Groups[4].Value), m.Groups[5].Value)).ToArray();

        /// <summary>
        /// Six commands that add a 45-minute English session dated two days ago from My Plan; each
        /// pick and the date name the current value, then the new one.
        /// </summary>
        static string[] AddPastSession() => new[] { "menu My Plan", "tap Add", "pick Maths English",
            $"date {Today:yyyy-MM-dd} {Today.AddDays(-2):yyyy-MM-dd}", "pick None 00hr 45m", "tap tick icon" };

        [Fact]
        public void MyProgressTabsShowEachRangesStudiedAndRemainingTime()
        {
            var host = new HostRun();
            // Step 1 is the page as it first opens, on the weekly figures, and step 3 the Monthly
            // tab, both before studying. Step 11 is the page reopened after studying, still on
            // Monthly, and steps 13 and 15 are the Weekly and Total tabs.
            var steps = WithPlan(host, new[] { "menu My Progress", "show", "tap Monthly", "show" }.Concat(StudyEnglishHalfAnHour)
                .Concat(new[] { "menu My Progress", "show", "tap Weekly", "show", "tap Total", "show" }).ToArray());
            var (weekBefore, monthBefore, monthAfter, weekAfter, total) = (steps[1], steps[3], steps[11], steps[13], steps[15]);

            Assert.Contains("== MyProgress", weekBefore);
            foreach (var (before, after) in new[] { (weekBefore, weekAfter), (monthBefore, monthAfter) })
            {
                Assert.Equal(0, Figures(before, "English").studied);
                // Studying 30 minutes moves 30 from remaining to studied in both the week and the
                // month.
                Assert.Equal((30, Figures(before, "English").remaining - 30), Figures(after, "English"));
            }
            // English: eleven half-hour sessions up to its exam, one of them studied.
            Assert.Equal((30, 300), Figures(total, "English"));
            // The progress bar under the English row reflects 30 of 330 planned minutes, about
            // 0.09.
            Assert.Matches("row \"English [^\\n]*\\n\\s+\\[\\d+\\] progress 0.09", total);
            Assert.Equal(0, Figures(total, "Maths").studied);
            // Maths' total runs up to its exam 20 days away, which is more than one week holds.
            Assert.True(Figures(total, "Maths").remaining > Figures(weekAfter, "Maths").remaining, total);
        }

        [Fact]
        public void ProgressExportsMailTheProgressTable()
        {
            var host = new HostRun();
            var steps = WithPlan(host, StudyEnglishHalfAnHour.Concat(new[] { "menu My Progress", "tap Export study plan",
                "menu Export", "tap Export My Progress by Email", "mail" }).ToArray());

            // Step 7 is the export from My Progress and step 9 the export from the Export page;
            // the mail log at step 10 holds both, so each figure appears twice.
            Assert.Contains("[mail] Study Progress Export", steps[7]);
            Assert.Contains("[mail] Study Progress Export", steps[9]);
            var mail = steps[10];
            Assert.Equal(2, Regex.Matches(mail, "Subject: Study Progress Export").Count);
            Assert.Equal(2, Regex.Matches(mail, "\\[attachment\\] studyplanprogress.html").Count);
            // English: 30 of 330 planned minutes studied, with 300 minutes, shown as 5 hours,
            // remaining.
            Assert.Equal(2, Regex.Matches(mail, Regex.Escape("<tr><td>English</td><td>30 minutes</td><td>0 minutes </br> 5 hours</td><td>10%</td></tr>")).Count);
            Assert.Equal(2, Regex.Matches(mail, "<tr><td>Maths</td><td>00 minutes</td><td>.+?</td><td>0%</td></tr>").Count);
        }

        [Fact]
        public void ExportsWhoseFileCannotBeWrittenSayTheyFailed()
        {
            var host = new HostRun();
            // A folder where each export writes its file, so the write fails.
            foreach (var file in new[] { "studyplan.html", "studyplanprogress.html" })
                Directory.CreateDirectory(Path.Combine(host.Data, "cache", file));
            // Steps 1 and 4 are the Export study plan taps from My Progress and from My Plan. Each
            // shows a failure alert, answered OK, and no mail is sent.
            var steps = WithPlan(host, "menu My Progress", "tap Export study plan", "answer OK", "menu My Plan", "tap Export study plan", "answer OK");

            Assert.Contains("[alert] Export failed: ", steps[1]);
            Assert.Contains("[alert] Export failed: ", steps[4]);
            Assert.DoesNotContain("\n!", "\n" + string.Join("\n", steps));
            Assert.DoesNotContain("[mail]", string.Join("\n", steps));
        }

        [Fact]
        public void PlanExportMailsEachDateFromTodayWithItsSessions()
        {
            var host = new HostRun();
            // Step 7 is the export tap; the session added two days back lies before today.
            var steps = WithPlan(host, AddPastSession().Concat(new[] { "menu Export", "tap Export My Plan by Email" }).ToArray());

            Assert.Contains("[mail] Study Plan Export", steps[7]);
            Assert.Contains("Subject: Study Plan Export", host.Outbox("message.txt"));
            var html = host.Outbox("studyplan.html");
            Assert.Contains($"<h2>{Today:dd MMMM yyyy}</h2><table><tr><th>Subject</th><th>Length</th></tr>" +
                "<tr><td>Maths</td><td>1hr 15m</td></tr><tr><td>English</td><td>30m</td></tr></table>", html);
            // The headings are parsed back with the current culture, as Day formats them. They
            // must run from today one day at a time, so the past session's date is absent and no
            // day in between is skipped.
            var dates = Regex.Matches(html, "<h2>(.+?)</h2>").Select(m => DateTime.ParseExact(m.Groups[1].Value, "dd MMMM yyyy", CultureInfo.CurrentCulture)).ToList();
            Assert.Equal(Enumerable.Range(0, dates.Count).Select(day => Today.AddDays(day)), dates);
            // The last heading is Maths' exam day, 20 days out, with Maths alone at two hours.
            Assert.Contains($"<h2>{Today.AddDays(20):dd MMMM yyyy}</h2><table><tr><th>Subject</th><th>Length</th></tr><tr><td>Maths</td><td>2hr 00m</td></tr></table>", html);
        }

        [Fact]
        public void CalendarExportAsksPermissionThenAddsAndLaterUpdatesOneEventPerSession()
        {
            var host = new HostRun();
            // Step 0 lists My Plan before the past session exists. In steps 8 to 11, the first
            // export asks permission, Deny makes it fail and the calendar stays empty. In steps 12
            // to 18, the next export asks again, Allow opens the calendar picker and Personal
            // exports. Steps 19 to 24 change today's Maths session from 1hr 15m to 1hr 30m, and
            // steps 26 to 29 export again without asking.
            var steps = WithPlan(host, new[] { "show" }.Concat(AddPastSession()).Concat(new[] { "menu Export", "tap Export to Calendar", "answer Deny",
                "answer OK", "calendar", "tap Export to Calendar", "answer OK", "answer Allow", "show", "tap Personal", "answer OK", "calendar",
                "menu My Plan", "tap Maths", "tap Edit session", "pick \"01hr 15m\" 01hr 30m", "tap tick icon", "tap \\uF00D",
                "menu Export", "tap Export to Calendar", "tap Personal", "answer OK", "calendar" }).ToArray());

            Assert.Contains("[permission] Allow access to your calendar?", steps[8]);
            Assert.Contains("[alert] Export failed: Permission to access you calendar denied.", steps[9]);
            Assert.Contains("(no calendar events)", steps[11]);
            Assert.Contains("[permission] Allow access to your calendar?", steps[13]);
            Assert.Contains("popups: SelectCalendarPopupPage", steps[15]);
            Assert.Contains("row \"Personal", steps[15]);
            Assert.Contains("[alert] Export Success", steps[16]);

            // One event per session row shown on My Plan at step 0, so the past session added
            // afterwards gets no event.
            var sessions = Regex.Matches(steps[0], "\\[\\d+\\] row \"").Count;
            var first = Events(steps[18]);
            Assert.Equal(sessions, first.Length);
            Assert.All(first, e => Assert.StartsWith("StudyPlanner: ", e.name));
            // Every event starts at 17:00, lasts as long as its session and carries one reminder.
            // The earliest event is today, so none falls on the past session's day.
            Assert.All(first, e => Assert.Equal(17, e.start.Hour));
            Assert.All(first, e => Assert.Equal(1, e.reminders));
            Assert.Equal(Today.AddHours(17), first.Min(e => e.start));
            Assert.Contains(("StudyPlanner: Maths", Today.AddHours(17), Today.AddHours(17).AddMinutes(75)), first.Select(e => (e.name, e.start, e.end)));
            Assert.Contains(("StudyPlanner: English", Today.AddHours(17), Today.AddHours(17).AddMinutes(30)), first.Select(e => (e.name, e.start, e.end)));

            Assert.DoesNotContain("[permission]", steps[26]);
            Assert.Contains("[alert] Export Success", steps[27]);
            var again = Events(steps[29]);
            Assert.Equal(first.Length, again.Length);
            // The same ids come back in the same order, so the second export updates the existing
            // events instead of adding new ones. Today's Maths event now ends 90 minutes after
            // 17:00.
            Assert.Equal(first.Select(e => e.id), again.Select(e => e.id));
            Assert.Contains(("StudyPlanner: Maths", Today.AddHours(17), Today.AddHours(17).AddMinutes(90), 1), again.Select(e => (e.name, e.start, e.end, e.reminders)));
        }

        [Fact]
        public void TotalProgressCountsOnlySessionsInTheRangeAndNoNegativeRemainder()
        {
            // Works on the in-process store rather than the host, with a subject under a unique
            // name, so the single matching row is this test's own.
            var store = InApp.Store;
            // Off the app's main thread, which only the host pumps.
            static T Run<T>(Func<Task<T>> work) => Task.Run(work).GetAwaiter().GetResult();
            var subject = Run(() => store.InsertOrReplace(new Subject { Name = "Range " + Guid.NewGuid().ToString("N") }));
            try
            {
                // Each tuple is the March day, the planned length in minutes and the studied time
                // in seconds. Remaining is length × 60 minus studied, floored at 0: day 1 gives
                // 900 − 60 = 840, day 3 1800, day 5 0, day 8 800 and day 10 2700.
                foreach (var (day, length, studied) in new[] { (1, 15, 60), (3, 60, 1800), (5, 30, 2400), (8, 15, 100), (10, 45, 0) })
                    Run(() => store.InsertOrReplace(new ExamSession { Subject = subject, SessionDate = new DateTime(2031, 3, day).ToString("s"), StudyLength = length, StudiedTimeLength = studied }));

                // 1 to 8 March: the 1st is in, the 8th is out; the 5th's extra 600 seconds leave 0, not -600.
                var week = Assert.Single(Run(() => store.GetTotalProgress(new DateTime(2031, 3, 1), new DateTime(2031, 3, 8))), r => r.Subject == subject.Name);
                Assert.Equal((60 + 1800 + 2400, 840 + 1800 + 0), (week.TimeStudied, week.TimeRemaining));
                // 4260 seconds show as 1hr 11m and 2640 seconds as 44m. Progress is 4260 of 4260 +
                // 2640 = 6900, which is 61.7%, shown as 62.
                Assert.Equal("1hr 11m", week.TimeStudiedStr);
                Assert.Equal("44m", week.TimeRemainingStr);
                Assert.Equal(62, week.ProgressFull);

                var all = Assert.Single(Run(() => store.GetTotalProgress()), r => r.Subject == subject.Name);
                // With no range every session counts, so studied is 60 + 1800 + 2400 + 100 + 0 =
                // 4360.
                Assert.Equal((4360, 2640 + 800 + 2700), (all.TimeStudied, all.TimeRemaining));
                // No session falls in April, so the subject gets no row at all.
                Assert.DoesNotContain(Run(() => store.GetTotalProgress(new DateTime(2031, 4, 1), new DateTime(2031, 5, 1))), r => r.Subject == subject.Name);
            }
            finally
            {
                // Removes this test's subject from the shared store even when an assert fails.
                Task.Run(() => store.DeleteAll<Subject>(new List<object> { subject.Id })).GetAwaiter().GetResult();
            }
        }
    }
}
