// Part of the text host stand-in that does the Android head's part: the platform under
// Xamarin.Forms. One main thread with a work queue, timers, device facts, and the app's saved
// Properties kept in <data>/properties.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace StudyPlanner.Host
{
    /// <summary>The main thread's work queue: what Android's main looper does.</summary>
    public sealed class MainQueue
    {
        readonly Queue<Action> items = new Queue<Action>();

        public int MainThreadId { get; set; } = Environment.CurrentManagedThreadId;
        public bool IsMainThread => Environment.CurrentManagedThreadId == MainThreadId;

        public void Post(Action action)
        {
            lock (items) { items.Enqueue(action); Monitor.PulseAll(items); }
        }

        /// <summary>Takes the next piece of work, waiting up to <paramref name="wait"/> for one.</summary>
        public bool TryTake(out Action action, TimeSpan wait)
        {
            lock (items)
            {
                if (items.Count == 0)
                    Monitor.Wait(items, wait);
                action = items.Count > 0 ? items.Dequeue() : null;
                return action != null;
            }
        }
    }

    /// <summary>Sends `await` continuations started on the main thread back to the main queue.</summary>
    sealed class MainSynchronizationContext : SynchronizationContext
    {
        readonly MainQueue queue;

        public MainSynchronizationContext(MainQueue queue) => this.queue = queue;

        public override void Post(SendOrPostCallback d, object state) => queue.Post(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (queue.IsMainThread) { d(state); return; }
            using var done = new ManualResetEventSlim();
            queue.Post(() => { try { d(state); } finally { done.Set(); } });
            done.Wait();
        }

        public override SynchronizationContext CreateCopy() => this;
    }

    sealed class HostPlatformServices : IPlatformServices
    {
        readonly MainQueue queue;
        readonly Action<string> print;

        public HostPlatformServices(MainQueue queue, Action<string> print) { this.queue = queue; this.print = print; }

        public bool IsInvokeRequired => !queue.IsMainThread;
        /// <summary>
        /// Always Light here, whereas Android reports Dark while the system night mode is on.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;
        public void BeginInvokeOnMainThread(Action action) => queue.Post(action);
        public Ticker CreateTicker() => new HostTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        public Color GetNamedColor(string name) => Color.Default;
        public void OpenUriAction(Uri uri) => print($"[browser] {uri}");
        public void QuitApplication() => print("[app] quit");
        /// <summary>
        /// Every view measures as zero by zero here, whereas on Android the renderer measures the
        /// native view, so a layout that sizes to its content gets no size from this stub.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));
        /// <summary>
        /// This throws where Android hands back the app's isolated storage, and the method after it
        /// fails every download where Android fetches the URI over the network.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("The text host has no isolated storage.");
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
            Task.FromException<Stream>(new NotSupportedException("The text host has no network."));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10, NamedSize.Caption => 12, NamedSize.Medium => 17, NamedSize.Large => 22,
            NamedSize.Body => 16, NamedSize.Subtitle => 16, NamedSize.Title => 24, _ => 14,
        };

        /// <summary>Runs the callback on the main queue after each interval while it returns true.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => queue.Post(() =>
            {
                if (callback()) timer.Change(interval, Timeout.InfiniteTimeSpan);
                else timer.Dispose();
            }), null, interval, Timeout.InfiniteTimeSpan);
        }
    }

    /// <summary>Animations off (as with the device's animation scale at 0): they jump to their end.</summary>
    sealed class HostTicker : Ticker
    {
        /// <summary>
        /// With SystemEnabled false, Forms animations finish at once instead of running frame by
        /// frame as they do on a device with animations on.
        /// </summary>
        public override bool SystemEnabled => false;
        protected override void EnableTimer() { }
        protected override void DisableTimer() { }
    }

    sealed class HostDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    sealed class HostSystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>Keeps Application.Current.Properties in &lt;data&gt;/properties.json.</summary>
    sealed class HostProperties : IDeserializer
    {
        readonly string file;

        public HostProperties(string dataFolder) => file = Path.Combine(dataFolder, "properties.json");

        public Task<IDictionary<string, object>> DeserializePropertiesAsync() => Task.FromResult<IDictionary<string, object>>(
            (File.Exists(file) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file)) : null)
            ?? new Dictionary<string, object>());

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            File.WriteAllText(file, JsonConvert.SerializeObject(properties, Formatting.Indented));
            return Task.CompletedTask;
        }
    }
}
