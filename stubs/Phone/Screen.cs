// Part of the start (stubs/Phone), a stand-in for the phone's screen: what is on it as numbered
// text lines. The page on top (its visible labels, entries, buttons, switches, check boxes,
// pickers, web views and list items, each with its x:Name or AutomationId), the open dialogs,
// popup menus and snackbars, and what the Android and package stand-ins did since the last action
// (toasts, intents for other apps, a store review request).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using EditText = Android.Widget.EditText;

namespace Phone
{
    /// <summary>
    /// One numbered thing on screen: an element, a list item (Element is its ListView) or a
    /// dialog's text field.
    /// </summary>
    sealed class Target
    {
        public int Number;
        public Element Element;
        public Cell Cell;
        public object Item;
        public int Group;
        public int Index;
        public EditText Field;
        public string Name;
        public string Text;

        /// <summary>
        /// A label a tap does nothing to: a tap by text goes to another target of that text first.
        /// </summary>
        public bool Passive;
    }

    /// <summary>
    /// The screen as printed: its text and the numbered things a command can name.
    /// </summary>
    sealed class Snapshot
    {
        public readonly StringBuilder Text = new StringBuilder();
        public readonly List<Target> Targets = new List<Target>();

        public override string ToString()
        {
            return Text.ToString();
        }

        public void Line(string line)
        {
            Text.AppendLine(line);
        }

        public void Add(Target target, string indent, string kind, string details)
        {
            target.Number = Targets.Count + 1;
            Targets.Add(target);
            var name = string.IsNullOrEmpty(target.Name) ? "" : " " + target.Name;
            Line(indent + "[" + target.Number + "] " + kind + name + (string.IsNullOrEmpty(details) ? "" : " " + details));
        }

        /// <summary>
        /// By number, by x:Name or AutomationId, then (if allowed) by the text shown.
        /// </summary>
        public Target Find(string token, bool byText)
        {
            if (int.TryParse(token, out var number))
                return number >= 1 && number <= Targets.Count ? Targets[number - 1] : null;
            var byPreference = Targets.OrderBy(t => t.Passive).ToList();
            return Targets.FirstOrDefault(t => string.Equals(t.Name, token, StringComparison.OrdinalIgnoreCase))
                ?? (byText ? byPreference.FirstOrDefault(t => string.Equals(t.Text, token, StringComparison.OrdinalIgnoreCase))
                    ?? byPreference.FirstOrDefault(t => t.Text != null && t.Text.IndexOf(token, StringComparison.OrdinalIgnoreCase) >= 0) : null);
        }
    }

    sealed class Screen
    {
        /// <summary>
        /// At most this many items of a list are printed, from its chosen first item on.
        /// </summary>
        const int ListPage = 100;

        readonly List<string> notes = new List<string>();
        readonly Dictionary<ListView, int> listStarts = new Dictionary<ListView, int>();
        int toastsSeen;
        int intentsSeen;
        int notesSeen;

        /// <summary>
        /// Something a stand-in did that the user should see, e.g. a store review request.
        /// </summary>
        public void Note(string text)
        {
            lock (notes)
                notes.Add(text);
        }

        /// <summary>
        /// Toasts, intents and notes so far are shown until the next action, as a toast fades.
        /// </summary>
        public void MarkAction()
        {
            toastsSeen = AndroidHost.Toasts.Count;
            intentsSeen = AndroidHost.ExternalIntents.Count;
            lock (notes)
                notesSeen = notes.Count;
        }

        public void ShowListFrom(ListView list, int first)
        {
            listStarts[list] = Math.Max(0, first - 1);
        }

        public Snapshot Render()
        {
            var s = new Snapshot();
            var activity = AndroidHost.CurrentActivity;
            var page = Xamarin.Forms.Application.Current?.MainPage;
            if (AndroidHost.ProcessKilled)
                s.Line("(the app's process has ended)");
            else if (activity == null)
                s.Line("(home screen: the app is not running)");
            else if (!(activity is FormsAppCompatActivity) || page == null)
                s.Line("(" + activity.GetType().Name + ")");
            else
            {
                page = TopPage(page);
                s.Line("=== " + page.Title + " (" + page.GetType().Name + ") ===");
                Walk(s, page, "", false);
            }
            foreach (var dialog in AndroidHost.Dialogs)
            {
                s.Line("--- dialog" + (string.IsNullOrEmpty(dialog.Title) ? "" : " " + Quote(dialog.Title)) + " ---");
                if (!string.IsNullOrEmpty(dialog.Message))
                    s.Line("  " + Quote(dialog.Message));
                if (dialog.View is EditText field)
                    s.Add(new Target { Field = field, Text = field.Text }, "  ", "field", Quote(field.Text ?? ""));
                for (var i = 0; i < dialog.Items.Count; i++)
                    s.Line("  " + (i + 1) + ") " + dialog.Items[i]);
                var buttons = new[] { DialogButtonType.Positive, DialogButtonType.Negative, DialogButtonType.Neutral }
                    .Select(dialog.ButtonText).Where(b => b != null).Select(b => "[" + b + "]").ToList();
                if (buttons.Count > 0 || dialog.Cancelable)
                    s.Line("  " + string.Join(" ", buttons) + (dialog.Cancelable ? " (Back cancels)" : ""));
            }
            foreach (var menu in AndroidHost.PopupMenus)
            {
                s.Line("--- menu ---");
                for (var i = 0; i < menu.Menu.Size(); i++)
                    s.Line("  " + (i + 1) + ") " + menu.Menu.GetItem(i).TitleFormatted);
            }
            foreach (var snackbar in AndroidHost.Snackbars)
                s.Line("--- snackbar " + Quote(snackbar.Text) + (snackbar.ActionText == null ? "" : " [" + snackbar.ActionText + "]"));
            foreach (var toast in AndroidHost.Toasts.Skip(toastsSeen))
                s.Line("--- toast " + Quote(toast));
            foreach (var intent in AndroidHost.ExternalIntents.Skip(intentsSeen))
                s.Line("--- another app: " + Describe(intent));
            lock (notes)
                foreach (var note in notes.Skip(notesSeen))
                    s.Line("--- " + note);
            return s;
        }

        /// <summary>
        /// The page on screen: the top modal page, else the current page of the containers.
        /// </summary>
        static Page TopPage(Page page)
        {
            page = page.Navigation.ModalStack.LastOrDefault() ?? page;
            while (true)
            {
                if (page is IPageContainer<Page> container && container.CurrentPage != null)
                    page = container.CurrentPage;
                else if (page is FlyoutPage flyout)
                    page = flyout.IsPresented ? flyout.Flyout : flyout.Detail;
                else
                    return page;
            }
        }

        /// <summary>
        /// Prints the visible elements under e. In a list row (inRow) the labels are left out:
        /// they are the row's text.
        /// </summary>
        void Walk(Snapshot s, Element e, string indent, bool inRow)
        {
            if (e is VisualElement visual && !visual.IsVisible)
                return;
            var t = new Target { Element = e, Name = e.StyleId ?? e.AutomationId };
            var tap = IsTappable(e) ? " (tap)" : "";
            var off = e is VisualElement v && !v.IsEnabled ? " (disabled)" : "";
            var kind = e.GetType().Name;
            switch (e)
            {
                case Label label:
                    t.Text = LabelText(label);
                    t.Passive = tap == "";
                    if ((!inRow && !string.IsNullOrEmpty(t.Text)) || tap != "")
                        s.Add(t, indent, kind, Quote(t.Text) + tap + off);
                    return;
                case Button button:
                    t.Text = button.Text;
                    s.Add(t, indent, kind, (string.IsNullOrEmpty(button.Text) && button.ImageSource != null ? Source(button.ImageSource) : Quote(button.Text)) + off);
                    return;
                case ImageButton imageButton:
                    s.Add(t, indent, kind, Source(imageButton.Source) + off);
                    return;
                case Entry entry:
                    var shown = entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text;
                    s.Add(t, indent, kind, Quote(shown ?? "") + Placeholder(entry) + off);
                    return;
                case InputView input:
                    s.Add(t, indent, kind, Quote(input.Text ?? "") + Placeholder(input) + off);
                    return;
                case Switch toggle:
                    s.Add(t, indent, kind, (toggle.IsToggled ? "on" : "off") + tap + off);
                    return;
                case CheckBox check:
                    s.Add(t, indent, kind, (check.IsChecked ? "[x]" : "[ ]") + tap + off);
                    return;
                case Picker picker:
                    var options = picker.Items.Take(30).Select((item, i) => (i + 1) + ") " + item);
                    s.Add(t, indent, kind, Quote(picker.Title ?? "") + ": " + (picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? Quote(picker.Items[picker.SelectedIndex]) : "(none)")
                        + off + "; options: " + string.Join("  ", options) + (picker.Items.Count > 30 ? "  ... (" + picker.Items.Count + ")" : ""));
                    return;
                case DatePicker date:
                    s.Add(t, indent, kind, date.Date.ToString("yyyy-MM-dd") + off);
                    return;
                case TimePicker time:
                    s.Add(t, indent, kind, time.Time.ToString(@"hh\:mm") + off);
                    return;
                case Slider slider:
                    s.Add(t, indent, kind, slider.Value + " (" + slider.Minimum + " to " + slider.Maximum + ")" + off);
                    return;
                case Stepper stepper:
                    s.Add(t, indent, kind, stepper.Value + " (" + stepper.Minimum + " to " + stepper.Maximum + ")" + off);
                    return;
                case WebView web:
                    s.Add(t, indent, kind, web.Source is UrlWebViewSource url ? url.Url : web.Source is HtmlWebViewSource html ? Quote(html.Html) : "");
                    return;
                case ActivityIndicator busy:
                    if (busy.IsRunning)
                        s.Add(t, indent, kind, "(busy)");
                    return;
                case ProgressBar progress:
                    s.Add(t, indent, kind, Math.Round(progress.Progress * 100) + "%");
                    return;
                case ListView list:
                    WalkList(s, list, t, indent);
                    return;
                case Image image:
                    if (tap != "")
                        s.Add(t, indent, kind, Source(image.Source) + tap + off);
                    return;
            }
            if (tap != "")
            {
                t.Text = string.Join(" ", Texts(e));
                var summary = t.Text != "" ? Quote(t.Text) : string.Join(" ", Descendants(e).OfType<Image>().Select(i => Source(i.Source)));
                s.Add(t, indent, kind, summary + tap + off);
            }
            foreach (var child in ((IElementController)e).LogicalChildren)
                Walk(s, child, indent, inRow);
        }

        /// <summary>
        /// The list's items, numbered, each with the text of its cell (the labels of its
        /// template evaluated against the item, or the item's own text) and the buttons,
        /// entries and tappable parts in its row.
        /// </summary>
        void WalkList(Snapshot s, ListView list, Target t, string indent)
        {
            ITemplatedItemsList<Cell> groups = list.TemplatedItems;
            var total = list.IsGroupingEnabled ? Enumerable.Range(0, groups.Count).Sum(g => groups.GetGroup(g).Count) : groups.Count;
            s.Add(t, indent, list.GetType().Name, "(" + total + " items)" + (list.IsEnabled ? "" : " (disabled)"));
            listStarts.TryGetValue(list, out var first);
            var number = 0;
            for (var g = 0; g < (list.IsGroupingEnabled ? groups.Count : 1); g++)
            {
                var cells = list.IsGroupingEnabled ? groups.GetGroup(g) : groups;
                if (list.IsGroupingEnabled && number + cells.Count >= first && number < first + ListPage)
                {
                    // A group's header shows, with its buttons, even while the group has no rows
                    // (a collapsed group is expanded from its header).
                    var header = (cells.HeaderContent as ViewCell)?.View;
                    s.Line(indent + "  -- " + (CellText(cells.HeaderContent) ?? (header != null ? "" : cells.ItemsSource?.ToString())));
                    if (header != null)
                        Walk(s, header, indent + "    ", true);
                }
                for (var i = 0; i < cells.Count; i++, number++)
                {
                    if (number < first || number >= first + ListPage)
                        continue;
                    var cell = cells[i];
                    var item = cell.BindingContext;
                    var row = new Target { Element = list, Cell = cell, Item = item, Group = g, Index = i, Text = CellText(cell) ?? item?.ToString() };
                    s.Add(row, indent + "  ", "item", Quote(row.Text));
                    if (cell is ViewCell viewCell && viewCell.View != null)
                        Walk(s, viewCell.View, indent + "    ", true);
                }
            }
            if (first > 0 || total > first + ListPage)
                s.Line(indent + "  (items " + Math.Min(first + 1, total) + " to " + Math.Min(total, first + ListPage) + " of " + total + "; `list " + t.Number + " <from>` shows others)");
        }

        static string CellText(Cell cell)
        {
            switch (cell)
            {
                case TextCell text:
                    return string.Join(" | ", new[] { text.Text, text.Detail }.Where(x => !string.IsNullOrEmpty(x)));
                case SwitchCell toggle:
                    return toggle.Text + ": " + (toggle.On ? "on" : "off");
                case EntryCell entry:
                    return entry.Label + ": " + entry.Text;
                case ViewCell view when view.View != null:
                    var texts = Texts(view.View).ToList();
                    return texts.Count > 0 ? string.Join(" | ", texts) : null;
                default:
                    return null;
            }
        }

        /// <summary>
        /// The texts of the visible labels under e.
        /// </summary>
        static IEnumerable<string> Texts(Element e)
        {
            return Descendants(e).OfType<Label>().Select(LabelText).Where(x => !string.IsNullOrEmpty(x));
        }

        static IEnumerable<Element> Descendants(Element e)
        {
            foreach (var child in ((IElementController)e).LogicalChildren)
            {
                if (child is VisualElement visual && !visual.IsVisible)
                    continue;
                yield return child;
                foreach (var below in Descendants(child))
                    yield return below;
            }
        }

        static string LabelText(Label label)
        {
            return label.FormattedText != null ? label.FormattedText.ToString() : label.Text;
        }

        static bool IsTappable(Element e)
        {
            return e is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();
        }

        static string Placeholder(InputView input)
        {
            var placeholder = input is Entry entry ? entry.Placeholder : input is Editor editor ? editor.Placeholder : null;
            return string.IsNullOrEmpty(placeholder) ? "" : " (placeholder " + Quote(placeholder) + ")";
        }

        static string Source(ImageSource source)
        {
            return source is FileImageSource file ? file.File : source is UriImageSource uri ? uri.Uri?.ToString() : "image";
        }

        static string Quote(string text)
        {
            text = (text ?? "").Replace("\r", "").Replace("\n", " / ");
            return "\"" + (text.Length > 200 ? text.Substring(0, 200) + "..." : text) + "\"";
        }

        /// <summary>
        /// What another app would be asked to do: share, mail, call or view, with the chooser's
        /// title, the address, subject, text and file.
        /// </summary>
        static string Describe(Intent intent)
        {
            var target = intent.Action == Intent.ActionChooser ? intent.GetParcelableExtra(Intent.ExtraIntent) as Intent ?? intent : intent;
            var parts = new List<string>
            {
                target.Action == Intent.ActionSend ? "share" : target.Action == Intent.ActionSendto ? "mail"
                    : target.Action == Intent.ActionDial ? "call" : target.Action == Intent.ActionView ? "view"
                    : target.Action == Android.Bluetooth.BluetoothAdapter.ActionRequestEnable ? "turn Bluetooth on" : target.Action,
            };
            if (target != intent)
                parts.Add("chooser " + Quote(intent.GetStringExtra(Intent.ExtraTitle)));
            if (target.Data != null)
                parts.Add(target.Data.ToString());
            if (target.Type != null)
                parts.Add("type " + target.Type);
            var to = target.GetStringArrayExtra(Intent.ExtraEmail);
            if (to != null)
                parts.Add("to " + string.Join(", ", to));
            if (target.GetStringExtra(Intent.ExtraSubject) != null)
                parts.Add("subject " + Quote(target.GetStringExtra(Intent.ExtraSubject)));
            if (!string.IsNullOrEmpty(target.GetStringExtra(Intent.ExtraText)))
                parts.Add("text " + Quote(target.GetStringExtra(Intent.ExtraText)));
            if (target.GetParcelableExtra(Intent.ExtraStream) != null)
                parts.Add("file " + target.GetParcelableExtra(Intent.ExtraStream));
            return string.Join(", ", parts);
        }
    }
}
