/*
 * Turns the device's calendars into groups keyed by account name, for a grouped list with one
 * heading per account.
 */
using System.Collections.Generic;
using System.Linq;
using Plugin.Calendars.Abstractions;

namespace StudyPlanner.ViewModels
{
    /// <summary>
    /// The device's calendars grouped by account.
    /// </summary>
    public class SelectCalendarViewModel : BaseViewModel
    {
        public List<CalendarGrouping> Items { get; }

        public SelectCalendarViewModel(IList<Calendar> items)
        {
            // Groups come out in the order each account first appears, and calendars with the same
            // AccountName share a group, a null name included.
            Items = items.GroupBy(calendar => calendar.AccountName)
                .Select(account => new CalendarGrouping(account.Key, account))
                .ToList();
        }
    }

    /// <summary>
    /// A list of calendars plus a heading, so a grouped list can use each group directly as its
    /// rows.
    /// </summary>
    public class CalendarGrouping : List<Calendar>
    {
        public string Heading { get; }

        public CalendarGrouping(string heading, IEnumerable<Calendar> calendars) : base(calendars)
        {
            Heading = heading;
        }
    }
}
