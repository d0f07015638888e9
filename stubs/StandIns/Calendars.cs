// Stand-in for Plugin.Calendars (the device calendar); no registry here serves it.
// One calendar on the device; its events are kept in the data folder so they outlive a restart.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Plugin.Calendars.Abstractions;
using StandIns;

namespace Plugin.Calendars.Abstractions
{
    public class Calendar
    {
        public string Name { get; set; }
        public string ExternalID { get; set; }
        public string AccountName { get; set; }
    }

    public class CalendarEventReminder
    {
        public TimeSpan TimeBefore { get; set; } = TimeSpan.FromMinutes(15);
    }

    public class CalendarEvent
    {
        public string Name { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public IList<CalendarEventReminder> Reminders { get; set; }
        public string ExternalID { get; set; }
        public string CalendarID { get; set; }
    }
}

namespace Plugin.Calendars
{
    public class CrossCalendars
    {
        public static CrossCalendars Current { get; } = new CrossCalendars();

        static readonly Calendar DeviceCalendar = new Calendar { Name = "Personal", ExternalID = "1", AccountName = "Device" };

        static string EventsFile => Path.Combine(DeviceData.Folder, "calendar.json");

        public List<CalendarEvent> Events =>
            File.Exists(EventsFile) ? JsonConvert.DeserializeObject<List<CalendarEvent>>(File.ReadAllText(EventsFile)) : new List<CalendarEvent>();

        /// <summary>
        /// This stub always lists one fixed calendar, unlike Plugin.Calendars, which lists the
        /// calendars on the device.
        /// </summary>
        public Task<IList<Calendar>> GetCalendarsAsync() => Task.FromResult<IList<Calendar>>(new List<Calendar> { DeviceCalendar });

        public Task<CalendarEvent> GetEventByIdAsync(string externalId) =>
            Task.FromResult(Events.FirstOrDefault(e => e.ExternalID == externalId));

        public Task AddOrUpdateEventAsync(Calendar calendar, CalendarEvent calendarEvent)
        {
            var events = Events;
            if (calendarEvent.ExternalID == null)
                calendarEvent.ExternalID = Guid.NewGuid().ToString("N");
            calendarEvent.CalendarID = calendar.ExternalID;
            events.RemoveAll(e => e.ExternalID == calendarEvent.ExternalID);
            events.Add(calendarEvent);
            File.WriteAllText(EventsFile, JsonConvert.SerializeObject(events, Formatting.Indented));
            return Task.CompletedTask;
        }
    }
}
