// Stand-in for Plugin.LocalNotification (the device's notifications); no registry here serves it.
// Keeps the pending notifications in the data folder, as the device keeps them across restarts;
// the host lists them and taps one, which raises NotificationTapped.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using StandIns;

namespace Plugin.LocalNotification
{
    public class NotificationRequestSchedule
    {
        public DateTime? NotifyTime { get; set; }
    }

    public class NotificationRequest
    {
        public int NotificationId { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string ReturningData { get; set; }
        public NotificationRequestSchedule Schedule { get; set; } = new NotificationRequestSchedule();
    }

    public class NotificationEventArgs : EventArgs
    {
        public NotificationRequest Request { get; set; }
    }

    public delegate void NotificationTappedEventHandler(NotificationEventArgs e);

    public class NotificationCenter
    {
        public static NotificationCenter Current { get; } = new NotificationCenter();

        static string PendingFile => Path.Combine(DeviceData.Folder, "notifications.json");

        public event NotificationTappedEventHandler NotificationTapped;

        public List<NotificationRequest> PendingNotifications =>
            File.Exists(PendingFile) ? JsonConvert.DeserializeObject<List<NotificationRequest>>(File.ReadAllText(PendingFile)) : new List<NotificationRequest>();

        static void Keep(List<NotificationRequest> pending) => File.WriteAllText(PendingFile, JsonConvert.SerializeObject(pending, Formatting.Indented));

        public Task<bool> Show(NotificationRequest request)
        {
            var pending = PendingNotifications;
            pending.RemoveAll(shown => shown.NotificationId == request.NotificationId);
            pending.Add(request);
            Keep(pending);
            return Task.FromResult(true);
        }

        public bool Cancel(params int[] notificationIdList)
        {
            var pending = PendingNotifications;
            var cancelled = pending.RemoveAll(request => notificationIdList.Contains(request.NotificationId)) > 0;
            Keep(pending);
            return cancelled;
        }

        /// <summary>
        /// The person taps a notification: it leaves the list and the app is told.
        /// </summary>
        public void Tap(NotificationRequest request)
        {
            Cancel(request.NotificationId);
            NotificationTapped?.Invoke(new NotificationEventArgs { Request = request });
        }
    }
}
