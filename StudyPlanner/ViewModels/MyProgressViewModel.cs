/*
 * Loads three per-subject progress lists from the data store, one at a time: the current
 * Monday-to-Sunday week, the current calendar month, and an unbounded total. Each list goes to its
 * own bindable property.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using StudyPlanner.Models.Queries;

namespace StudyPlanner.ViewModels
{
    /// <summary>
    /// Time studied and left per subject in this week's, this month's and all sessions.
    /// </summary>
    public class MyProgressViewModel : BaseViewModel
    {
        private List<MyProgressResult> weekly = new List<MyProgressResult>();
        private List<MyProgressResult> monthly = new List<MyProgressResult>();
        private List<MyProgressResult> total = new List<MyProgressResult>();

        public List<MyProgressResult> Weekly { get => weekly; set => SetProperty(ref weekly, value); }
        public List<MyProgressResult> Monthly { get => monthly; set => SetProperty(ref monthly, value); }
        public List<MyProgressResult> Total { get => total; set => SetProperty(ref total, value); }

        public MyProgressViewModel()
        {
            Title = "My Progress";
        }

        /// <summary>
        /// A week runs from Monday to Sunday.
        /// </summary>
        public async Task Refresh()
        {
            // DayOfWeek counts Sunday as 0, so (n + 6) % 7 gives the number of days since Monday.
            // Wednesday (3) gives 2, and Sunday (0) gives 6, going back to the Monday before.
            var weekStart = DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7));
            var monthStart = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            // The end passed is the next Monday, seven days after the start.
            Weekly = await DataStore.GetTotalProgress(weekStart, weekStart.AddDays(7));
            // AddMonths(1) from the first of the month gives the first of the next month, for
            // example 1 February gives 1 March.
            Monthly = await DataStore.GetTotalProgress(monthStart, monthStart.AddMonths(1));
            Total = await DataStore.GetTotalProgress();
        }
    }
}
