// Stand-in for the device side of Xamarin.Essentials: the package is served, but its netstandard
// build throws off a device. Only what the app calls: preferences kept in the data folder, the
// browser, the e-mail composer (an outbox in the data folder), folders and device facts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using StandIns;

namespace Xamarin.Essentials
{
    public enum DevicePlatform { Unknown, Android, iOS }

    public enum BrowserLaunchMode { SystemPreferred, External }

    public static class DeviceInfo
    {
        /// <summary>
        /// Always Android, whatever the machine, whereas Xamarin.Essentials reports the platform
        /// the app runs on.
        /// </summary>
        public static DevicePlatform Platform => DevicePlatform.Android;
        public static string VersionString => Environment.OSVersion.Version.ToString();
    }

    public static class AppInfo
    {
        /// <summary>
        /// This is a fixed name, whereas Xamarin.Essentials reads the name from the installed app.
        /// </summary>
        public static string Name => "MyStudyPlan";
        public static string VersionString => typeof(AppInfo).Assembly.GetName().Version.ToString(3);
    }

    public static class FileSystem
    {
        public static string AppDataDirectory => Folder("appdata");
        public static string CacheDirectory => Folder("cache");

        /// <summary>
        /// The folders are created under the data folder on first use.
        /// </summary>
        static string Folder(string name) => Directory.CreateDirectory(Path.Combine(DeviceData.Folder, name)).FullName;
    }

    public static class Preferences
    {
        static string PreferencesFile => Path.Combine(DeviceData.Folder, "preferences.json");

        static Dictionary<string, object> Load() =>
            File.Exists(PreferencesFile) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(PreferencesFile)) : new Dictionary<string, object>();

        static T Get<T>(string key, T defaultValue) =>
            Load().TryGetValue(key, out var value) ? (T)Convert.ChangeType(value, typeof(T)) : defaultValue;

        static void Set<T>(string key, T value)
        {
            var all = Load();
            all[key] = value;
            File.WriteAllText(PreferencesFile, JsonConvert.SerializeObject(all, Formatting.Indented));
        }

        public static bool Get(string key, bool defaultValue) => Get<bool>(key, defaultValue);
        public static int Get(string key, int defaultValue) => Get<int>(key, defaultValue);
        public static string Get(string key, string defaultValue) => Get<string>(key, defaultValue);
        public static void Set(string key, bool value) => Set<bool>(key, value);
        public static void Set(string key, int value) => Set<int>(key, value);
        public static void Set(string key, string value) => Set<string>(key, value);
    }

    public static class Browser
    {
        /// <summary>
        /// Only prints the address and reports success; Xamarin.Essentials opens the browser.
        /// </summary>
        public static Task<bool> OpenAsync(string uri, BrowserLaunchMode launchMode = BrowserLaunchMode.SystemPreferred)
        {
            DeviceData.Print($"[browser] {uri}");
            return Task.FromResult(true);
        }
    }

    public class EmailAttachment
    {
        public EmailAttachment(string fullPath, string contentType)
        {
            FullPath = fullPath;
            ContentType = contentType;
        }

        public string FullPath { get; }
        public string ContentType { get; }
    }

    public class EmailMessage
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public List<string> To { get; set; } = new List<string>();
        public List<EmailAttachment> Attachments { get; set; } = new List<EmailAttachment>();
    }

    public static class Email
    {
        /// <summary>
        /// The mail app takes the message: it lands in the data folder's outbox, one folder a
        /// message, with its attachments copied beside it.
        /// </summary>
        public static Task ComposeAsync(EmailMessage message)
        {
            var outbox = Directory.CreateDirectory(Path.Combine(DeviceData.Folder, "outbox"));
            var folder = Directory.CreateDirectory(Path.Combine(outbox.FullName, (outbox.GetDirectories().Length + 1).ToString("D3")));
            File.WriteAllText(Path.Combine(folder.FullName, "message.txt"),
                $"To: {string.Join(", ", message.To)}\nSubject: {message.Subject}\n\n{message.Body}");
            foreach (var attachment in message.Attachments)
                File.Copy(attachment.FullPath, Path.Combine(folder.FullName, Path.GetFileName(attachment.FullPath)));
            DeviceData.Print($"[mail] {message.Subject}");
            return Task.CompletedTask;
        }
    }
}
