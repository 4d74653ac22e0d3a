// Stands in for a phone's display and touch input (not an Android API): prints the top page of the Forms app as
// indented text when the UI is idle, and carries out the user's commands on it, read from standard input one per
// line or called as methods by the tests: tap, type, pick, date, time, toggle, back, sensor, push, boot, network,
// wait, quit.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Android.Host
{
    /// <summary>A command the screen cannot carry out (no such element, disabled, bad arguments).</summary>
    public class ScreenException : Exception
    {
        public ScreenException(string message) : base(message)
        {
        }
    }

    public static class Screen
    {
        static readonly object gate = new object();
        static readonly List<string> recentToasts = new List<string>();
        static readonly List<string> allToasts = new List<string>();
        static VisualElement focused;
        static bool installed;

        /// <summary>How long the main thread must stay quiet before the UI counts as idle.</summary>
        public static TimeSpan Quiet { get; set; } = TimeSpan.FromMilliseconds(300);

        /// <summary>The longest a command waits for the UI to become idle.</summary>
        public static TimeSpan IdleTimeout { get; set; } = TimeSpan.FromSeconds(30);

        /// <summary>Every toast shown through the dialogs since the start (or Reset).</summary>
        public static IReadOnlyList<string> Toasts
        {
            get { lock (gate) return allToasts.ToArray(); }
        }

        /// <summary>Hooks the toasts and loading of the dialogs and the HTTP tracking. Called by Forms.Init; idempotent.</summary>
        internal static void Install()
        {
            lock (gate)
            {
                if (installed)
                    return;
                installed = true;
            }
            HttpActivity.Install();
            Acr.UserDialogs.UserDialogs.Platform.OnToast = text =>
            {
                lock (gate)
                {
                    recentToasts.Add(text);
                    allToasts.Add(text);
                }
            };
            // The overlay is part of the screen (LoadingText), printed with it.
            Acr.UserDialogs.UserDialogs.Platform.OnLoading = text => { };
        }

        /// <summary>For tests that start the app again: forgets the pages, dialogs, focus, toasts and loading overlays
        /// (Forms.Init hooks the screen up again).</summary>
        public static void Reset()
        {
            Action reset = () =>
            {
                FormsScreen.Reset();
                PageDialogs.Reset();
                focused = null;
                var platform = Acr.UserDialogs.UserDialogs.Platform;
                for (int i = 0; i < 100 && platform.CurrentProgress != null; i++)
                    platform.CurrentProgress.Hide();
            };
            if (UiThread.HasQuit)
                reset();
            else
                UiThread.Send(reset);
            PlatformTimers.Reset();
            lock (gate)
            {
                recentToasts.Clear();
                allToasts.Clear();
                installed = false;
            }
        }

        // ---- idle ----

        /// <summary>
        /// Runs the UI until it is idle: the main thread quiet for <see cref="Quiet"/>, no HTTP request in flight, no
        /// timer of under a second waiting to fire, and the pages' Appearing sent. False when the timeout came first.
        /// </summary>
        public static bool WaitIdle()
        {
            var watch = Stopwatch.StartNew();
            while (true)
            {
                var left = IdleTimeout - watch.Elapsed;
                if (left <= TimeSpan.Zero)
                    return false;
                if (!UiThread.WaitIdle(Quiet, left))
                    return false;
                if (UiThread.HasQuit)
                    return true;
                if (HttpActivity.InFlight > 0 || PlatformTimers.PendingShort > 0)
                {
                    Thread.Sleep(20);
                    continue;
                }
                bool changed = UiThread.Send(() => FormsScreen.Sync());
                if (!changed)
                    return true;
            }
        }

        // ---- what is shown ----

        /// <summary>The screen as text: the top page, then open dialogs, toasts and loading.</summary>
        public static string Render()
        {
            if (UiThread.HasQuit)
                return "(the app has quit)\n";
            return UiThread.Send(() =>
            {
                var sb = new StringBuilder();
                foreach (var node in Snapshot())
                {
                    sb.Append(' ', node.Depth * 2);
                    sb.Append(node.Text);
                    if (!node.Enabled && node.Tap != null)
                        sb.Append(" [disabled]");
                    sb.Append('\n');
                }
                return sb.ToString();
            });
        }

        /// <summary>The lines on the display (UI thread); full: every row of long lists (as if scrolled).</summary>
        static List<ScreenNode> Snapshot(bool full = false)
        {
            var nodes = new List<ScreenNode>();
            if (FormsScreen.IsShown)
            {
                var top = FormsScreen.Top(out bool isPopup);
                if (top != null)
                    nodes.AddRange(ScreenModel.Build(top, isPopup, full).Nodes);
                else
                    nodes.Add(new ScreenNode { Kind = "title", Text = "=== " + FormsScreen.Activity.GetType().Name + " ===" });
            }
            else
            {
                var activity = AndroidHost.CurrentActivity;
                nodes.Add(new ScreenNode { Kind = "title", Text = activity == null ? "(no activity: the app is closed)" : "=== " + activity.GetType().Name + " ===" });
            }

            if (!FormsScreen.IsShown)
                return nodes;
            var dialogs = PageDialogs.Open.ToList();
            foreach (var dialog in dialogs)
            {
                bool active = dialog == PageDialogs.Top;
                nodes.Add(new ScreenNode { Kind = "dialog", Text = "--- " + dialog.Kind + (string.IsNullOrEmpty(dialog.Title) ? "" : " \"" + ScreenModel.Line(dialog.Title) + "\"") + " ---", Dialog = dialog });
                if (!string.IsNullOrWhiteSpace(dialog.Message))
                    nodes.Add(new ScreenNode { Depth = 1, Kind = "label", Text = ScreenModel.Line(dialog.Message), Dialog = dialog });
                if (dialog.HasField)
                {
                    var field = new ScreenNode { Depth = 1, Kind = "dialog-field", Text = ("[" + ScreenModel.Line(dialog.Placeholder ?? "") + "] " + ScreenModel.Line(dialog.Value)).TrimEnd(), Dialog = dialog };
                    field.Key(dialog.Placeholder);
                    field.Key(dialog.Title);
                    field.Key("prompt");
                    nodes.Add(field);
                }
                foreach (var button in dialog.Buttons)
                {
                    var text = button;
                    var node = new ScreenNode { Depth = 1, Kind = "dialog-button", Text = "(" + ScreenModel.Line(text) + ")", Dialog = dialog };
                    if (active)
                        node.Tap = () => dialog.Answer(text);
                    node.Key(text);
                    nodes.Add(node);
                }
            }

            lock (gate)
            {
                foreach (var toast in recentToasts)
                    nodes.Add(new ScreenNode { Kind = "toast", Text = "toast: " + ScreenModel.Line(toast) });
            }
            string loading = Acr.UserDialogs.UserDialogs.Platform.LoadingText;
            if (loading != null)
                nodes.Add(new ScreenNode { Kind = "loading", Text = loading.Length == 0 ? "loading" : "loading: " + ScreenModel.Line(loading) });
            else if (PageDialogs.Busy.Count > 0)
                nodes.Add(new ScreenNode { Kind = "loading", Text = "loading" });
            return nodes;
        }

        // ---- commands ----

        /// <summary>Taps what shows TEXT: a button, a tappable label, image or frame, a list item, a tab, a menu item,
        /// a dialog button. TEXT is its text, x:Name, AutomationId, the command it is bound to, or its image.</summary>
        public static string Tap(string text)
        {
            return Command(() =>
            {
                var node = Find(text, n => n.Tap != null || n.Kind == "label" || n.Kind == "title", "tappable");
                if (node.Tap == null)
                    throw new ScreenException("\"" + text + "\" is not tappable");
                if (!node.Enabled)
                    throw new ScreenException("\"" + text + "\" is disabled");
                var tap = node.Tap;
                var scroll = node.ScrolledTo;
                UiThread.Post(() =>
                {
                    scroll?.Invoke();
                    tap();
                });
            });
        }

        /// <summary>Types TEXT into the entry, editor, search bar or prompt named FIELD (placeholder, x:Name or the label
        /// before it): it takes focus, its Text is set, and Done is pressed (focus leaves, Completed is raised).</summary>
        public static string Type(string field, string text)
        {
            return Command(() =>
            {
                var node = FindField(field);
                ApplyType(node, text ?? "");
            });
        }

        /// <summary>Chooses ITEM in the picker named PICKER (title, x:Name or the label before it).</summary>
        public static string Pick(string picker, string item)
        {
            return Command(() =>
            {
                var node = Find(picker, n => n.Kind == "picker", "picker");
                CheckEnabled(node, picker);
                var p = (Picker)node.Element;
                var items = p.Items.ToList();
                int index = IndexOf(items, item);
                if (index < 0)
                    throw new ScreenException("picker \"" + picker + "\" has no item \"" + item + "\"");
                UiThread.Post(() =>
                {
                    Focus(p);
                    ((IElementController)p).SetValueFromRenderer(Picker.SelectedIndexProperty, index);
                    Unfocus(p);
                });
            });
        }

        /// <summary>Sets the date picker named PICKER to a date (yyyy-MM-dd).</summary>
        public static string Date(string picker, string date)
        {
            if (!DateTime.TryParseExact(date, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var value))
                throw new ScreenException("date must be yyyy-MM-dd: " + date);
            return Command(() =>
            {
                var node = Find(picker, n => n.Kind == "date", "date picker");
                CheckEnabled(node, picker);
                var p = (DatePicker)node.Element;
                UiThread.Post(() =>
                {
                    Focus(p);
                    ((IElementController)p).SetValueFromRenderer(DatePicker.DateProperty, value.Date);
                    Unfocus(p);
                });
            });
        }

        /// <summary>Sets the time picker named PICKER to a time (HH:mm).</summary>
        public static string Time(string picker, string time)
        {
            if (!DateTime.TryParseExact(time, "HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out var value))
                throw new ScreenException("time must be HH:mm: " + time);
            return Command(() =>
            {
                var node = Find(picker, n => n.Kind == "time", "time picker");
                CheckEnabled(node, picker);
                var p = (TimePicker)node.Element;
                UiThread.Post(() =>
                {
                    Focus(p);
                    ((IElementController)p).SetValueFromRenderer(TimePicker.TimeProperty, value.TimeOfDay);
                    Unfocus(p);
                });
            });
        }

        /// <summary>Flips the switch or check box named SWITCH (x:Name, AutomationId, or the label before it).</summary>
        public static string Toggle(string name)
        {
            return Command(() =>
            {
                var node = Find(name, n => n.Kind == "switch" || n.Kind == "check", "switch");
                CheckEnabled(node, name);
                var element = node.Element;
                UiThread.Post(() =>
                {
                    switch (element)
                    {
                        case Xamarin.Forms.Switch s:
                            ((IElementController)s).SetValueFromRenderer(Xamarin.Forms.Switch.IsToggledProperty, !s.IsToggled);
                            break;
                        case CheckBox c:
                            ((IElementController)c).SetValueFromRenderer(CheckBox.IsCheckedProperty, !c.IsChecked);
                            break;
                        case SwitchCell cell:
                            cell.On = !cell.On;
                            break;
                    }
                });
            });
        }

        /// <summary>The hardware back button: closes an open dialog, else goes to the activity (and so to the pages).</summary>
        public static string Back()
        {
            return Command(() =>
            {
                var dialog = UiThread.Send(() => PageDialogs.Top);
                if (dialog != null)
                    UiThread.Post(() => dialog.Answer(null));
                else
                    AndroidHost.Back();
            }, onUiThread: false);
        }

        public static string SensorSteps(float total)
        {
            return Command(() => AndroidHost.SensorSteps(total), onUiThread: false);
        }

        public static string SensorAccel(float x, float y, float z)
        {
            return Command(() => AndroidHost.SensorAccel(x, y, z), onUiThread: false);
        }

        /// <summary>An FCM message with the given data.</summary>
        public static string Push(IDictionary<string, string> data)
        {
            return Command(() => AndroidHost.Push(data), onUiThread: false);
        }

        public static string Boot()
        {
            return Command(() => AndroidHost.Boot(), onUiThread: false);
        }

        /// <summary>The device's network on or off (AndroidHost.Connected).</summary>
        public static string Network(bool on)
        {
            return Command(() => AndroidHost.Connected = on, onUiThread: false);
        }

        /// <summary>Lets time pass (timers, the app's own delays), then waits for the UI to be idle.</summary>
        public static string Wait(double seconds)
        {
            return Command(() => Thread.Sleep(TimeSpan.FromSeconds(Math.Max(0, seconds))), onUiThread: false);
        }

        /// <summary>The process ends.</summary>
        public static void Quit()
        {
            AndroidHost.Quit();
        }

        /// <summary>Runs one command line (as read from standard input) and returns the screen after it.</summary>
        public static string Execute(string line)
        {
            var words = Split(line);
            if (words.Count == 0)
                return Render();
            string verb = words[0].ToLowerInvariant();
            var args = words.Skip(1).ToList();
            switch (verb)
            {
                case "tap":
                    Need(args, 1, "tap TEXT");
                    return Tap(string.Join(" ", args));
                case "type":
                    Need(args, 1, "type FIELD TEXT");
                    {
                        var split = SplitTarget(args, n => n.Kind == "entry" || n.Kind == "editor" || n.Kind == "search" || n.Kind == "dialog-field", 0);
                        return Type(split.Key, split.Value);
                    }
                case "pick":
                    Need(args, 2, "pick PICKER ITEM");
                    {
                        var split = SplitTarget(args, n => n.Kind == "picker", 1);
                        return Pick(split.Key, split.Value);
                    }
                case "date":
                    Need(args, 2, "date PICKER yyyy-MM-dd");
                    return Date(string.Join(" ", args.Take(args.Count - 1)), args[args.Count - 1]);
                case "time":
                    Need(args, 2, "time PICKER HH:mm");
                    return Time(string.Join(" ", args.Take(args.Count - 1)), args[args.Count - 1]);
                case "toggle":
                    Need(args, 1, "toggle SWITCH");
                    return Toggle(string.Join(" ", args));
                case "back":
                    return Back();
                case "sensor":
                    Need(args, 2, "sensor steps N | sensor accel X Y Z");
                    if (args[0].Equals("steps", StringComparison.OrdinalIgnoreCase))
                        return SensorSteps(Number(args[1]));
                    if (args[0].Equals("accel", StringComparison.OrdinalIgnoreCase))
                    {
                        Need(args, 4, "sensor accel X Y Z");
                        return SensorAccel(Number(args[1]), Number(args[2]), Number(args[3]));
                    }
                    throw new ScreenException("sensor steps N | sensor accel X Y Z");
                case "push":
                    {
                        var data = new Dictionary<string, string>();
                        foreach (var pair in args)
                        {
                            int eq = pair.IndexOf('=');
                            if (eq <= 0)
                                throw new ScreenException("push KEY=VALUE ...");
                            data[pair.Substring(0, eq)] = pair.Substring(eq + 1);
                        }
                        return Push(data);
                    }
                case "boot":
                    return Boot();
                case "network":
                    Need(args, 1, "network on|off");
                    if (args[0] != "on" && args[0] != "off")
                        throw new ScreenException("network on|off");
                    return Network(args[0] == "on");
                case "wait":
                    Need(args, 1, "wait SECONDS");
                    return Wait(Number(args[0]));
                case "screen":
                    WaitIdle();
                    return Render();
                case "quit":
                    Quit();
                    return "";
                default:
                    throw new ScreenException("unknown command \"" + words[0] + "\" (tap, type, pick, date, time, toggle, back, sensor, push, boot, network, wait, quit)");
            }
        }

        /// <summary>The console: prints the screen once idle, then runs each line of input and prints the screen after
        /// it. "quit" or the end of input ends the process.</summary>
        public static void Run(TextReader input, TextWriter output)
        {
            WaitIdle();
            Print(output, Render());
            string line;
            while (!UiThread.HasQuit && (line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#", StringComparison.Ordinal))
                    continue;
                Print(output, "> " + line + "\n");
                try
                {
                    var screen = Execute(line);
                    if (UiThread.HasQuit)
                        break;
                    Print(output, screen);
                }
                catch (ScreenException ex)
                {
                    Print(output, "! " + ex.Message + "\n");
                }
                catch (Exception ex)
                {
                    Print(output, "! " + ex.GetType().Name + ": " + ex.Message + "\n");
                }
            }
            Quit();
        }

        static void Print(TextWriter output, string text)
        {
            output.Write(text);
            output.Flush();
        }

        // ---- the parts of a command ----

        /// <summary>Clears the toasts of the last command (each command starts from an idle UI: the previous one waited), does the action (on the UI thread unless told), waits for
        /// idle and returns the screen.</summary>
        static string Command(Action action, bool onUiThread = true)
        {
            if (UiThread.HasQuit)
                throw new ScreenException("the app has quit");
            lock (gate)
                recentToasts.Clear();
            if (onUiThread)
                UiThread.Send(action);
            else
                action();
            WaitIdle();
            return Render();
        }

        static void CheckEnabled(ScreenNode node, string name)
        {
            if (!node.Enabled)
                throw new ScreenException("\"" + name + "\" is disabled");
        }

        static ScreenNode FindField(string field)
        {
            var node = Find(field, n => n.Kind == "entry" || n.Kind == "editor" || n.Kind == "search" || n.Kind == "dialog-field", "field");
            CheckEnabled(node, field);
            return node;
        }

        static void ApplyType(ScreenNode node, string text)
        {
            if (node.Kind == "dialog-field")
            {
                var dialog = node.Dialog;
                UiThread.Post(() => dialog.Value = dialog.MaxLength >= 0 && text.Length > dialog.MaxLength ? text.Substring(0, dialog.MaxLength) : text);
                return;
            }
            var element = node.Element;
            UiThread.Post(() =>
            {
                switch (element)
                {
                    case Entry entry:
                        Focus(entry);
                        entry.Text = Limit(text, entry.MaxLength);
                        // Done on the keyboard: the entry loses focus, then Completed.
                        Unfocus(entry);
                        ((IEntryController)entry).SendCompleted();
                        break;
                    case Editor editor:
                        Focus(editor);
                        editor.Text = Limit(text, editor.MaxLength);
                        Unfocus(editor);
                        ((IEditorController)editor).SendCompleted();
                        break;
                    case SearchBar search:
                        Focus(search);
                        search.Text = Limit(text, search.MaxLength);
                        ((ISearchBarController)search).OnSearchButtonPressed();
                        Unfocus(search);
                        break;
                    case EntryCell cell:
                        cell.Text = text;
                        ((IEntryCellController)cell).SendCompleted();
                        break;
                }
            });
        }

        static string Limit(string text, int maxLength)
        {
            return maxLength >= 0 && text.Length > maxLength ? text.Substring(0, maxLength) : text;
        }

        static void Focus(VisualElement element)
        {
            if (focused != null && focused != element)
                Unfocus(focused);
            focused = element;
            if (!element.IsFocused)
                ((IElementController)element).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
        }

        static void Unfocus(VisualElement element)
        {
            if (focused == element)
                focused = null;
            if (element.IsFocused)
                ((IElementController)element).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
        }

        /// <summary>The element on the screen that answers to NAME (UI thread). Exact names first, then partial text;
        /// rows of long lists past the printed ones are searched too (the user scrolls to them).</summary>
        static ScreenNode Find(string name, Func<ScreenNode, bool> wanted, string what)
        {
            string key = (name ?? "").Trim();
            var match = key.Length == 0 ? null : Match(Candidates(false, wanted), key) ?? Match(Candidates(true, wanted), key);
            if (match == null)
                throw new ScreenException("no " + what + " \"" + name + "\" on the screen" + (PageDialogs.Top != null ? " (a " + PageDialogs.Top.Kind + " is open)" : ""));
            return match;
        }

        /// <summary>The lines that can answer: a dialog is modal, so while one is open only its own lines.</summary>
        static List<ScreenNode> Candidates(bool full, Func<ScreenNode, bool> wanted)
        {
            var nodes = Snapshot(full);
            var top = PageDialogs.Top;
            if (top != null)
                nodes = nodes.Where(n => n.Dialog == top).ToList();
            return nodes.Where(wanted).ToList();
        }

        static ScreenNode Match(List<ScreenNode> candidates, string key)
        {
            return candidates.FirstOrDefault(n => n.Keys.Any(k => string.Equals(k, key, StringComparison.OrdinalIgnoreCase)) && n.Tap != null)
                ?? candidates.FirstOrDefault(n => n.Keys.Any(k => string.Equals(k, key, StringComparison.OrdinalIgnoreCase)))
                ?? candidates.FirstOrDefault(n => n.Tap != null && n.Keys.Any(k => k.IndexOf(key, StringComparison.OrdinalIgnoreCase) >= 0))
                ?? candidates.FirstOrDefault(n => n.Keys.Any(k => k.IndexOf(key, StringComparison.OrdinalIgnoreCase) >= 0));
        }

        static bool HasMatch(List<ScreenNode> nodes, string key)
        {
            return nodes.Any(n => n.Keys.Any(k => string.Equals(k, key, StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>Splits "FIELD TEXT" words where FIELD is the longest run of leading words that names an element.</summary>
        static KeyValuePair<string, string> SplitTarget(List<string> args, Func<ScreenNode, bool> wanted, int minRest)
        {
            var nodes = UiThread.Send(() => Candidates(true, wanted));
            for (int k = args.Count - minRest; k >= 1; k--)
            {
                var target = string.Join(" ", args.Take(k));
                if (HasMatch(nodes, target))
                    return new KeyValuePair<string, string>(target, string.Join(" ", args.Skip(k)));
            }
            return new KeyValuePair<string, string>(args[0], string.Join(" ", args.Skip(1)));
        }

        static int IndexOf(List<string> items, string item)
        {
            int index = items.FindIndex(i => string.Equals(i?.Trim(), item?.Trim(), StringComparison.OrdinalIgnoreCase));
            if (index < 0)
                index = items.FindIndex(i => i != null && i.IndexOf(item ?? "", StringComparison.OrdinalIgnoreCase) >= 0);
            return index;
        }

        static float Number(string text)
        {
            if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
                throw new ScreenException("not a number: " + text);
            return value;
        }

        static void Need(List<string> args, int count, string usage)
        {
            if (args.Count < count)
                throw new ScreenException("usage: " + usage);
        }

        /// <summary>Words of a command line; "double quotes" keep spaces.</summary>
        static List<string> Split(string line)
        {
            var words = new List<string>();
            var current = new StringBuilder();
            bool quoted = false, any = false;
            foreach (char c in line ?? "")
            {
                if (c == '"')
                {
                    quoted = !quoted;
                    any = true;
                }
                else if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (any)
                        words.Add(current.ToString());
                    current.Clear();
                    any = false;
                }
                else
                {
                    current.Append(c);
                    any = true;
                }
            }
            if (any)
                words.Add(current.ToString());
            return words;
        }
    }

    /// <summary>Counts the HTTP requests in flight (HttpClient's diagnostic events), so idle waits for replies.</summary>
    internal sealed class HttpActivity : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        static int inFlight;
        static bool installed;

        public static int InFlight => Volatile.Read(ref inFlight);

        public static void Install()
        {
            if (installed)
                return;
            installed = true;
            DiagnosticListener.AllListeners.Subscribe(new HttpActivity());
        }

        void IObserver<DiagnosticListener>.OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                listener.Subscribe(this, (name, a, b) => true);
        }

        void IObserver<KeyValuePair<string, object>>.OnNext(KeyValuePair<string, object> value)
        {
            if (value.Key == "System.Net.Http.HttpRequestOut.Start")
                Interlocked.Increment(ref inFlight);
            else if (value.Key == "System.Net.Http.HttpRequestOut.Stop")
                Interlocked.Decrement(ref inFlight);
        }

        void IObserver<DiagnosticListener>.OnCompleted()
        {
        }

        void IObserver<DiagnosticListener>.OnError(Exception error)
        {
        }

        void IObserver<KeyValuePair<string, object>>.OnCompleted()
        {
        }

        void IObserver<KeyValuePair<string, object>>.OnError(Exception error)
        {
        }
    }
}
