// Stand-in for Plugin.LocalNotification (the device's notifications); no registry here serves it.
// Keeps the pending notifications; the host lists them and taps one, which raises NotificationTapped.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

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

        readonly List<NotificationRequest> pending = new List<NotificationRequest>();

        public event NotificationTappedEventHandler NotificationTapped;

        public IReadOnlyList<NotificationRequest> PendingNotifications => pending;

        public Task<bool> Show(NotificationRequest request)
        {
            Cancel(request.NotificationId);
            pending.Add(request);
            return Task.FromResult(true);
        }

        public bool Cancel(params int[] notificationIdList)
        {
            return pending.RemoveAll(request => notificationIdList.Contains(request.NotificationId)) > 0;
        }

        /// <summary>
        /// The person taps a notification: it leaves the list and the app is told.
        /// </summary>
        public void Tap(NotificationRequest request)
        {
            pending.Remove(request);
            NotificationTapped?.Invoke(new NotificationEventArgs { Request = request });
        }
    }
}
