// Part of the text host stand-in that does the Android head's part: it starts the app the way
// the Android activity does, shows pages as they appear and disappear, opens alerts and the
// permission prompt, and pumps the main queue after each typed command (see Commands.cs).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Rg.Plugins.Popup.Services;
using StandIns;
using StudyPlanner.Services;
using StudyPlanner.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace StudyPlanner.Host
{
    /// <summary>An alert or permission prompt waiting for an answer.</summary>
    public sealed class OpenPrompt
    {
        public string Line { get; set; }
        public string[] Buttons { get; set; }
        public Action<string> Answer { get; set; }
    }

    public sealed class HostApp
    {
        readonly MainQueue queue = new MainQueue();
        readonly List<OpenPrompt> prompts = new List<OpenPrompt>();
        List<Page> shown = new List<Page>();

        public TextWriter Output { get; }
        public string DataFolder { get; }
        public Application App { get; private set; }
        public IReadOnlyList<OpenPrompt> OpenPrompts { get { lock (prompts) return prompts.ToList(); } }

        HostApp(string dataFolder, TextWriter output) { DataFolder = dataFolder; Output = output; }

        public void Say(string line) => Output.WriteLine(line);

        /// <summary>
        /// Starts the app on the calling thread, which becomes the main thread: the platform and the
        /// services are set up, the app is built and started, and its first work is pumped.
        /// </summary>
        public static HostApp Start(string dataFolder, TextWriter output)
        {
            var host = new HostApp(Path.GetFullPath(dataFolder), TextWriter.Synchronized(output));
            DeviceData.Folder = host.DataFolder;
            DeviceData.Print = host.Say;
            host.queue.MainThreadId = Environment.CurrentManagedThreadId;
            SynchronizationContext.SetSynchronizationContext(new MainSynchronizationContext(host.queue));
            Device.PlatformServices = new HostPlatformServices(host.queue, host.Say);
            Device.Info = new HostDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new HostSystemResources());
            DependencyService.RegisterSingleton<IDeserializer>(new HostProperties(host.DataFolder));
            DependencyService.RegisterSingleton<IEventTracker>(new HostEventTracker(host.Say));
            DependencyService.RegisterSingleton<ISystemSound>(new HostSystemSound(host.Say));
            DependencyService.RegisterSingleton<ISubjectImporter>(new HostSubjectImporter(host.DataFolder));
            MessagingCenter.Subscribe<Page, AlertArguments>(host, Page.AlertSignalName, (page, alert) => host.Open(
                "[alert] " + (string.IsNullOrEmpty(alert.Title) ? "" : alert.Title + ": ") + alert.Message,
                new[] { alert.Accept, alert.Cancel }, button => alert.SetResult(button == alert.Accept)));
            CrossPermissions.Current.Prompt = permission =>
            {
                var answer = new TaskCompletionSource<bool>();
                host.Open($"[permission] Allow access to your {permission.ToString().ToLowerInvariant()}?",
                    new[] { "Allow", "Deny" }, button => answer.SetResult(button == "Allow"));
                return answer.Task;
            };
            while (PopupNavigation.Instance.PopupStack.Count > 0)
                PopupNavigation.Instance.PopAsync(false);

            host.App = new App();
            Application.SetCurrentApplication(host.App);
            if (host.App.MainPage is FlyoutPage flyout)
                flyout.BackButtonPressed += (sender, e) =>
                {
                    // As on Android, an open drawer takes Back and closes.
                    if (flyout.IsPresented)
                        (flyout.IsPresented, e.Handled) = (false, true);
                };
            host.App.SendStart();
            host.Pump();
            return host;
        }

        void Open(string line, string[] buttons, Action<string> answer)
        {
            buttons = buttons.Where(b => !string.IsNullOrEmpty(b)).ToArray();
            var prompt = new OpenPrompt { Line = line + string.Concat(buttons.Select(b => $" [{b}]")), Buttons = buttons, Answer = answer };
            lock (prompts)
                prompts.Add(prompt);
            Say(prompt.Line);
        }

        /// <summary>Answers the oldest open alert or prompt with the button named (exactly, else containing it).</summary>
        public void Answer(string button)
        {
            var prompt = OpenPrompts.FirstOrDefault() ?? throw new InvalidOperationException("no alert is open");
            var chosen = prompt.Buttons.FirstOrDefault(b => b == button)
                ?? prompt.Buttons.FirstOrDefault(b => b.Contains(button, StringComparison.OrdinalIgnoreCase))
                ?? throw new InvalidOperationException($"the alert has no button \"{button}\"");
            lock (prompts)
                prompts.Remove(prompt);
            prompt.Answer(chosen);
        }

        /// <summary>What is on top: a popup, else a modal page, else the menu when open, else the current page.</summary>
        public Page TopPage
        {
            get
            {
                var popups = PopupNavigation.Instance.PopupStack;
                var modals = App.MainPage.Navigation.ModalStack;
                return popups.Count > 0 ? popups[popups.Count - 1] : Leaf(modals.Count > 0 ? modals[modals.Count - 1] : App.MainPage);
            }
        }

        static Page Leaf(Page page) => page switch
        {
            FlyoutPage flyout => Leaf(flyout.IsPresented ? flyout.Flyout : flyout.Detail),
            NavigationPage navigation => Leaf(navigation.CurrentPage),
            TabbedPage tabs => Leaf(tabs.CurrentPage),
            _ => page,
        };

        static string Name(Page page) => page is NavigationPage navigation
            ? $"NavigationPage[{string.Join(" > ", navigation.Navigation.NavigationStack.Select(Name))}]"
            : page.GetType().Name;

        /// <summary>The `show` text: a header line, the numbered elements, then the open alerts.</summary>
        public string Show()
        {
            var top = TopPage;
            Page main = App.MainPage;
            while (main is FlyoutPage flyout)
                main = flyout.Detail;
            var stack = main is NavigationPage navigation ? navigation.Navigation.NavigationStack.Select(Name) : new[] { Name(main) };
            var modals = App.MainPage.Navigation.ModalStack;
            var popups = PopupNavigation.Instance.PopupStack;
            var open = OpenPrompts;
            var lines = new List<string>
            {
                $"== {top.GetType().Name}" + (string.IsNullOrEmpty(top.Title) ? "" : $" \"{Screen.Shown(top.Title)}\"") +
                $" | stack: {string.Join(" > ", stack)}" + (App.MainPage is FlyoutPage { IsPresented: true } ? " (menu open)" : "") +
                $" | modals: {(modals.Count == 0 ? "-" : string.Join(" > ", modals.Select(Name)))}" +
                $" | popups: {(popups.Count == 0 ? "-" : string.Join(" > ", popups.Select(Name)))}" +
                $" | alerts: {open.Count}",
            };
            lines.AddRange(new Screen(top).Lines);
            lines.AddRange(open.Select(p => p.Line));
            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>Reads commands until end of input or `quit`, echoing each one before its output.</summary>
        public void Run(TextReader input)
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                if (line.Trim() == "")
                    continue;
                Say("> " + line.Trim());
                if (!Execute(line))
                    return;
            }
        }

        /// <summary>Carries out one command, then pumps the main queue; false after `quit`.</summary>
        public bool Execute(string commandLine)
        {
            var parts = commandLine.Trim().Split(' ', 2);
            var command = parts[0].ToLowerInvariant();
            var rest = parts.Length > 1 ? parts[1].Trim() : "";
            if (command == "" || command.StartsWith("#"))
                return true;
            try
            {
                if (command == "quit")
                {
                    // The app goes to sleep and its Properties are saved, as when Android stops it.
                    App.SendSleep();
                    var saving = App.SavePropertiesAsync();
                    PumpWhile(() => !saving.IsCompleted, TimeSpan.FromSeconds(15));
                    MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
                    return false;
                }
                Commands.Run(this, command, rest);
            }
            catch (Exception e)
            {
                Say("! " + Message(e));
            }
            Pump();
            return true;
        }

        internal static string Message(Exception e)
        {
            while ((e is AggregateException || e is System.Reflection.TargetInvocationException) && e.InnerException != null)
                e = e.InnerException;
            return e.Message;
        }

        /// <summary>Runs the main queue until it and the thread pool have been idle for 300 ms (15 s at most).</summary>
        public void Pump()
        {
            var last = Stopwatch.StartNew();
            var completed = ThreadPool.CompletedWorkItemCount;
            bool More()
            {
                // Work finishing or waiting on the thread pool (sqlite calls) counts as activity too.
                if (ThreadPool.CompletedWorkItemCount != completed || ThreadPool.PendingWorkItemCount > 0)
                    last.Restart();
                completed = ThreadPool.CompletedWorkItemCount;
                return last.ElapsedMilliseconds < 300;
            }
            if (PumpWhile(More, TimeSpan.FromSeconds(15), () => last.Restart()))
                Say("! still busy after 15 s; going on");
        }

        /// <summary>Runs the main queue for a stretch of real time.</summary>
        public void Wait(TimeSpan time)
        {
            var clock = Stopwatch.StartNew();
            PumpWhile(() => clock.Elapsed < time, time);
        }

        /// <summary>Runs queued work while <paramref name="more"/> holds; true when the cap ran out first.</summary>
        bool PumpWhile(Func<bool> more, TimeSpan cap, Action ran = null)
        {
            var clock = Stopwatch.StartNew();
            while (true)
            {
                SyncPages();
                if (!more())
                    return false;
                if (clock.Elapsed >= cap)
                    return true;
                if (queue.TryTake(out var work, TimeSpan.FromMilliseconds(20)))
                {
                    RunWork(work);
                    ran?.Invoke();
                }
            }
        }

        void RunWork(Action work)
        {
            try
            {
                SynchronizationContext.SetSynchronizationContext(new MainSynchronizationContext(queue));
                work();
            }
            catch (Exception e)
            {
                Say("! " + Message(e));
            }
        }

        /// <summary>
        /// What the renderers do as pages come and go: pages on screen get IsPlatformEnabled, pages
        /// newly on screen Appearing, pages gone Disappearing. Popups get theirs from the popup stand-in.
        /// </summary>
        void SyncPages()
        {
            var modals = App.MainPage.Navigation.ModalStack;
            var now = new List<Page>();
            Expand(modals.Count > 0 ? modals[modals.Count - 1] : App.MainPage, now);
            foreach (var page in PopupNavigation.Instance.PopupStack.Concat(now))
                page.IsPlatformEnabled = true;
            var (gone, added) = (shown.Except(now).Reverse().ToList(), now.Except(shown).ToList());
            shown = now;
            gone.ForEach(page => RunWork(page.SendDisappearing));
            added.ForEach(page => RunWork(page.SendAppearing));
        }

        static void Expand(Page page, List<Page> pages)
        {
            if (page == null)
                return;
            pages.Add(page);
            if (page is FlyoutPage flyout)
            {
                Expand(flyout.Flyout, pages);
                Expand(flyout.Detail, pages);
            }
            Expand((page as NavigationPage)?.CurrentPage ?? (page as TabbedPage)?.CurrentPage, pages);
        }

        /// <summary>Reports a task's failure later, as an unhandled exception would be.</summary>
        internal void Watch(Task task) =>
            task.ContinueWith(t => Say("! " + Message(t.Exception)), TaskContinuationOptions.OnlyOnFaulted);
    }
}
