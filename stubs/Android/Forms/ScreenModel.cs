// Stands in for what Xamarin.Forms.Platform.Android's renderers put on a phone's display: the top page's visible
// elements as text lines (title; labels; entries as "[placeholder] value"; buttons; pickers; switches; list and
// collection items built from their item templates; tappable views), each line knowing what a touch on it does,
// then the open alert, action sheet, prompt, toasts and loading overlay. The screen builds one on the UI thread
// for each print or command.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Builds the screen as a list of ScreenNode lines by walking from the page the user is on
    /// through its views in depth-first order, with Grid children sorted by row, then column. Each
    /// line records its depth, its text, an optional touch action and the keys it answers to: the
    /// text, the x:Name read from name scopes by reflection, the AutomationId, a bound command's
    /// name, and for fields the text of the label just before them. A TapTarget from a view's tap
    /// gestures is passed down so that the text beneath it becomes touchable. Render indents each
    /// line by two spaces per depth.
    /// </summary>
    internal sealed class ScreenNode
    {
        public int Depth;
        public string Kind;
        public string Text;
        public Element Element;
        public Action Tap;
        public bool Enabled = true;
        public readonly List<string> Keys = new List<string>();
        public PageDialog Dialog;
        /// <summary>A list row's: the user scrolls the list down to it (the rows up to it appear) before the touch.</summary>
        public Action ScrolledTo;

        /// <summary>A name the line answers to; a label's trailing colon is optional ("Nome:" answers to "Nome").</summary>
        public void Key(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
                return;
            key = key.Trim();
            Keys.Add(key);
            var bare = key.TrimEnd(':', ' ');
            if (bare.Length > 0 && bare != key)
                Keys.Add(bare);
        }
    }

    /// <summary>A view that reacts to a touch: what the touch does and the names it answers to.</summary>
    internal sealed class TapTarget
    {
        public Action Do;
        public Element Owner;
        public bool Enabled = true;
        public bool Used;
        public bool IsRow;
        public readonly List<string> Keys = new List<string>();
    }

    internal sealed class ScreenModel
    {
        /// <summary>
        /// This fixed count stands in for the rows a list has on screen. On a real device, how many
        /// rows are visible depends on the list's height and on each row's height.
        /// </summary>
        const int VisibleRows = 10;
        const int PrintedRows = 50;
        const int PickerOptionsShown = 12;

        static readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> itemViews = new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();
        static readonly FieldInfo namesField = typeof(NameScope).GetField("_names", BindingFlags.NonPublic | BindingFlags.Instance);
        static readonly MethodInfo getContext = typeof(BindableObject).GetMethod("GetContext", BindingFlags.NonPublic | BindingFlags.Instance);

        public readonly List<ScreenNode> Nodes = new List<ScreenNode>();
        public readonly List<KeyValuePair<ListView, Cell>> VisibleCells = new List<KeyValuePair<ListView, Cell>>();
        public Page Page;
        public string Header;

        readonly Dictionary<object, string> names = new Dictionary<object, string>(ReferenceComparer.Instance);
        readonly Dictionary<ListView, List<Cell>> rowsOf = new Dictionary<ListView, List<Cell>>();
        string labelBefore;
        bool full;

        /// <summary>The lines of the top page. A long list shows its first rows and "… (N more)", unless full.</summary>
        public static ScreenModel Build(Page top, bool isPopup, bool full = false)
        {
            var model = new ScreenModel { Page = top, full = full };
            if (top != null)
                model.VisitPage(top, isPopup);
            return model;
        }

        public string Render()
        {
            var sb = new StringBuilder();
            foreach (var node in Nodes)
            {
                sb.Append(' ', node.Depth * 2);
                sb.Append(node.Text);
                if (!node.Enabled && node.Tap != null)
                    sb.Append(" [disabled]");
                sb.Append('\n');
            }
            return sb.ToString();
        }

        // ---- pages ----

        void VisitPage(Page page, bool isPopup)
        {
            Page leaf = Leaf(page);
            string title = !string.IsNullOrEmpty(leaf.Title) ? leaf.Title : page.Title;
            Header = leaf.GetType().Name;
            Add(0, "title", "=== " + (isPopup ? "popup " : "") + leaf.GetType().Name + (string.IsNullOrEmpty(title) ? "" : " \"" + Line(title) + "\"") + " ===", leaf, null);
            VisitPageBody(page, 1);
        }

        /// <summary>The page the user is on inside navigation, tabbed and flyout pages.</summary>
        public static Page Leaf(Page page)
        {
            while (true)
            {
                switch (page)
                {
                    case NavigationPage nav when nav.CurrentPage != null:
                        page = nav.CurrentPage;
                        continue;
                    case FlyoutPage flyout:
                        if (flyout.IsPresented && flyout.Flyout != null)
                            return flyout.Flyout;
                        if (flyout.Detail == null)
                            return page;
                        page = flyout.Detail;
                        continue;
                    case TabbedPage tabs when tabs.CurrentPage != null:
                        page = tabs.CurrentPage;
                        continue;
                    case CarouselPage carousel when carousel.CurrentPage != null:
                        page = carousel.CurrentPage;
                        continue;
                    default:
                        return page;
                }
            }
        }

        /// <summary>The pages shown, from the outer container to the leaf (for Appearing/Disappearing).</summary>
        public static List<Page> Chain(Page page)
        {
            var list = new List<Page>();
            while (page != null)
            {
                list.Add(page);
                switch (page)
                {
                    case NavigationPage nav:
                        page = nav.CurrentPage;
                        break;
                    case FlyoutPage flyout:
                        if (flyout.IsPresented && flyout.Flyout != null)
                            list.Add(flyout.Flyout);
                        page = flyout.Detail;
                        break;
                    case TabbedPage tabs:
                        page = tabs.CurrentPage;
                        break;
                    case CarouselPage carousel:
                        page = carousel.CurrentPage;
                        break;
                    default:
                        page = null;
                        break;
                }
                if (page != null && list.Contains(page))
                    break;
            }
            return list;
        }

        void VisitPageBody(Page page, int depth)
        {
            CollectNames(page);
            switch (page)
            {
                case NavigationPage nav:
                    if (nav.CurrentPage != null)
                        VisitPageBody(nav.CurrentPage, depth);
                    return;
                case FlyoutPage flyout:
                    if (flyout.IsPresented && flyout.Flyout != null)
                    {
                        VisitPageBody(flyout.Flyout, depth);
                        return;
                    }
                    AddMenuButton(flyout, depth, () => flyout.IsPresented = true);
                    if (flyout.Detail != null)
                        VisitPageBody(flyout.Detail, depth);
                    return;
                case TabbedPage tabs:
                    foreach (var child in tabs.Children)
                    {
                        var tab = child;
                        var node = Add(depth, "tab", "tab: " + Line(tab.Title) + (tab == tabs.CurrentPage ? " *" : ""), tab, () => tabs.CurrentPage = tab);
                        node.Key(tab.Title);
                        node.Key(NameOf(tab));
                        node.Key(tab.AutomationId);
                    }
                    if (tabs.CurrentPage != null)
                        VisitPageBody(tabs.CurrentPage, depth);
                    return;
                case CarouselPage carousel:
                    if (carousel.CurrentPage != null)
                        VisitPageBody(carousel.CurrentPage, depth);
                    return;
            }

            foreach (var item in page.ToolbarItems)
            {
                if (!string.IsNullOrEmpty(item.Text) || item.IconImageSource != null)
                {
                    var menuItem = item;
                    string text = !string.IsNullOrEmpty(item.Text) ? item.Text : SourceName(item.IconImageSource) ?? CommandName(item, MenuItem.CommandProperty) ?? "menu";
                    var node = Add(depth, "toolbar", "menu: (" + Line(text) + ")", item, () => ((IMenuItemController)menuItem).Activate());
                    node.Enabled = ((IMenuItemController)item).IsEnabled;
                    node.Key(text);
                    node.Key(NameOf(item));
                    node.Key(item.AutomationId);
                    node.Key(CommandName(item, MenuItem.CommandProperty));
                }
            }

            if (page is ContentPage content)
            {
                if (content.Content != null)
                    Visit(content.Content, depth, null);
            }
            else
            {
                VisitChildren(page, depth, null);
            }
        }

        void AddMenuButton(Page page, int depth, Action open)
        {
            var node = Add(depth, "tap", "<menu>", page, open);
            node.Key("menu");
        }

        // ---- views ----

        void Visit(Element element, int depth, TapTarget tap)
        {
            if (element == null)
                return;
            if (element is VisualElement visual && !visual.IsVisible && !(visual.IsFocused && (visual is Picker || visual is DatePicker || visual is TimePicker)))
                return;
            CollectNames(element);

            var own = OwnTap(element);
            if (own != null)
            {
                if (tap != null && !tap.Enabled)
                    own.Enabled = false;
                tap = own;
            }

            switch (element)
            {
                case Label label:
                    VisitLabel(label, depth, tap);
                    break;
                case Button button:
                    VisitButton(button, depth);
                    break;
                case ImageButton imageButton:
                    VisitImageButton(imageButton, depth);
                    break;
                case Entry entry:
                    VisitEntry(entry, depth);
                    break;
                case Editor editor:
                    VisitEditor(editor, depth);
                    break;
                case SearchBar search:
                    VisitSearchBar(search, depth);
                    break;
                case Picker picker:
                    VisitPicker(picker, depth);
                    break;
                case DatePicker date:
                    VisitDatePicker(date, depth);
                    break;
                case TimePicker time:
                    VisitTimePicker(time, depth);
                    break;
                case Switch toggle:
                    VisitSwitch(toggle, depth);
                    break;
                case CheckBox check:
                    VisitCheckBox(check, depth);
                    break;
                case Slider slider:
                    AddValue(slider, depth, "slider", slider.Value.ToString("0.##", CultureInfo.InvariantCulture));
                    break;
                case Stepper stepper:
                    AddValue(stepper, depth, "stepper", stepper.Value.ToString("0.##", CultureInfo.InvariantCulture));
                    break;
                case ActivityIndicator indicator:
                    if (indicator.IsRunning)
                        Add(depth, "busy", "(loading…)", indicator, null);
                    break;
                case ProgressBar progress:
                    AddValue(progress, depth, "progress", Math.Round(progress.Progress * 100) + "%");
                    break;
                case ListView list:
                    VisitListView(list, depth, tap);
                    break;
                case ItemsView items:
                    VisitItemsView(items, depth, tap);
                    break;
                case WebView web:
                    VisitWebView(web, depth);
                    break;
                case Cell cell:
                    VisitCell(cell, depth, tap);
                    break;
                default:
                    if (!VisitChildren(element, depth, tap))
                        VisitOtherText(element, depth, tap);
                    break;
            }

            if (own != null && !own.Used)
            {
                // A touchable view with no text of its own: shown by its image, else by its command.
                string key = FirstImageSource(element) ?? own.Keys.FirstOrDefault() ?? element.GetType().Name;
                var node = Add(depth, "tap", "<" + Line(key) + ">", element, own.Do);
                node.Enabled = own.Enabled;
                node.Key(key);
                node.Keys.AddRange(own.Keys);
                own.Used = true;
            }
        }

        bool VisitChildren(Element element, int depth, TapTarget tap)
        {
            var children = ((IElementController)element).LogicalChildren;
            if (children == null || children.Count == 0)
                return false;
            IEnumerable<Element> ordered = children;
            if (element is Grid)
                ordered = children.Select((c, i) => new { c, i })
                    .OrderBy(x => Grid.GetRow(x.c)).ThenBy(x => Grid.GetColumn(x.c)).ThenBy(x => x.i).Select(x => x.c);
            foreach (var child in ordered.ToList())
            {
                if (child is View || child is Cell)
                    Visit(child, depth, tap);
            }
            return true;
        }

        void VisitOtherText(Element element, int depth, TapTarget tap)
        {
            // A chart view (Microcharts): its entries; a rating view: its stars.
            var chart = element.GetType().GetProperty("Chart", BindingFlags.Public | BindingFlags.Instance)?.GetValue(element);
            if (chart?.GetType().GetProperty("Entries")?.GetValue(chart) is IEnumerable entries)
            {
                var parts = new List<string>();
                foreach (var entry in entries)
                {
                    string label = entry.GetType().GetProperty("Label")?.GetValue(entry) as string;
                    string value = entry.GetType().GetProperty("ValueLabel")?.GetValue(entry) as string
                        ?? Convert.ToString(entry.GetType().GetProperty("Value")?.GetValue(entry), CultureInfo.InvariantCulture);
                    parts.Add(((label ?? "") + " " + (value ?? "")).Trim());
                }
                var node = Add(depth, "chart", "chart: " + (parts.Count == 0 ? "(empty)" : string.Join(" | ", parts.Take(31)) + (parts.Count > 31 ? " | …" : "")), element, tap?.Do);
                node.Key(NameOf(element));
                if (tap != null)
                    tap.Used = true;
                return;
            }
            if (element.GetType().Name == "RatingView")
            {
                var value = element.GetType().GetProperty("Value")?.GetValue(element);
                var count = element.GetType().GetProperty("Count")?.GetValue(element);
                AddValue(element, depth, "rating", Convert.ToString(value, CultureInfo.InvariantCulture) + "/" + Convert.ToString(count, CultureInfo.InvariantCulture));
                return;
            }
            var property = element.GetType().GetProperty("Text", BindingFlags.Public | BindingFlags.Instance);
            if (property != null && property.PropertyType == typeof(string) && property.GetIndexParameters().Length == 0)
            {
                var text = property.GetValue(element) as string;
                if (!string.IsNullOrWhiteSpace(text))
                    AddText(element, depth, tap, text);
            }
        }

        void VisitLabel(Label label, int depth, TapTarget tap)
        {
            string text = label.Text;
            if (string.IsNullOrEmpty(text) && label.FormattedText != null)
                text = string.Concat(label.FormattedText.Spans.Select(s => s.Text));
            // Only the tags are removed here, so an entity such as "&amp;" stays as it was typed.
            // On Android, Xamarin.Forms renders HTML label text through Html.FromHtml, which
            // decodes entities.
            if (label.TextType == TextType.Html && text != null)
                text = Regex.Replace(text, "<[^>]+>", "");
            if (string.IsNullOrWhiteSpace(text))
                return;
            AddText(label, depth, tap, text);
        }

        void AddText(Element element, int depth, TapTarget tap, string text)
        {
            text = Line(text);
            ScreenNode node;
            if (tap != null)
            {
                // A list row's lines are marked by the row's "- "; other touchable text shows as <text>.
                node = Add(depth, "tap", tap.IsRow ? text : "<" + text + ">", element, tap.Do);
                node.Enabled = tap.Enabled;
                node.Key(text);
                node.Key(NameOf(element));
                node.Key(element?.AutomationId);
                node.Keys.AddRange(tap.Keys);
                tap.Used = true;
            }
            else
            {
                node = Add(depth, "label", text, element, null);
                node.Key(text);
                node.Key(NameOf(element));
                node.Key(element?.AutomationId);
            }
            labelBefore = text;
        }

        void VisitButton(Button button, int depth)
        {
            string text = button.Text;
            if (string.IsNullOrWhiteSpace(text))
                text = SourceName(button.ImageSource) ?? CommandName(button, Button.CommandProperty) ?? NameOf(button) ?? button.AutomationId ?? "button";
            // Only Clicked is raised here. The Android button renderer also raises Pressed and
            // Released around a touch, so handlers on those events do not run in this stub.
            var node = Add(depth, "button", "(" + Line(text) + ")", button, () => ((IButtonController)button).SendClicked());
            node.Enabled = button.IsEnabled;
            node.Key(text);
            node.Key(NameOf(button));
            node.Key(button.AutomationId);
            node.Key(CommandName(button, Button.CommandProperty));
        }

        void VisitImageButton(ImageButton button, int depth)
        {
            string text = SourceName(button.Source) ?? CommandName(button, ImageButton.CommandProperty) ?? NameOf(button) ?? button.AutomationId ?? "button";
            var node = Add(depth, "button", "(" + Line(text) + ")", button, () => button.SendClicked());
            node.Enabled = button.IsEnabled;
            node.Key(text);
            node.Key(NameOf(button));
            node.Key(button.AutomationId);
            node.Key(CommandName(button, ImageButton.CommandProperty));
        }

        void VisitEntry(Entry entry, int depth)
        {
            string value = entry.Text ?? "";
            if (entry.IsPassword)
                value = new string('*', value.Length);
            var node = AddField(entry, depth, "entry", entry.Placeholder, value);
            node.Enabled = entry.IsEnabled && !entry.IsReadOnly;
        }

        void VisitEditor(Editor editor, int depth)
        {
            var node = AddField(editor, depth, "editor", editor.Placeholder, editor.Text ?? "");
            node.Enabled = editor.IsEnabled && !editor.IsReadOnly;
        }

        void VisitSearchBar(SearchBar search, int depth)
        {
            var node = AddField(search, depth, "search", search.Placeholder, search.Text ?? "");
            node.Enabled = search.IsEnabled && !search.IsReadOnly;
        }

        ScreenNode AddField(Element element, int depth, string kind, string placeholder, string value)
        {
            string name = NameOf(element);
            string shown = !string.IsNullOrEmpty(placeholder) ? placeholder : name ?? element.AutomationId ?? labelBefore ?? kind;
            var node = Add(depth, kind, ("[" + Line(shown) + "] " + Line(value)).TrimEnd(), element, null);
            node.Key(placeholder);
            node.Key(name);
            node.Key(element.AutomationId);
            node.Key(labelBefore);
            return node;
        }

        void VisitPicker(Picker picker, int depth)
        {
            string name = NameOf(picker);
            string title = !string.IsNullOrEmpty(picker.Title) ? picker.Title : name ?? picker.AutomationId ?? labelBefore ?? "picker";
            var items = picker.Items;
            string selected = picker.SelectedIndex >= 0 && picker.SelectedIndex < items.Count ? items[picker.SelectedIndex] : "";
            string options = string.Join(" | ", items.Take(PickerOptionsShown).Select(Line)) + (items.Count > PickerOptionsShown ? " | … (" + items.Count + ")" : "");
            var node = Add(depth, "picker", ("{" + Line(title) + "} " + Line(selected)).TrimEnd() + (items.Count > 0 ? "  ‹" + options + "›" : ""), picker, null);
            node.Enabled = picker.IsEnabled;
            node.Key(picker.Title);
            node.Key(name);
            node.Key(picker.AutomationId);
            node.Key(labelBefore);
        }

        void VisitDatePicker(DatePicker date, int depth)
        {
            // The date always prints as year-month-day, and DatePicker.Format is ignored. That
            // property defaults to "d", and the real picker shows the date in that format for the
            // current culture.
            var node = AddValue(date, depth, "date", date.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            node.Enabled = date.IsEnabled;
        }

        void VisitTimePicker(TimePicker time, int depth)
        {
            // The time always prints as 24-hour "HH:mm", and TimePicker.Format is ignored. That
            // property defaults to "t", the culture's short time, which the real picker uses.
            var node = AddValue(time, depth, "time", new DateTime(2000, 1, 1).Add(time.Time).ToString("HH:mm", CultureInfo.InvariantCulture));
            node.Enabled = time.IsEnabled;
        }

        void VisitSwitch(Switch toggle, int depth)
        {
            var node = AddValue(toggle, depth, "switch", toggle.IsToggled ? "on" : "off");
            node.Enabled = toggle.IsEnabled;
        }

        void VisitCheckBox(CheckBox check, int depth)
        {
            var node = AddValue(check, depth, "check", check.IsChecked ? "checked" : "unchecked");
            node.Enabled = check.IsEnabled;
        }

        ScreenNode AddValue(Element element, int depth, string kind, string value)
        {
            string name = NameOf(element);
            string shown = name ?? element.AutomationId ?? labelBefore ?? kind;
            var node = Add(depth, kind, "{" + Line(shown) + "} " + value, element, null);
            node.Key(name);
            node.Key(element.AutomationId);
            node.Key(labelBefore);
            node.Key(kind);
            return node;
        }

        void VisitWebView(WebView web, int depth)
        {
            string source = null;
            if (web.Source is UrlWebViewSource url)
                source = url.Url;
            else if (web.Source is HtmlWebViewSource html)
                source = "html";
            var uri = web.GetType().GetProperty("Uri", BindingFlags.Public | BindingFlags.Instance);
            if (uri != null && uri.PropertyType == typeof(string))
                source = (uri.GetValue(web) as string) ?? source;
            var node = Add(depth, "web", "web: " + Line(source ?? ""), web, null);
            node.Key(NameOf(web));
        }

        // ---- lists ----

        void VisitListView(ListView list, int depth, TapTarget tap)
        {
            var controller = (IListViewController)list;
            VisitHeaderFooter(controller.HeaderElement, list.Header, depth, tap);
            if (list.IsRefreshing)
                Add(depth, "busy", "(refreshing…)", list, null);

            var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            int shown = 0;
            if (list.IsGroupingEnabled)
            {
                for (int g = 0; g < items.Count; g++)
                {
                    var group = items.GetGroup(g);
                    if (group.HeaderContent != null)
                        VisitCell(group.HeaderContent, depth, tap);
                    for (int i = 0; i < group.Count; i++)
                    {
                        if (More(group.Count - i, shown, depth))
                            break;
                        int groupIndex = g, inGroup = i;
                        var cell = group[i];
                        VisitRow(list, cell, depth, RowTap(cell, () => controller.NotifyRowTapped(groupIndex, inGroup, cell)), ref shown);
                    }
                }
            }
            else
            {
                for (int i = 0; i < items.Count; i++)
                {
                    if (More(items.Count - i, shown, depth))
                        break;
                    int index = i;
                    var cell = items[i];
                    VisitRow(list, cell, depth, RowTap(cell, () => controller.NotifyRowTapped(index, cell)), ref shown);
                }
            }
            VisitHeaderFooter(controller.FooterElement, list.Footer, depth, tap);
        }

        /// <summary>Past the rows printed: one "… (N more)" line instead of the rest.</summary>
        bool More(int left, int shown, int depth)
        {
            if (full || shown < PrintedRows)
                return false;
            Add(depth, "more", "… (" + left + " more)", null, null);
            return true;
        }

        static TapTarget RowTap(Cell cell, Action tapped)
        {
            var target = new TapTarget { Do = tapped, Owner = cell, Enabled = cell.IsEnabled, IsRow = true };
            return target;
        }

        void VisitRow(ListView list, Cell cell, int depth, TapTarget rowTap, ref int shown)
        {
            if (cell == null)
                return;
            if (shown < VisibleRows)
                VisibleCells.Add(new KeyValuePair<ListView, Cell>(list, cell));
            shown++;
            int first = Nodes.Count;
            VisitCell(cell, depth + 1, rowTap);
            MarkRow(first, depth, rowTap, cell.BindingContext, cell);
            if (!rowsOf.TryGetValue(list, out var rows))
                rowsOf[list] = rows = new List<Cell>();
            rows.Add(cell);
            var upTo = rows.ToArray();
            Action scroll = () => FormsScreen.ScrollTo(list, upTo);
            for (int i = first; i < Nodes.Count; i++)
                if (Nodes[i].Tap == rowTap.Do)
                    Nodes[i].ScrolledTo = scroll;
        }

        void MarkRow(int first, int depth, TapTarget rowTap, object item, Element element)
        {
            if (Nodes.Count == first)
            {
                var node = Add(depth + 1, "tap", Line(item?.ToString() ?? "item"), element, rowTap.Do);
                node.Enabled = rowTap.Enabled;
                node.Key(item?.ToString());
            }
            var head = Nodes[first];
            head.Depth = depth;
            head.Text = "- " + head.Text;
        }

        void VisitCell(Cell cell, int depth, TapTarget tap)
        {
            CollectNames(cell);
            switch (cell)
            {
                case ViewCell viewCell:
                    if (viewCell.View != null)
                        Visit(viewCell.View, depth, tap);
                    break;
                case SwitchCell switchCell:
                    {
                        var node = Add(depth, "switch", "{" + Line(switchCell.Text ?? "switch") + "} " + (switchCell.On ? "on" : "off"), switchCell, null);
                        node.Key(switchCell.Text);
                        node.Key(NameOf(switchCell));
                        break;
                    }
                case EntryCell entryCell:
                    {
                        string shown = !string.IsNullOrEmpty(entryCell.Placeholder) ? entryCell.Placeholder : entryCell.Label ?? "entry";
                        if (!string.IsNullOrEmpty(entryCell.Label))
                            AddText(entryCell, depth, null, entryCell.Label);
                        var node = Add(depth, "entry", ("[" + Line(shown) + "] " + Line(entryCell.Text ?? "")).TrimEnd(), entryCell, null);
                        node.Key(entryCell.Placeholder);
                        node.Key(entryCell.Label);
                        node.Key(NameOf(entryCell));
                        break;
                    }
                case TextCell textCell:
                    if (!string.IsNullOrWhiteSpace(textCell.Text))
                        AddText(textCell, depth, tap, textCell.Text);
                    if (!string.IsNullOrWhiteSpace(textCell.Detail))
                        AddText(textCell, depth, tap, textCell.Detail);
                    break;
            }
        }

        void VisitHeaderFooter(Element element, object value, int depth, TapTarget tap)
        {
            if (element != null)
                Visit(element, depth, tap);
            else if (value is string text && !string.IsNullOrWhiteSpace(text))
                AddText(null, depth, tap, text);
        }

        void VisitItemsView(ItemsView view, int depth, TapTarget tap)
        {
            var structured = view as StructuredItemsView;
            if (structured != null)
                VisitHeaderFooterObject(view, structured.Header, structured.HeaderTemplate, depth, tap);

            var items = new List<object>();
            if (view.ItemsSource != null)
                items.AddRange(view.ItemsSource.Cast<object>());
            if (view is CarouselView carousel)
            {
                var current = carousel.CurrentItem ?? items.FirstOrDefault();
                items = current == null ? new List<object>() : new List<object> { current };
            }

            if (items.Count == 0)
            {
                VisitHeaderFooterObject(view, view.EmptyView, view.EmptyViewTemplate, depth, tap);
            }
            else
            {
                var selectable = view as SelectableItemsView;
                int shown = 0;
                foreach (var item in items)
                {
                    if (More(items.Count - shown, shown, depth))
                        break;
                    shown++;
                    var itemView = ItemView(view, item);
                    TapTarget rowTap = tap;
                    if (selectable != null && selectable.SelectionMode != SelectionMode.None)
                    {
                        var selected = item;
                        rowTap = new TapTarget { Do = () => Select(selectable, selected), Owner = view, IsRow = true };
                    }
                    int first = Nodes.Count;
                    if (itemView != null)
                        Visit(itemView, depth + 1, rowTap);
                    else
                        AddText(null, depth + 1, rowTap, item?.ToString() ?? "");
                    if (rowTap != null && rowTap != tap)
                        MarkRow(first, depth, rowTap, item, view);
                    else if (Nodes.Count > first)
                    {
                        Nodes[first].Depth = depth;
                        Nodes[first].Text = "- " + Nodes[first].Text;
                    }
                }
            }

            if (structured != null)
                VisitHeaderFooterObject(view, structured.Footer, structured.FooterTemplate, depth, tap);
        }

        static void Select(SelectableItemsView view, object item)
        {
            if (view.SelectionMode == SelectionMode.Multiple)
            {
                if (view.SelectedItems.Contains(item))
                    view.SelectedItems.Remove(item);
                else
                    view.SelectedItems.Add(item);
            }
            else
            {
                view.SelectedItem = item;
            }
        }

        void VisitHeaderFooterObject(ItemsView owner, object value, DataTemplate template, int depth, TapTarget tap)
        {
            if (value == null && template == null)
                return;
            if (value is View view)
            {
                if (view.Parent == null)
                    view.Parent = owner;
                Visit(view, depth, tap);
                return;
            }
            if (template != null)
            {
                var created = ItemView(owner, value ?? template);
                if (created != null)
                    Visit(created, depth, tap);
                return;
            }
            if (value is string text && !string.IsNullOrWhiteSpace(text))
                AddText(null, depth, tap, text);
        }

        /// <summary>The view built from the item template for an item (kept, so state typed into it stays).</summary>
        static View ItemView(ItemsView owner, object item)
        {
            // One view is built per item and kept for as long as the ItemsView lives, so each item
            // keeps its own view. The Android CollectionView renderer recycles item views through
            // RecyclerView, which rebinds a view to another item as the list scrolls.
            var cache = itemViews.GetOrCreateValue(owner);
            var key = item ?? owner;
            if (cache.TryGetValue(key, out var existing) && existing.BindingContext == item)
                return existing;
            DataTemplate template = owner.ItemTemplate;
            if (template is DataTemplateSelector selector)
                template = selector.SelectTemplate(item, owner);
            if (template == null)
                return null;
            var content = template.CreateContent();
            View view = content as View ?? (content as ViewCell)?.View;
            if (view == null)
                return null;
            view.BindingContext = item;
            view.Parent = owner;
            cache[key] = view;
            return view;
        }

        // ---- taps ----

        TapTarget OwnTap(Element element)
        {
            if (!(element is View view) || element is Button || element is ImageButton)
                return null;
            var taps = view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
            if (taps.Count == 0)
                return null;
            var target = new TapTarget
            {
                Owner = view,
                Enabled = view.IsEnabled,
                Do = () =>
                {
                    // A touch here fires every TapGestureRecognizer on the view, whatever its
                    // NumberOfTapsRequired. On a device, a single tap fires only the recognizers
                    // that require one tap.
                    foreach (var t in taps)
                        t.SendTapped(view);
                },
            };
            foreach (var t in taps)
            {
                target.Keys.Add(CommandName(t, TapGestureRecognizer.CommandProperty));
                target.Keys.Add(HandlerName(t));
            }
            target.Keys.Add(NameOf(view));
            target.Keys.Add(view.AutomationId);
            target.Keys.RemoveAll(string.IsNullOrWhiteSpace);
            return target;
        }

        static string HandlerName(TapGestureRecognizer recognizer)
        {
            var field = typeof(TapGestureRecognizer).GetField("Tapped", BindingFlags.NonPublic | BindingFlags.Instance);
            var handler = field?.GetValue(recognizer) as Delegate;
            var method = handler?.GetInvocationList().FirstOrDefault()?.Method;
            if (method == null || method.Name.Contains("<"))
                return null;
            return method.Name;
        }

        /// <summary>The name of the view-model member a command property is bound to.</summary>
        public static string CommandName(BindableObject target, BindableProperty property)
        {
            try
            {
                var context = getContext?.Invoke(target, new object[] { property });
                var binding = context?.GetType().GetField("Binding")?.GetValue(context) as BindingBase;
                if (binding is Binding plain && !string.IsNullOrEmpty(plain.Path) && plain.Path != ".")
                    return LastPathPart(plain.Path);
                if (binding != null)
                {
                    var handlers = binding.GetType().GetField("_handlers", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(binding) as Array;
                    if (handlers != null && handlers.Length > 0)
                    {
                        var last = handlers.GetValue(handlers.Length - 1);
                        var name = last?.GetType().GetField("PropertyName", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(last) as string
                            ?? last?.GetType().GetProperty("PropertyName", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(last) as string;
                        if (!string.IsNullOrEmpty(name))
                            return name;
                    }
                }
                var command = target.GetValue(property) as ICommand;
                var source = target.BindingContext;
                if (command != null && source != null)
                {
                    foreach (var p in source.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                    {
                        if (!typeof(ICommand).IsAssignableFrom(p.PropertyType) || p.GetIndexParameters().Length > 0)
                            continue;
                        try
                        {
                            if (ReferenceEquals(p.GetValue(source), command))
                                return p.Name;
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        static string LastPathPart(string path)
        {
            int dot = path.LastIndexOf('.');
            return dot >= 0 ? path.Substring(dot + 1) : path;
        }

        static string FirstImageSource(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return null;
            var name = SourceName(SourceOf(element));
            if (name != null)
                return name;
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                name = FirstImageSource(child);
                if (name != null)
                    return name;
            }
            return null;
        }

        static ImageSource SourceOf(Element element)
        {
            if (element is Image image)
                return image.Source;
            var property = element.GetType().GetProperty("Source", BindingFlags.Public | BindingFlags.Instance);
            if (property != null && typeof(ImageSource).IsAssignableFrom(property.PropertyType))
                return property.GetValue(element) as ImageSource;
            return null;
        }

        public static string SourceName(ImageSource source)
        {
            switch (source)
            {
                case FileImageSource file when !string.IsNullOrEmpty(file.File):
                    return file.File;
                case UriImageSource uri when uri.Uri != null:
                    return uri.Uri.ToString();
                default:
                    return null;
            }
        }

        // ---- names ----

        void CollectNames(Element element)
        {
            if (namesField == null || element == null)
                return;
            if (NameScope.GetNameScope(element) is NameScope scope && namesField.GetValue(scope) is Dictionary<string, object> map)
            {
                foreach (var pair in map)
                {
                    if (pair.Value != null && !names.ContainsKey(pair.Value))
                        names[pair.Value] = pair.Key;
                }
            }
        }

        string NameOf(Element element)
        {
            if (element == null)
                return null;
            return names.TryGetValue(element, out var name) ? name : null;
        }

        // ---- helpers ----

        ScreenNode Add(int depth, string kind, string text, Element element, Action tap)
        {
            var node = new ScreenNode { Depth = depth, Kind = kind, Text = text, Element = element, Tap = tap };
            Nodes.Add(node);
            return node;
        }

        public static string Line(string text)
        {
            if (text == null)
                return "";
            return Regex.Replace(text.Trim(), @"\s*\r?\n\s*", " / ");
        }

        sealed class ReferenceComparer : IEqualityComparer<object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();

            public new bool Equals(object x, object y) => ReferenceEquals(x, y);

            public int GetHashCode(object obj) => RuntimeHelpers.GetHashCode(obj);
        }
    }
}
