/*
 * Calls PlanGenerater.CreatePlan directly on hand-built subjects and study blocks from a fixed
 * start date, then checks the returned sessions in order. The checks cover which block sets each
 * day's minutes, how those minutes are split by priority and cut to whole steps, and which
 * subjects drop out. Each subject has a single exam, which is its last, and planning runs up to
 * and including that exam's day.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using StudyPlanner.Models.Entities;
using StudyPlanner.Services;
using Xunit;

namespace StudyPlanner.Tests
{
    /// <summary>
    /// The plan rule: block choice, the split by priority, whole steps, the minimum and the last exam.
    /// </summary>
    public class PlanRuleTests
    {
        /// <summary>
        /// A fixed start that falls on a Monday, so weekday minutes and session counts don't depend
        /// on when the tests run.
        /// </summary>
        static readonly DateTime Monday = new DateTime(2027, 1, 4);

        static Subject NewSubject(int id, double priority, DateTime lastExam, int preferred = 0)
        {
            // Starts the shared in-process app first, so its resources and data store are in place
            // before any subject is built or planned.
            _ = InApp.Host;
            return new Subject
            {
                Id = id,
                Name = "S" + id,
                Priority = priority,
                PreferredSessionLength = preferred,
                Exams = new ObservableCollection<Exam> { new Exam { Id = id, Name = "E" + id, ExamDateTime = lastExam } }
            };
        }

        static StudyBlock Week(int minutes) => new StudyBlock
        {
            IsDefault = true,
            MondayStudyLength = minutes, TuesdayStudyLength = minutes, WednesdayStudyLength = minutes, ThursdayStudyLength = minutes,
            FridayStudyLength = minutes, SaturdayStudyLength = minutes, SundayStudyLength = minutes
        };

        [Fact]
        public void DatedBlockOverridesDefaultOnItsDaysOnly()
        {
            // The holiday has 240 minutes on Monday and Tuesday but is dated Tuesday only, so
            // Monday and Wednesday keep the default 60. Wednesday is the exam day and is still
            // planned.
            var holiday = new StudyBlock { Id = 2, Tag = "Holiday", MondayStudyLength = 240, TuesdayStudyLength = 240 };
            holiday.StartDateTime = Monday.AddDays(1);
            holiday.EndDateTime = Monday.AddDays(1);
            var plan = PlanGenerater.CreatePlan(new List<Subject> { NewSubject(1, 50, Monday.AddDays(2)) },
                new List<StudyBlock> { Week(60), holiday }, Monday);

            Assert.Equal(new[] { 60, 240, 60 }, plan.Select(s => s.StudyLength));
            Assert.Same(holiday, plan[1].StudyBlock);
        }

        [Fact]
        public void MinutesAreSharedByPriorityAndCutToWholeSteps()
        {
            var high = NewSubject(1, 75, Monday);
            var low = NewSubject(2, 25, Monday);
            var preferHour = NewSubject(3, 100, Monday, preferred: 60);

            var split = PlanGenerater.CreatePlan(new List<Subject> { high, low }, new List<StudyBlock> { Week(160) }, Monday);
            // 120 of 160 minutes and 40 of 160, cut to 15-minute steps.
            Assert.Equal(new[] { 120, 30 }, split.Select(s => s.StudyLength));

            // A preferred length of 60 makes the step a whole hour: 150 minutes hold two hours, so
            // the session is 120.
            var hours = PlanGenerater.CreatePlan(new List<Subject> { preferHour }, new List<StudyBlock> { Week(150) }, Monday);
            Assert.Equal(120, Assert.Single(hours).StudyLength);
        }

        [Fact]
        public void ShareUnderAStepOrUnderTheMinimumGivesNoSession()
        {
            // Priorities 20 and 80 share 120 minutes as 24 and 96; subject 1's 24 minutes fall
            // under the minimum and give no session.
            var underMinimum = PlanGenerater.CreatePlan(new List<Subject> { NewSubject(1, 20, Monday), NewSubject(2, 80, Monday) },
                new List<StudyBlock> { Week(120) }, Monday);
            Assert.Equal(new[] { 2 }, underMinimum.Select(s => s.Subject.Id.Value));

            // 60 minutes hold no whole 90-minute preferred step, so nothing is planned.
            var underStep = PlanGenerater.CreatePlan(new List<Subject> { NewSubject(1, 50, Monday, preferred: 90) },
                new List<StudyBlock> { Week(60) }, Monday);
            Assert.Empty(underStep);
        }

        [Fact]
        public void NothingAfterASubjectsLastExamAndNothingAtPriorityZero()
        {
            var plan = PlanGenerater.CreatePlan(
                new List<Subject> { NewSubject(1, 50, Monday.AddDays(1)), NewSubject(2, 50, Monday.AddDays(3)), NewSubject(3, 0, Monday.AddDays(3)) },
                new List<StudyBlock> { Week(120) }, Monday);

            // Subject 3, at priority 0, never appears. Monday and Tuesday split 120 minutes 60/60
            // between subjects 1 and 2. After subject 1's exam on Tuesday, subject 2 takes all 120
            // on Wednesday and on Thursday, its exam day.
            Assert.Equal(new[] { 1, 2, 1, 2, 2, 2 }, plan.Select(s => s.Subject.Id.Value));
            Assert.Equal(new[] { 60, 60, 60, 60, 120, 120 }, plan.Select(s => s.StudyLength));
            Assert.All(plan, s => Assert.Equal(s.Subject.Exams[0], s.Exam));
        }
    }
}
