// Part of the text host stand-in that does the Android head's part: the screen as text. What a
// renderer would draw becomes numbered lines, one for each visible element a person could read
// or touch; the same list is what `tap`, `type` and the like look elements up in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace StudyPlanner.Host
{
    public sealed class ScreenItem
    {
        public int Number { get; set; }
        public string Line { get; set; }
        public Element Element { get; set; }
        /// <summary>Texts a lookup by text compares with (as set, and as shown).</summary>
        public List<string> Texts { get; } = new List<string>();
        /// <summary>For a list row: its list, group, row and cell.</summary>
        public ListView List { get; set; }
        public int Group { get; set; }
        public int Row { get; set; }
        public Cell Cell { get; set; }
    }

    public sealed class Screen
    {
        static readonly ConditionalWeakTable<ListView, Dictionary<(int, int), Cell>> recycled =
            new ConditionalWeakTable<ListView, Dictionary<(int, int), Cell>>();
        readonly HashSet<Element> seen = new HashSet<Element>();

        public Page Page { get; }
        public List<ScreenItem> Items { get; } = new List<ScreenItem>();
        /// <summary>The element lines in order: numbered items and group headers.</summary>
        public List<string> Lines { get; } = new List<string>();

        public Screen(Page page)
        {
            Page = page;
            Walk(NavigationPage.GetTitleView(page), 0, false);
            Walk(page, 0, false);
        }

        /// <summary>Private-use glyphs (icon fonts) as \uXXXX, line breaks as \n.</summary>
        public static string Shown(string text)
        {
            var sb = new StringBuilder();
            foreach (var c in text ?? "")
                if (c >= '\uE000' && c <= '\uF8FF') sb.Append("\\u").Append(((int)c).ToString("X4"));
                else if (c == '\n') sb.Append("\\n");
                else if (c != '\r') sb.Append(c);
            return sb.ToString();
        }

        static string Q(string text) => "\"" + Shown(text) + "\"";
        static string N(double value) => value.ToString("0.##", CultureInfo.InvariantCulture);
        static string LabelText(Label label) => label.Text ?? label.FormattedText?.ToString() ?? "";
        static string Disabled(Element e) => e is VisualElement { IsEnabled: false } ? " (disabled)" : "";

        ScreenItem Add(Element element, int depth, string line, params string[] texts)
        {
            var item = new ScreenItem { Number = Items.Count + 1, Element = element, Line = line + Disabled(element) };
            foreach (var text in texts.Where(t => !string.IsNullOrEmpty(t)))
                item.Texts.AddRange(new[] { text, Shown(text) });
            Items.Add(item);
            Lines.Add(new string(' ', depth * 2) + $"[{item.Number}] {item.Line}");
            return item;
        }

        /// <summary>Numbers what is visible under <paramref name="e"/>; inside a list row only what can be touched.</summary>
        void Walk(Element e, int depth, bool inRow)
        {
            if (e == null || !seen.Add(e) || e is VisualElement { IsVisible: false })
                return;
            var tap = e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any() ? " (tap)" : "";
            switch (e)
            {
                case Label label:
                    if ((!inRow && LabelText(label) != "") || tap != "")
                        Add(label, depth, $"label {Q(LabelText(label))}{tap}", LabelText(label));
                    return;
                case Button button:
                    var name = AutomationProperties.GetName(button);
                    Add(button, depth, $"button {Q(button.Text)}" + (name != null ? $" name={Q(name)}" : ""), button.Text, name);
                    return;
                case Entry entry:
                    // An entry with IsPassword set still shows its text in the clear here, whereas
                    // Android masks the characters.
                    Add(entry, depth, $"entry {Q(entry.Text)} placeholder={Q(entry.Placeholder)}", entry.Text, entry.Placeholder);
                    return;
                case Picker picker:
                    var selected = picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "";
                    // All items are listed at once, whereas on Android only the selected one shows
                    // until the picker's dialog opens.
                    Add(picker, depth, $"picker {Q(selected)} title={Q(picker.Title)} items=[{string.Join(" | ", picker.Items.Select(Shown))}]", selected, picker.Title);
                    return;
                case DatePicker date:
                    // The date always shows as yyyy-MM-dd and ignores the picker's Format, which
                    // Android uses to display it.
                    Add(date, depth, $"date {date.Date:yyyy-MM-dd}", date.Date.ToString("yyyy-MM-dd"));
                    return;
                case Slider slider:
                    Add(slider, depth, $"slider {N(slider.Value)} ({N(slider.Minimum)}..{N(slider.Maximum)})");
                    return;
                case ProgressBar progress:
                    Add(progress, depth, $"progress {N(progress.Progress)}");
                    return;
                case ActivityIndicator busy:
                    if (busy.IsRunning)
                        Add(busy, depth, "busy");
                    return;
                case WebView web:
                    // A URL source shows as the URL itself rather than the loaded page, and HTML
                    // is cut down to plain text: "<b>Hi</b> , there" has its tags turned to
                    // spaces, its runs of spaces collapsed, the space before the comma dropped and
                    // the ends trimmed, giving "Hi, there".
                    var html = (web.Source as HtmlWebViewSource)?.Html ?? (web.Source as UrlWebViewSource)?.Url ?? "";
                    var plain = Regex.Replace(Regex.Replace(Regex.Replace(html, "<[^>]*>", " "), "\\s+", " "), " ([.,;:!?])", "$1").Trim();
                    Add(web, depth, $"webview {Q(plain.Length > 100 ? plain.Substring(0, 100) + "..." : plain)}", plain);
                    return;
                case ListView list:
                    WalkList(list, depth);
                    return;
            }
            if (tap != "" && e is Layout && !e.LogicalChildren.Any(Shows))
                return; // a tappable layout with nothing visible in it takes no room on the screen
            if (tap != "")
            {
                var texts = LabelTexts(e).ToList();
                Add(e, depth++, $"tappable {e.GetType().Name} {Q(string.Join(" | ", texts))}", texts.Prepend(string.Join(" | ", texts)).ToArray());
            }
            foreach (var child in e.LogicalChildren.ToList())
                Walk(child, depth, inRow);
        }

        static bool Shows(Element e) => !(e is VisualElement { IsVisible: false }) && (!(e is Layout) || e.LogicalChildren.Any(Shows));

        void WalkList(ListView list, int depth)
        {
            var controller = (IListViewController)list;
            Walk(controller.HeaderElement, depth, false);
            ITemplatedItemsList<Cell> all = list.TemplatedItems;
            for (var g = 0; g < (list.IsGroupingEnabled ? all.Count : 1); g++)
            {
                var rows = list.IsGroupingEnabled ? all.GetGroup(g) : all;
                if (list.IsGroupingEnabled)
                    Lines.Add(new string(' ', depth * 2) + "--- " + string.Join(" | ", CellTexts(rows.HeaderContent).Select(Shown)));
                for (var r = 0; r < rows.Count; r++)
                    WalkRow(list, g, r, RowCell(list, rows, g, r), depth);
            }
            Walk(controller.FooterElement, depth, false);
        }

        /// <summary>
        /// A recycling list makes a new cell each time a row is asked for; like the Android list,
        /// keep one cell per row while it shows the same item.
        /// </summary>
        static Cell RowCell(ListView list, ITemplatedItemsList<Cell> rows, int group, int row)
        {
            if (list.CachingStrategy == ListViewCachingStrategy.RetainElement)
                return rows[row];
            var cells = recycled.GetOrCreateValue(list);
            if (cells.TryGetValue((group, row), out var cell) && ReferenceEquals(cell.BindingContext, rows.ListProxy[row]))
                return cell;
            return cells[(group, row)] = rows[row];
        }

        void WalkRow(ListView list, int group, int row, Cell cell, int depth)
        {
            if (cell is ViewCell { View: { IsVisible: false } })
                return;
            var texts = CellTexts(cell).ToList();
            var selected = list.SelectedItem != null && Equals(list.SelectedItem, cell.BindingContext) ? " (selected)" : "";
            var item = Add(cell, depth, $"row {Q(string.Join(" | ", texts))}{selected}", texts.Prepend(string.Join(" | ", texts)).ToArray());
            (item.List, item.Group, item.Row, item.Cell) = (list, group, row, cell);
            if (cell is ViewCell viewCell)
                Walk(viewCell.View, depth + 1, true);
        }

        static IEnumerable<string> CellTexts(Cell cell) => cell switch
        {
            ViewCell viewCell => LabelTexts(viewCell.View),
            TextCell textCell => new[] { textCell.Text, textCell.Detail }.Where(t => !string.IsNullOrEmpty(t)),
            _ => Enumerable.Empty<string>(),
        };

        /// <summary>The visible label texts under an element, in order.</summary>
        static IEnumerable<string> LabelTexts(Element e) =>
            e == null || e is VisualElement { IsVisible: false } || e is ListView ? Enumerable.Empty<string>()
            : e is Label label ? new[] { LabelText(label) }.Where(t => t != "")
            : e.LogicalChildren.ToList().SelectMany(LabelTexts);

        /// <summary>By number, else the first whose text is the target exactly, else starts with it, else contains it (any case).</summary>
        public ScreenItem Find(string target)
        {
            target = target.Trim();
            if (target.Length > 1 && target.StartsWith("\"") && target.EndsWith("\""))
                target = target.Substring(1, target.Length - 2);
            if (int.TryParse(target, out var number))
                return Items.FirstOrDefault(i => i.Number == number);
            return Items.FirstOrDefault(i => i.Texts.Contains(target, StringComparer.Ordinal))
                ?? Items.FirstOrDefault(i => i.Texts.Any(t => t.StartsWith(target, StringComparison.OrdinalIgnoreCase)))
                ?? Items.FirstOrDefault(i => i.Texts.Any(t => t.Contains(target, StringComparison.OrdinalIgnoreCase)));
        }
    }
}
