// The start (stubs/Phone), a stand-in for the phone a user holds: it starts the app's
// MainLauncher activity on the Android stand-in as the launcher does, with the phone's storage
// under a folder given on the command line, puts a Pluto and a Hydra panel stand-in in range,
// pumps the main thread, prints the screen (Screen.cs) after each change and reads one action a
// line from standard input.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Threading;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.OS;
using Panel;
using Plugin.StoreReview;
using Xamarin.Forms;

namespace Phone
{
    static class Program
    {
        const string Help =
@"Actions, one a line (<t> is a [number] on the screen, or an x:Name/AutomationId; tap and
choose also take the text shown):
  tap <t>            tap a button, a tappable label, image or area, a switch, check box or list item
  type <t> <text>    type into an entry or a dialog's field (replaces its text; also sets a date
                     yyyy-mm-dd, a time hh:mm or a slider's value)
  enter <t>          the keyboard's Enter key in that entry (Completed)
  pick <t> <item>    pick an item of a picker, by its text or number
  choose <t>         choose a list item, as a tap on its row
  toggle <t>         turn a switch or check box over
  answer <text|n>    answer the top dialog or menu (a button's text, an item's text or number) or
                     a snackbar's action
  list <t> <from>    show a long list from its item <from> on
  back               the phone's Back key (closes an open dialog or menu first)
  bluetooth on|off   the phone's Bluetooth setting
  screen             print the screen again
  wait <seconds>     let the app run a while (changes are printed)
  launch             start the app again from the launcher once it has closed
  help, quit
Files for the app's file picker go in <folder>/sdcard/Download.";

        static readonly TimeSpan Quiet = TimeSpan.FromMilliseconds(300);
        static readonly TimeSpan MostSettle = TimeSpan.FromSeconds(5);
        static readonly TimeSpan Tick = TimeSpan.FromMilliseconds(50);
        static readonly Screen screen = new Screen();
        /// <summary>
        /// The panels the user stands next to: one of each family.
        /// </summary>
        static readonly IRemoteDevice[] Panels = { new PlutoPanel(), new HydraPanel() };
        static Handler main;
        static Snapshot shown;

        static int Main(string[] args)
        {
            if (args.Length != 1 || args[0].StartsWith("-"))
            {
                Console.WriteLine("Usage: dotnet run --project stubs/Phone -- <folder>  (the phone's storage lives under <folder>)");
                Console.WriteLine(Help);
                return 2;
            }
            AppProcess.Start(args[0], Panels);
            main = new Handler(Looper.MainLooper);
            CrossStoreReview.Current.StoreReviewPageRequested += id => screen.Note("app store: review page of " + id + " opened");
            var launcher = FindMainLauncher();
            var input = ReadInput();
            Console.WriteLine("Phone storage: " + AndroidHost.StorageRoot + "  (`help` lists the actions)");
            var code = 0;
            try
            {
                AndroidHost.Launch(launcher);
                Print(Settle());
                string line;
                while ((line = WaitForLine(input)) != null)
                {
                    if (Console.IsInputRedirected)
                        Console.WriteLine("> " + line);
                    var words = line.Trim().Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
                    if (words.Length == 0)
                        continue;
                    if (words[0] == "quit")
                        break;
                    // The action goes to what is on the screen now: a list filled again with the
                    // same rows since it was printed shows new rows, not the printed ones.
                    var now = screen.Render();
                    if (now.ToString() == shown.ToString())
                        shown = now;
                    screen.MarkAction();
                    if (Do(words[0].ToLowerInvariant(), words.Length > 1 ? words[1].Trim() : "", launcher))
                        Print(Settle());
                }
            }
            catch (Exception e)
            {
                // What the app left unhandled on its main thread ends it, as on a phone.
                Console.WriteLine("!!! The app has stopped: " + e);
                code = 1;
            }
            // The app's threads end with the phone.
            System.Environment.Exit(code);
            return code;
        }

        /// <summary>
        /// The activity whose [Activity] attribute says MainLauncher, in the assemblies beside the
        /// program that are built against Android.
        /// </summary>
        static Type FindMainLauncher()
        {
            foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                var assembly = AssemblyLoadContext.Default.LoadFromAssemblyName(AssemblyName.GetAssemblyName(file));
                if (!assembly.GetReferencedAssemblies().Any(a => a.Name == typeof(Activity).Assembly.GetName().Name))
                    continue;
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                var launcher = types.FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
                if (launcher != null)
                    return launcher;
            }
            throw new InvalidOperationException("No activity with MainLauncher = true beside the program.");
        }

        static BlockingCollection<string> ReadInput()
        {
            var input = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                    input.Add(line);
                input.CompleteAdding();
            }) { IsBackground = true }.Start();
            return input;
        }

        /// <summary>
        /// Pumps the main thread until a line comes, printing the screen whenever it changes.
        /// </summary>
        static string WaitForLine(BlockingCollection<string> input)
        {
            while (true)
            {
                if (input.TryTake(out var line))
                    return line;
                if (input.IsCompleted)
                    return null;
                AndroidHost.RunUntil(() => input.Count > 0 || input.IsCompleted, TimeSpan.FromMilliseconds(250));
                if (screen.Render().ToString() != shown.ToString())
                    Print(Settle());
            }
        }

        /// <summary>
        /// Pumps until the screen has not changed for a short while (or 5 s have passed).
        /// </summary>
        static Snapshot Settle()
        {
            var start = DateTime.UtcNow;
            var since = start;
            var last = screen.Render();
            while (DateTime.UtcNow - since < Quiet && DateTime.UtcNow - start < MostSettle)
            {
                AndroidHost.RunUntil(() => false, Tick);
                var next = screen.Render();
                if (next.ToString() != last.ToString())
                {
                    last = next;
                    since = DateTime.UtcNow;
                }
            }
            return last;
        }

        static void Print(Snapshot snapshot)
        {
            shown = snapshot;
            Console.WriteLine();
            Console.Write(snapshot);
            if (!Console.IsInputRedirected)
                Console.Write("> ");
        }

        static bool Fail(string message)
        {
            Console.WriteLine("? " + message);
            return false;
        }

        /// <summary>
        /// Runs the user's action as the phone would, on the main thread. True when the screen
        /// is to be printed after it.
        /// </summary>
        static bool Do(string command, string rest, Type launcher)
        {
            var word = rest.Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
            var text = word.Length > 1 ? word[1] : "";
            switch (command)
            {
                case "help":
                    Console.WriteLine(Help);
                    return false;
                case "screen":
                    return true;
                case "back":
                    var menu = AndroidHost.Dialogs.Count == 0 ? AndroidHost.PopupMenus.LastOrDefault() : null;
                    main.Post(menu != null ? menu.Dismiss : AndroidHost.PressBack);
                    return true;
                case "wait":
                    var end = DateTime.UtcNow + TimeSpan.FromSeconds(double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds) ? seconds : 1);
                    while (DateTime.UtcNow < end)
                    {
                        AndroidHost.RunUntil(() => false, Tick);
                        if (screen.Render().ToString() != shown.ToString())
                            Print(Settle());
                    }
                    return false;
                case "launch":
                    if (AndroidHost.CurrentActivity != null)
                        return Fail("the app is running");
                    // After the app ended its process, the launcher starts a new one.
                    if (AndroidHost.ProcessKilled)
                        AppProcess.Start(AndroidHost.StorageRoot, Panels);
                    AndroidHost.Launch(launcher);
                    return true;
                case "answer":
                    return Answer(rest);
                case "bluetooth":
                    AndroidHost.BluetoothOn = rest != "off";
                    Console.WriteLine("(Bluetooth " + (AndroidHost.BluetoothOn ? "on" : "off") + ")");
                    return false;
            }
            if (!new[] { "tap", "choose", "type", "enter", "pick", "toggle", "list" }.Contains(command))
                return Fail("unknown action '" + command + "' (help lists them)");
            var byText = command == "tap" || command == "choose";
            var token = byText ? rest : word.FirstOrDefault() ?? "";
            var target = shown.Find(token, byText);
            if (target == null)
                return Fail("nothing on the screen is '" + token + "'");
            if (target.Field == null && (AndroidHost.Dialogs.Count > 0 || AndroidHost.PopupMenus.Count > 0))
                return Fail("a dialog or menu is open: answer it or press back");
            var element = target.Element;
            if (element is VisualElement visual && !visual.IsEnabled)
                return Fail("it is disabled: nothing happens");
            switch (command)
            {
                case "tap":
                case "choose":
                    return Tap(target, command == "choose");
                case "toggle":
                    return Toggle(element);
                case "type":
                    return Type(target, text);
                case "enter":
                    if (element is Entry entry)
                        main.Post(entry.SendCompleted);
                    else if (element is Editor editor)
                        main.Post(editor.SendCompleted);
                    else if (element is SearchBar search)
                        main.Post(search.OnSearchButtonPressed);
                    else
                        return Fail("not an entry");
                    return true;
                case "pick":
                    if (!(element is Picker picker))
                        return Fail("not a picker");
                    var index = IndexOf(picker.Items, text);
                    if (index < 0)
                        return Fail("the picker has no item '" + text + "'");
                    main.Post(() => picker.SelectedIndex = index);
                    return true;
                default:
                    if (!(element is ListView list) || target.Item != null || !int.TryParse(text, out var first))
                        return Fail("list <list> <first item>");
                    screen.ShowListFrom(list, first);
                    return true;
            }
        }

        /// <summary>
        /// A tap: a list row is chosen (selected, then ItemTapped), a button clicked, a switch or
        /// check box without gestures turned over, else the tap gestures of the element or of
        /// the nearest element around it that has some run.
        /// </summary>
        static bool Tap(Target target, bool listOnly)
        {
            if (target.Item != null)
            {
                var list = (ListView)target.Element;
                if (!target.Cell.IsEnabled)
                    return Fail("the item is disabled: nothing happens");
                main.Post(() => list.NotifyRowTapped(target.Group, target.Index, target.Cell));
                return true;
            }
            if (listOnly)
                return Fail("not a list item");
            if (target.Field != null)
                return Fail("a field: type into it");
            switch (target.Element)
            {
                case Button button:
                    main.Post(button.SendClicked);
                    return true;
                case ImageButton imageButton:
                    main.Post(imageButton.SendClicked);
                    return true;
            }
            for (var element = target.Element; element != null; element = element.Parent)
            {
                if (element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                {
                    main.Post(() =>
                    {
                        foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                            tap.SendTapped(view);
                    });
                    return true;
                }
            }
            if (target.Element is Switch || target.Element is CheckBox)
                return Toggle(target.Element);
            return Fail(target.Element is InputView || target.Element is Picker ? "type or pick instead" : "nothing happens when it is tapped");
        }

        static bool Toggle(Element element)
        {
            if (element is Switch toggle)
                main.Post(() => toggle.IsToggled = !toggle.IsToggled);
            else if (element is CheckBox check)
                main.Post(() => check.IsChecked = !check.IsChecked);
            else
                return Fail("not a switch or check box");
            return true;
        }

        /// <summary>
        /// Typing replaces the text; the keyboard takes no more than the entry's MaxLength.
        /// </summary>
        static bool Type(Target target, string text)
        {
            if (target.Field != null)
            {
                target.Field.Text = text;
                return true;
            }
            var invariant = CultureInfo.InvariantCulture;
            switch (target.Element)
            {
                case InputView input:
                    if (input.MaxLength >= 0 && text.Length > input.MaxLength)
                        text = text.Substring(0, input.MaxLength);
                    main.Post(() => input.Text = text);
                    return true;
                case DatePicker date when DateTime.TryParse(text, invariant, DateTimeStyles.None, out var day):
                    main.Post(() => date.Date = day);
                    return true;
                case TimePicker time when TimeSpan.TryParse(text, invariant, out var clock):
                    main.Post(() => time.Time = clock);
                    return true;
                case Slider slider when double.TryParse(text, NumberStyles.Float, invariant, out var value):
                    main.Post(() => slider.Value = value);
                    return true;
                case Stepper stepper when double.TryParse(text, NumberStyles.Float, invariant, out var steps):
                    main.Post(() => stepper.Value = steps);
                    return true;
                default:
                    return Fail("nothing to type into there (or not a value it takes)");
            }
        }

        /// <summary>
        /// The top dialog's button or item, else the top popup menu's item, else a snackbar's
        /// action.
        /// </summary>
        static bool Answer(string answer)
        {
            var dialog = AndroidHost.Dialogs.LastOrDefault();
            if (dialog != null)
            {
                foreach (var which in new[] { DialogButtonType.Positive, DialogButtonType.Negative, DialogButtonType.Neutral })
                {
                    if (dialog.ButtonText(which) != null && string.Equals(dialog.ButtonText(which), answer, StringComparison.OrdinalIgnoreCase))
                    {
                        main.Post(() => dialog.PerformClick(which));
                        return true;
                    }
                }
                var item = IndexOf(dialog.Items, answer);
                if (item < 0)
                    return Fail("the dialog has no button or item '" + answer + "'");
                main.Post(() => dialog.PerformItemClick(item));
                return true;
            }
            var menu = AndroidHost.PopupMenus.LastOrDefault();
            if (menu != null)
            {
                var titles = Enumerable.Range(0, menu.Menu.Size()).Select(i => menu.Menu.GetItem(i).TitleFormatted.ToString()).ToList();
                var item = IndexOf(titles, answer);
                if (item < 0)
                    return Fail("the menu has no item '" + answer + "'");
                main.Post(() => menu.PerformItemClick(item));
                return true;
            }
            var snackbar = AndroidHost.Snackbars.LastOrDefault(s => string.Equals(s.ActionText, answer, StringComparison.OrdinalIgnoreCase));
            if (snackbar != null)
            {
                main.Post(snackbar.PerformAction);
                return true;
            }
            return Fail("no dialog, menu or snackbar answers '" + answer + "'");
        }

        /// <summary>
        /// The item of that text, else of that number (from 1), else the first that holds the
        /// text; -1 when none.
        /// </summary>
        static int IndexOf(IEnumerable<string> texts, string text)
        {
            var items = texts.ToList();
            var index = items.FindIndex(i => string.Equals(i, text, StringComparison.OrdinalIgnoreCase));
            if (index < 0 && int.TryParse(text, out var number) && number >= 1 && number <= items.Count)
                index = number - 1;
            if (index < 0 && text != "")
                index = items.FindIndex(i => i != null && i.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
            return index;
        }
    }
}
