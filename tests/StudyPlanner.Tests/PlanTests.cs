/*
 * Drives the app as a separate host process. Each test builds the HostRun.WithPlan plan, types
 * more commands, and checks the printed screens, alerts, scheduled notifications and outbox files.
 * A later host.Run or host.Steps starts a new process on the same data folder, so the plan and any
 * edits carry over between runs.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace StudyPlanner.Tests
{
    /// <summary>
    /// The study plan: generating it, the re-plan prompt, My Plan, adding, editing, deleting and
    /// exporting sessions. The plan of HostRun.WithPlan shares two hours a day: Maths (priority 80)
    /// gets 80 minutes cut to 1hr 15m, English (priority 40) 40 minutes cut to 30m until its exam
    /// in 10 days; then Maths has the two hours alone until its exam in 20 days.
    /// </summary>
    public class PlanTests
    {
        /// <summary>
        /// Day headings as My Plan and the plan export print them, counted from today and formatted
        /// in the current culture.
        /// </summary>
        static string Day(int fromToday) => DateTime.Today.AddDays(fromToday).ToString("dd MMMM yyyy");

        /// <summary>
        /// WithPlan types 20 commands, so the first extra command's output is steps[20], and the
        /// indexes in the tests below count from there.
        /// </summary>
        static string[] Steps(HostRun host, params string[] more) => host.Steps(host.WithPlan().Concat(more).ToArray());

        [Fact]
        public void BeginStudyPlanBuildsThePlanAndShowsIt()
        {
            var host = new HostRun();
            // Maths' exam is 20 days away, so Day(21) must have no heading, while Day(10),
            // English's exam day, carries the exam note.
            var plan = Steps(host, "show").Last();
            Assert.Contains($"--- {Day(0)}\n[4] row \"Maths | HIGH | Next Exam:  | Paper 1 | 1hr 15m | Start Timer | \\uF2F2\"", plan);
            Assert.Contains("[6] row \"English | MEDIUM | Next Exam:  | Reading | 30m | Start Timer | \\uF2F2\"", plan);
            Assert.Contains($"--- {Day(10)}\n[", plan);
            Assert.Contains("row \"English | 30m | Note: You have exams scheduled on this day. | Exam | Subject | Reading | English |", plan);
            Assert.Contains($"--- {Day(11)}\n[", plan);
            Assert.DoesNotContain($"--- {Day(21)}", plan);
            // Everything from Day(11) on, after English's exam; the exam listing text is removed
            // so that only a session row could still name English.
            var afterEnglish = plan.Substring(plan.IndexOf($"--- {Day(11)}", StringComparison.Ordinal));
            Assert.DoesNotContain("English", afterEnglish.Replace("| Reading | English", ""));
            Assert.Contains("row \"Maths | 2hr 00m\"", afterEnglish);
            // A second run that lists notifications: the Maths session on its exam day, the last
            // day planned, has a reminder at 09:00.
            Assert.Contains("Study Reminder | Maths, is due for revision today | " + DateTime.Today.AddDays(20).ToString("yyyy-MM-dd") + " 09:00",
                host.Steps("notifications")[0]);
        }

        [Fact]
        public void ChangesAskToRebuildThePlan()
        {
            var host = new HostRun();
            // A session added two days back does not count as a change, so going Home raises no
            // re-plan alert.
            Steps(host, "tap Add", "date 7 " + DateTime.Today.AddDays(-2).ToString("yyyy-MM-dd"), "pick 9 00hr 30m", "tap tick icon");
            Assert.DoesNotContain("[alert]", host.Run("menu Home", "show"));

            // Setting English's priority to 0 raises the re-plan prompt on Home at steps[3]. After
            // Cancel, leaving Home and returning does not ask again at steps[6].
            var steps = host.Steps("tap Close", "menu Priority", "slide 14 0", "menu Home", "answer Cancel", "menu Subjects", "menu Home");
            Assert.Contains("[alert] Warning: Your Subjects, Priorities or Availiablity have changed!", steps[3]);
            Assert.DoesNotContain("[alert]", steps[6]);

            // Answering Yes rebuilds the plan: with English at 0, Maths takes the full 2hr 00m and
            // shows MEDIUM at priority 60. History still holds the session from two days back.
            steps = host.Steps("tap Close", "menu Priority", "slide 12 60", "menu Home", "answer Yes", "show", "menu History", "show");
            Assert.Contains("[alert] Warning:", steps[3]);
            Assert.Contains("row \"Maths | MEDIUM | Next Exam:  | Paper 1 | 2hr 00m", steps[5]);
            Assert.DoesNotContain("English", steps[5]);
            Assert.Contains($"--- {Day(-2)}\n[2] row \"Maths", steps[7]);
        }

        [Fact]
        public void AddSessionWithAReminder()
        {
            var host = new HostRun();
            var date = DateTime.Today.AddDays(30);
            // steps[21] is the new form's show, with Maths as the default subject; saving with no
            // duration gives the invalid alert at steps[25].
            var steps = Steps(host, "tap Add", "show", "pick 5 English", "date 7 " + date.ToString("yyyy-MM-dd"), "pick 9 None", "tap tick icon", "answer Ok",
                "pick 9 00hr 45m", "tap tick icon", "show", "notifications");
            Assert.Contains("picker \"Maths\"", steps[21]);
            Assert.Contains("[alert] Invalid: Please select a study Duration [Ok]", steps[25]);
            // The added session lies 30 days out, past English's exam, and still gets its own
            // 09:00 reminder on that date.
            Assert.Contains($"--- {Day(30)}\n[", steps[29]);
            Assert.Contains("row \"English | 45m\"", steps[29]);
            Assert.Contains($"Study Reminder | English, is due for revision today | {date:yyyy-MM-dd} 09:00", steps.Last());
        }

        [Fact]
        public void TapOpensTheEditFormOrTodaysTimer()
        {
            var host = new HostRun();
            // Row 8 opens the edit form, where 2hr 30m is saved with the tick; today's Maths row 4
            // opens the timer page instead.
            var steps = Steps(host, "tap 8", "show", "pick 9 02hr 30m", "tap \\uF00C", "show", "tap 4", "show");
            Assert.Contains("== EditBeginStudyPeriod", steps[21]);
            Assert.Contains("[8] row \"Maths | 2hr 30m\"", steps[24]);
            Assert.Contains("== BeginStudyPeriod", steps[26]);
        }

        [Fact]
        public void EditModeDeletesSessionsAndTheirReminders()
        {
            var host = new HostRun();
            var steps = Steps(host, "tap Edit study plan", "tap 7", "tap 7", "show", "tap \\uF00D", "show",
                "tap Edit study plan", "tap 7", "tap 7", "tap tick icon", "show", "notifications");
            Assert.DoesNotContain($"--- {Day(0)}", steps[23]);
            Assert.Contains($"--- {Day(0)}", steps[25]);
            var saved = steps[30];
            Assert.DoesNotContain($"--- {Day(0)}", saved);
            Assert.Contains("You have no plans to study today.", saved);
            Assert.DoesNotContain(DateTime.Today.ToString("yyyy-MM-dd") + " 09:00", steps.Last());
            Assert.Contains(DateTime.Today.AddDays(1).ToString("yyyy-MM-dd") + " 09:00", steps.Last());
        }

        [Fact]
        public void ExportThePlanByEmail()
        {
            var host = new HostRun();
            // The export writes its HTML and message into the outbox, and Outbox reads the last
            // matching file by path.
            var steps = Steps(host, "tap Export study plan");
            Assert.Contains("[mail] Study Plan Export", steps.Last());
            var html = host.Outbox("studyplan.html");
            Assert.Contains($"<h2>{Day(0)}</h2><table><tr><th>Subject</th><th>Length</th></tr><tr><td>Maths</td><td>1hr 15m</td></tr><tr><td>English</td><td>30m</td></tr></table>", html);
            // Day(20), Maths' exam day, is the last day the plan covers and still appears.
            Assert.Contains($"<h2>{Day(20)}</h2>", html);
            Assert.Contains("Subject: Study Plan Export", host.Outbox("message.txt"));
        }
    }
}
