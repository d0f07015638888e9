using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Plugin.LocalNotification;
using StudyPlanner.Models.Entities;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace StudyPlanner.Services
{
    /// <summary>
    /// Builds the study plan from subjects, priorities, exams and study blocks.
    /// </summary>
    public class PlanGenerater
    {
        SQLiteDataStore DataStore => DependencyService.Get<SQLiteDataStore>();

        /// <summary>
        /// A hash of everything the plan is built from; the same in every run of the program.
        /// </summary>
        public async Task<int> GetCurrentPlanHash()
        {
            var text = new StringBuilder();
            foreach (var subject in await DataStore.GetSubjectsAsync())
            {
                text.Append($"S{subject.Id}|{subject.Name}|{subject.Priority}|{subject.PreferredSessionLength};");
                foreach (var exam in subject.Exams)
                {
                    text.Append($"E{exam.Id}|{exam.Name}|{exam.ExamDate};");
                }
            }
            foreach (var block in await DataStore.GetStudyBlocksAsync())
            {
                text.Append($"B{block.Id}|{block.IsDefault}|{block.StartDate}|{block.EndDate}|{block.MondayStudyLength}|{block.TuesdayStudyLength}|" +
                            $"{block.WednesdayStudyLength}|{block.ThursdayStudyLength}|{block.FridayStudyLength}|{block.SaturdayStudyLength}|{block.SundayStudyLength};");
            }
            using (var md5 = MD5.Create())
            {
                return BitConverter.ToInt32(md5.ComputeHash(Encoding.UTF8.GetBytes(text.ToString())), 0);
            }
        }

        /// <summary>
        /// Replaces the sessions from today on with a new plan and keeps the past ones.
        /// </summary>
        public async Task RegeneratePlan()
        {
            MessagingCenter.Send(this, Events.GENERATOR_STARTED);

            var replaced = await DataStore.GetExamSessions(true);
            foreach (var session in replaced)
            {
                NotificationCenter.Current.Cancel(session.Id.Value);
            }
            await DataStore.DeleteAll<ExamSession>(replaced.Select(session => (object)session.Id.Value).ToList());

            foreach (var session in CreatePlan(await DataStore.GetSubjectsAsync(), await DataStore.GetStudyBlocksAsync(), DateTime.Today))
            {
                await DataStore.InsertOrReplace(session);
                await NotificationCenter.Current.Show(new NotificationRequest
                {
                    NotificationId = session.Id.Value,
                    Title = "Study Reminder",
                    Description = $"{session.Subject.Name}, is due for revision today",
                    ReturningData = session.Id.Value.ToString(),
                    Schedule = new NotificationRequestSchedule { NotifyTime = DateTime.Parse(session.SessionDate).Date.AddHours(9) }
                });
            }

            Preferences.Set(Constants.PLAN_HASH, await GetCurrentPlanHash());
            MessagingCenter.Send(this, Events.GENERATOR_FINISHED);
        }

        /// <summary>
        /// For each day from the first day until the last exam, the day's minutes come from the
        /// block that covers it (a dated block holding the day, else the default block) and are
        /// shared, in proportion to priority, by the subjects with a priority above 0 and an exam
        /// on that day or later. A share is cut to whole steps (the subject's preferred length, else
        /// SessionLengthMins); a share under one step or under MinSelectableStudyMins gives nothing.
        /// </summary>
        public static List<ExamSession> CreatePlan(List<Subject> subjects, List<StudyBlock> blocks, DateTime firstDay)
        {
            var plan = new List<ExamSession>();
            var examDates = subjects.SelectMany(subject => subject.Exams).Select(exam => exam.ExamDateTime.Date).ToList();
            if (examDates.Count == 0)
            {
                return plan;
            }
            for (var day = firstDay.Date; day <= examDates.Max(); day = day.AddDays(1))
            {
                var block = blocks.FirstOrDefault(b => !b.IsDefault && b.StartDateTime.Date <= day && day <= b.EndDateTime.Date)
                            ?? blocks.FirstOrDefault(b => b.IsDefault);
                if (block == null)
                {
                    continue;
                }
                var minutes = MinutesOn(block, day.DayOfWeek);
                var studying = subjects.Where(subject => subject.Priority > 0 && subject.Exams.Any(exam => exam.ExamDateTime.Date >= day)).ToList();
                var totalPriority = studying.Sum(subject => subject.Priority);
                foreach (var subject in studying)
                {
                    var share = minutes * subject.Priority / totalPriority;
                    var step = subject.PreferredSessionLength > 0 ? subject.PreferredSessionLength : Constants.SessionLengthMins;
                    if (share < step || share < Constants.MinSelectableStudyMins)
                    {
                        continue;
                    }
                    plan.Add(new ExamSession
                    {
                        Subject = subject,
                        StudyBlock = block,
                        Exam = subject.Exams.Where(exam => exam.ExamDateTime.Date >= day).OrderBy(exam => exam.ExamDateTime).First(),
                        SessionDate = day.ToString("s"),
                        StudyLength = (int)(share / step) * step
                    });
                }
            }
            return plan;
        }

        static int MinutesOn(StudyBlock block, DayOfWeek day)
        {
            switch (day)
            {
                case DayOfWeek.Monday: return block.MondayStudyLength;
                case DayOfWeek.Tuesday: return block.TuesdayStudyLength;
                case DayOfWeek.Wednesday: return block.WednesdayStudyLength;
                case DayOfWeek.Thursday: return block.ThursdayStudyLength;
                case DayOfWeek.Friday: return block.FridayStudyLength;
                case DayOfWeek.Saturday: return block.SaturdayStudyLength;
                default: return block.SundayStudyLength;
            }
        }
    }
}
