using StudyPlanner.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace StudyPlanner.Utils.Helpers
{
    /// <summary>
    /// Helper class to get exams from a date
    /// </summary>
    public class ExamDayHelper : UsesExamRepository
    {
        /// <summary>
        /// Gets all exams between a start and end date
        /// </summary>
        /// <param name="start">Date to start check from</param>
        /// <param name="end">Date to end check at</param>
        /// <returns>List of exams between the two dates</returns>
        public async Task<List<Models.Entities.Exam>> GetExamsBetween(DateTime start, DateTime end)
        {
            // The start is clamped to now: a start in the past is replaced by the current UTC
            // time, so earlier exams are never returned. The end date is passed on unchanged.
            var start_dt = (DateTime.UtcNow - start).TotalDays < 0 ? start.ToUniversalTime() : DateTime.UtcNow.ToUniversalTime();
            
            // Logs the start with its ticks so the value sent to the query can be checked.
            Console.WriteLine($"Start date sent: {start_dt}, {start_dt.Ticks}");

            return await ExamRepository.GetExamsBetween(start_dt, end);
        }

        /// <summary>
        /// Gets the next exam in a students diary
        /// </summary>
        /// <returns>Next exam in diary</returns>
        public async Task<Models.Entities.Exam> GetNextExam()
        {
            // Uses UTC now, matching the UTC start used by GetExamsBetween.
            var start = DateTime.UtcNow;
            return await ExamRepository.GetNextExam(start);
        }
    }
}
