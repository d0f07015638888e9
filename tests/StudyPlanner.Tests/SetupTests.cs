/*
 * Drives the priority and availability setup steps through HostRun command scripts. Each test
 * replays the opening commands of the scripted plan from WithPlan, then its own commands, and
 * reads what a chosen command printed by its index in the Steps result. Later Steps calls on the
 * same host check what outlived the earlier run. The last test reads the duration picker lists
 * from the view models directly.
 */
using System;
using System.Linq;
using StudyPlanner.ViewModels;
using Xunit;

namespace StudyPlanner.Tests
{
    /// <summary>
    /// Setup steps 2 and 3: priorities and availability.
    /// </summary>
    public class SetupTests
    {
        /// <summary>
        /// With planSteps 6, the first command in more comes back at index 6 of the result.
        /// </summary>
        static string[] Steps(HostRun host, int planSteps, params string[] more) =>
            host.Steps(host.WithPlan().Take(planSteps).Concat(more).ToArray());

        /// <summary>
        /// The block runs from a week ahead to 13 days ahead, so the listed end date is the start
        /// date plus six days.
        /// </summary>
        static readonly string HolidayStart = DateTime.Today.AddDays(7).ToString("yyyy-MM-dd");
        static readonly string HolidayEnd = DateTime.Today.AddDays(13).ToString("yyyy-MM-dd");

        [Fact]
        public void PriorityBadgeFollowsTheSliderAndIsStored()
        {
            var host = new HostRun();
            // Sliders 12 and 14 belong to Maths and English. English starts LOW, reads MEDIUM at
            // 50 and HIGH at 70, and Maths at 20 is LOW.
            var steps = Steps(host, 6, "menu Priority", "show", "slide 12 20", "slide 14 50", "show", "slide 14 70", "show", "tap Next Page", "show", "menu Priority", "tap Previous Page", "show");
            Assert.Contains("row \"English | LOW\"", steps[7]);
            Assert.Contains("[6] label \"\\uF068\"", steps[7]);
            Assert.Contains("row \"English | MEDIUM\"", steps[10]);
            Assert.Contains("[6] label \"\\uF00C\"", steps[10]);
            Assert.Contains("row \"English | HIGH\"", steps[12]);
            Assert.Contains("== Step3Availability", steps[14]);
            Assert.Contains("== Step1Subjects", steps[17]);

            // A new Steps run must reopen Priority with both slider values, so the values are
            // stored.
            var restarted = host.Steps("menu Priority", "show");
            Assert.Contains("row \"Maths | LOW\"\n  [12] slider 20", restarted[1]);
            Assert.Contains("row \"English | HIGH\"\n  [14] slider 70", restarted[1]);
        }

        [Fact]
        public void FirstBlockIsTheDefaultWeek()
        {
            var host = new HostRun();
            // Index 10 is the empty first form, which has no date fields. Its periods of 1hr 30m
            // and 1hr 00m are shown together as 2hr 30m per week.
            var steps = Steps(host, 8, "menu Availability", "tap add availability", "show", "pick 5 01hr 30m", "pick 15 01hr 00m", "tap tick icon", "show");
            Assert.DoesNotContain("Start date", steps[10]);
            Assert.Contains("row \"Default Week | Study per week: | 2hr 30m\"", steps.Last());
            Assert.Contains("button \"Begin Study Plan\"", steps.Last());
        }

        [Fact]
        public void InvalidBlocksAreNotStored()
        {
            var host = new HostRun();
            var overlapEnd = DateTime.Today.AddDays(16).ToString("yyyy-MM-dd");
            // Four saves are refused in turn: no study periods, a second block with no tag, a
            // start after the end, and a block starting on the holiday's last day, which already
            // counts as overlapping.
            var steps = Steps(host, 8, "menu Availability", "tap add availability", "tap tick icon", "answer Ok", "pick 5 01hr 00m", "tap tick icon",
                "tap add availability", "pick 11 01hr 00m", "tap tick icon", "answer Ok",
                "type 5 Holiday", $"date 7 {HolidayEnd}", $"date 9 {HolidayStart}", "tap tick icon", "answer Ok",
                $"date 7 {HolidayStart}", $"date 9 {HolidayEnd}", "tap tick icon",
                "tap add availability", "type 5 Overlap", $"date 7 {HolidayEnd}", $"date 9 {overlapEnd}", "tap tick icon", "answer Ok", "back", "show");
            Assert.Contains("[alert] Warning: Please enter some study periods [Ok]", steps[10]);
            Assert.Contains("[alert] Warning: Please give this Study Block a Tag. Example: Holiday Week [Ok]", steps[16]);
            Assert.Contains("[alert] Warning: Start time cannot be greater than End time. [Ok]", steps[21]);
            Assert.Contains("[alert] Warning: Already a block created within these dates. [Ok]", steps[30]);
            var list = steps.Last();
            Assert.Contains("row \"Holiday |", list);
            Assert.DoesNotContain("Overlap", list);
            // Splitting on the row marker yields one piece more than there are rows, so two rows
            // means only the default week and the holiday were kept.
            Assert.Equal(2, list.Split("] row ").Length - 1);
        }

        [Fact]
        public void DatedBlocksAreEditedAndDeleted()
        {
            var host = new HostRun();
            var start = DateTime.Today.AddDays(7);
            var steps = Steps(host, 8, "menu Availability", "tap add availability", "pick 5 01hr 00m", "tap tick icon",
                "tap add availability", "show", "type 5 Holiday", $"date 7 {HolidayStart}", $"date 9 {HolidayEnd}", "pick 11 02hr 00m", "tap tick icon", "show",
                "tap Holiday", "type 5 Half term", "tap tick icon", "tap Edit availability", "show", "tap 12", "show", "tap \\uF00D", "show",
                "tap Edit availability", "tap 12", "tap tick icon", "show");
            Assert.Contains("label \"Start date\"", steps[13]);
            Assert.Contains($"row \"Holiday | Date From: | {start:dd MMMM yyyy} | Date To: | {start.AddDays(6):dd MMMM yyyy} | Study per week: | 2hr 0m\"", steps[19]);
            Assert.Contains("row \"Half term", steps[24]);
            Assert.Equal(1, steps[24].Split("name=\"Delete\"").Length - 1);
            Assert.DoesNotContain("Half term", steps[26]);
            Assert.Contains("Half term", steps[28]);
            Assert.DoesNotContain("Half term", steps.Last());
            Assert.Contains("Default Week", steps.Last());
        }

        [Fact]
        public void DurationListsStepUpToTheMaximum()
        {
            _ = InApp.Host;
            var subject = new AddEditSubjectViewModel().StudyDuration;
            Assert.Equal("Automatic", subject[0].Label);
            // After Automatic at 0, the subject list goes on with 30 and 45 and ends at 240
            // minutes, shown as 04hr 00m.
            Assert.Equal(new[] { 0, 30, 45 }, subject.Take(3).Select(d => d.Minutes));
            Assert.Equal(("04hr 00m", 240), (subject.Last().Label, subject.Last().Minutes));

            var plan = new AddToPlanViewModel().StudyDuration;
            Assert.Equal(new[] { 0, 15, 30 }, plan.Take(3).Select(d => d.Minutes));
            // The plan list steps by 15 from 0; at that step, its 17 entries would reach 240.
            Assert.Equal(17, plan.Count);
        }
    }
}
