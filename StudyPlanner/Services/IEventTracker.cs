/*
 * Contract for sending a named event on its own, with one named parameter, or with a dictionary of
 * parameters.
 */
using System.Collections.Generic;

namespace StudyPlanner.Services
{
    public interface IEventTracker
    {
        public void SendEvent(string eventId);

        public void SendEvent(string eventId, string paramName, string value);

        public void SendEvent(string eventId, IDictionary<string, string> parameters);
    }
}
