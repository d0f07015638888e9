// Part of the text host stand-in that does the Android head's part: the platform services the
// Android head registers for the app (analytics events, the system sound, the My Exams importer).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StudyPlanner.Services;
using StudyPlanner.Utils;

namespace StudyPlanner.Host
{
    sealed class HostEventTracker : IEventTracker
    {
        readonly Action<string> print;

        public HostEventTracker(Action<string> print) => this.print = print;

        public void SendEvent(string eventId) => print($"[event] {eventId}");

        public void SendEvent(string eventId, string paramName, string value) => print($"[event] {eventId} {paramName}={value}");

        public void SendEvent(string eventId, IDictionary<string, string> parameters) =>
            print($"[event] {eventId}" + string.Concat((parameters ?? new Dictionary<string, string>()).Select(p => $" {p.Key}={p.Value}")));
    }

    sealed class HostSystemSound : ISystemSound
    {
        readonly Action<string> print;

        public HostSystemSound(Action<string> print) => this.print = print;

        public void PlaySystemSound() => print("[sound] system sound played");
    }

    /// <summary>
    /// The companion My Exams app, as seen from this phone: its data is &lt;data&gt;/myexams.json,
    /// and it counts as installed and ready when that file exists.
    /// </summary>
    public sealed class HostSubjectImporter : BaseSubjectImporter
    {
        readonly string file;

        public HostSubjectImporter(string dataFolder) => file = Path.Combine(dataFolder, "myexams.json");

        public override string Test() => file;

        public override bool IsMyExamsInstalledAndReady() => File.Exists(file);

        protected override string ReadMyExamsData() => File.ReadAllText(file);
    }
}
