// Part of the text host stand-in that does the Android head's part: the typed commands, each
// doing what a person's touch or the device would (see the host README for the list).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Plugin.Calendars;
using Plugin.LocalNotification;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace StudyPlanner.Host
{
    static class Commands
    {
        public static void Run(HostApp host, string command, string rest)
        {
            // An open alert or prompt is a dialog over everything: the screen takes no touches until it is answered.
            if (new[] { "tap", "menu", "type", "pick", "date", "slide", "navigate", "back" }.Contains(command) && host.OpenPrompts.Count > 0)
                throw new InvalidOperationException($"an alert is open: {host.OpenPrompts[0].Line}; answer it first");
            switch (command)
            {
                case "show": host.Say(host.Show()); break;
                case "tap": Tap(Find(new Screen(host.TopPage), rest)); break;
                case "menu": Menu(host, rest); break;
                case "type": Set<InputView>(host, rest, (input, value) => input.Text = value); break;
                case "pick": Set<Picker>(host, rest, Pick); break;
                case "date": Set<DatePicker>(host, rest, (picker, value) => picker.Date = DateTime.ParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture)); break;
                case "slide": Set<Slider>(host, rest, Slide); break;
                case "navigate": Set<WebView>(host, rest, (web, url) => Navigate(host, web, url)); break;
                case "answer": host.Answer(Unquote(rest)); break;
                case "back": Back(host); break;
                case "wait": host.Wait(TimeSpan.FromSeconds(double.Parse(rest, CultureInfo.InvariantCulture))); break;
                case "notifications": Notifications(host); break;
                case "notification": TapNotification(rest); break;
                case "mail": Mail(host); break;
                case "calendar": Calendar(host); break;
                default: throw new InvalidOperationException($"unknown command \"{command}\"");
            }
        }

        static string Unquote(string text) =>
            text.Length > 1 && text.StartsWith("\"") && text.EndsWith("\"") ? text.Substring(1, text.Length - 2) : text;

        static ScreenItem Find(Screen screen, string target) =>
            target == "" ? throw new InvalidOperationException("say which element (its number or text)")
            : screen.Find(target) ?? throw new InvalidOperationException($"no element \"{target}\" on {screen.Page.GetType().Name}");

        static void Tap(ScreenItem item)
        {
            for (var e = item.Element; e != null; e = e.Parent)
                if (e is VisualElement { IsEnabled: false })
                    throw new InvalidOperationException($"[{item.Number}] is disabled");
            if (item.Cell != null)
                item.List.NotifyRowTapped(item.Group, item.Row, item.Cell, false);
            else if (item.Element is Button button)
                button.SendClicked();
            else
            {
                // A touch on something with no gesture of its own goes to the nearest ancestor that has one.
                for (var e = item.Element; e != null && !(e is Page); e = e.Parent)
                {
                    var gesture = (e as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                    if (gesture != null)
                    {
                        gesture.SendTapped((View)e);
                        return;
                    }
                }
                throw new InvalidOperationException($"[{item.Number}] {item.Line} is not tappable");
            }
        }

        static void Menu(HostApp host, string rest)
        {
            var flyout = host.App.MainPage as FlyoutPage ?? throw new InvalidOperationException("the app has no menu");
            // A popup or a modal page covers the whole screen, the menu's edge and button too.
            var cover = PopupNavigation.Instance.PopupStack.LastOrDefault() ?? flyout.Navigation.ModalStack.LastOrDefault();
            if (cover != null)
                throw new InvalidOperationException($"the menu is under {cover.GetType().Name}; close that first");
            flyout.IsPresented = true;
            if (rest == "")
                return;
            host.Pump();
            Tap(Find(new Screen(flyout.Flyout), rest));
        }

        /// <summary>`&lt;n | text | "text with spaces"&gt; &lt;value&gt;`: finds the element, checks its kind, sets the value.</summary>
        static void Set<T>(HostApp host, string rest, Action<T, string> set) where T : Element
        {
            var quoted = rest.StartsWith("\"") ? rest.IndexOf('"', 1) : -1;
            var split = quoted > 0 ? quoted + 1 : rest.IndexOf(' ') < 0 ? rest.Length : rest.IndexOf(' ');
            var item = Find(new Screen(host.TopPage), rest.Substring(0, split));
            if (!(item.Element is T element))
                throw new InvalidOperationException($"[{item.Number}] {item.Line} is not a {typeof(T).Name}");
            if (element is VisualElement { IsEnabled: false })
                throw new InvalidOperationException($"[{item.Number}] is disabled");
            set(element, Unquote(rest.Substring(split).Trim()));
        }

        static void Pick(Picker picker, string text)
        {
            var items = picker.Items.ToList();
            var index = items.IndexOf(text);
            index = index >= 0 ? index : items.FindIndex(i => Screen.Shown(i).Contains(text, StringComparison.OrdinalIgnoreCase));
            picker.SelectedIndex = index >= 0 ? index : throw new InvalidOperationException($"the picker has no item \"{text}\"");
        }

        static void Slide(Slider slider, string value)
        {
            ((ISliderController)slider).SendDragStarted();
            slider.Value = double.Parse(value, CultureInfo.InvariantCulture);
            ((ISliderController)slider).SendDragCompleted();
        }

        static void Navigate(HostApp host, WebView web, string url)
        {
            var source = new UrlWebViewSource { Url = url };
            var args = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, url);
            ((IWebViewController)web).SendNavigating(args);
            host.Say(args.Cancel ? $"[webview] navigation to {url} cancelled" : $"[webview] navigated to {url}");
            if (!args.Cancel)
                ((IWebViewController)web).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, url, WebNavigationResult.Success));
        }

        /// <summary>Android's Back: the top popup closes, else the modal page handles it, else the main page.</summary>
        static void Back(HostApp host)
        {
            var main = host.App.MainPage;
            var modal = main.Navigation.ModalStack.LastOrDefault();
            if (PopupNavigation.Instance.PopupStack.Count > 0)
                host.Watch(PopupNavigation.Instance.PopAsync());
            else if (modal != null && !modal.SendBackButtonPressed())
                host.Watch(main.Navigation.PopModalAsync());
            else if (modal == null && !main.SendBackButtonPressed())
                host.Say("[app] Back not handled: Android would close the app");
        }

        static void Notifications(HostApp host)
        {
            var pending = NotificationCenter.Current.PendingNotifications;
            if (pending.Count == 0)
                host.Say("(no pending notifications)");
            for (var i = 0; i < pending.Count; i++)
                host.Say($"[{i + 1}] {pending[i].Title} | {pending[i].Description} | {pending[i].Schedule?.NotifyTime:yyyy-MM-dd HH:mm}");
        }

        static void TapNotification(string rest)
        {
            var pending = NotificationCenter.Current.PendingNotifications;
            var parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 2 || parts[0] != "tap" || !int.TryParse(parts[1], out var n) || n < 1 || n > pending.Count)
                throw new InvalidOperationException($"say: notification tap <n>, n from 1 to {pending.Count}");
            NotificationCenter.Current.Tap(pending[n - 1]);
        }

        static void Mail(HostApp host)
        {
            var outbox = Path.Combine(host.DataFolder, "outbox");
            var messages = Directory.Exists(outbox) ? Directory.GetDirectories(outbox).OrderBy(d => d, StringComparer.Ordinal).ToList() : new();
            if (messages.Count == 0)
                host.Say("(the outbox is empty)");
            foreach (var message in messages)
            {
                host.Say($"--- outbox/{Path.GetFileName(message)}");
                host.Say(File.ReadAllText(Path.Combine(message, "message.txt")).TrimEnd());
                foreach (var file in Directory.GetFiles(message).Where(f => Path.GetFileName(f) != "message.txt").OrderBy(f => f, StringComparer.Ordinal))
                {
                    var text = File.ReadAllText(file);
                    host.Say($"[attachment] {Path.GetFileName(file)}");
                    host.Say(text.Contains('\0') ? $"(binary, {new FileInfo(file).Length} bytes)" : text.TrimEnd());
                }
            }
        }

        static void Calendar(HostApp host)
        {
            var events = CrossCalendars.Current.Events;
            if (events.Count == 0)
                host.Say("(no calendar events)");
            for (var i = 0; i < events.Count; i++)
                host.Say($"[{i + 1}] {events[i].Name} | {events[i].Start:yyyy-MM-dd HH:mm} | {events[i].End:yyyy-MM-dd HH:mm} | reminders: {events[i].Reminders?.Count ?? 0} | id {events[i].ExternalID}");
        }
    }
}
