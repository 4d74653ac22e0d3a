// Stands in for the part of Xamarin.Forms.Platform.Android that puts pages on the display (its Platform and page
// renderers): which page is on top (a Rg.Plugins.Popup popup, else the top modal, else the main page with its
// navigation, tab and flyout pages), pages made platform-enabled so their dialogs are raised, Appearing and
// Disappearing sent as pages come and go (a pushed page has had Appearing before its push completes, as when a
// phone's page transition ends), the first rows of a list sent ItemAppearing as they are shown, and a picker's
// dialog opened by Focus(), hidden picker or not.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Android.Host;

namespace Xamarin.Forms.Platform.Android
{
    internal static class FormsScreen
    {
        static readonly List<Page> shown = new List<Page>();
        static readonly ConditionalWeakTable<ListView, HashSet<object>> appearedRows = new ConditionalWeakTable<ListView, HashSet<object>>();
        static readonly ConditionalWeakTable<Application, object> hooked = new ConditionalWeakTable<Application, object>();
        static readonly ConditionalWeakTable<NavigationPage, object> hookedNavigation = new ConditionalWeakTable<NavigationPage, object>();
        static readonly ConditionalWeakTable<VisualElement, object> hookedPickers = new ConditionalWeakTable<VisualElement, object>();
        static FormsAppCompatActivity activity;
        static Application application;
        static bool syncPosted;

        public static FormsAppCompatActivity Activity => activity;

        public static Application Application => application;

        /// <summary>LoadApplication: the activity now shows this app.</summary>
        public static void Attach(FormsAppCompatActivity host, Application app)
        {
            activity = host;
            application = app;
            if (!hooked.TryGetValue(app, out _))
            {
                hooked.Add(app, null);
                app.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == nameof(Application.MainPage))
                        RequestSync();
                };
                app.ModalPushed += (s, e) => RequestSync();
                app.ModalPopped += (s, e) => RequestSync();
                app.DescendantAdded += (s, e) =>
                {
                    if (e.Element is Page)
                        RequestSync();
                };
                app.DescendantRemoved += (s, e) =>
                {
                    if (e.Element is Page)
                        RequestSync();
                };
            }
            HookPopups();
            RequestSync();
        }

        static bool popupsHooked;

        /// <summary>Rg.Plugins.Popup's PopupNavigationImpl.StackChanged: the screen follows popups as they come and go.</summary>
        static void HookPopups()
        {
            if (popupsHooked)
                return;
            try
            {
                var instance = PopupNavigationType()?.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static)?.GetValue(null);
                var changed = instance?.GetType().GetEvent("StackChanged");
                if (changed == null)
                    return;
                changed.AddEventHandler(instance, new EventHandler((s, e) => RequestSync()));
                popupsHooked = true;
            }
            catch (Exception)
            {
            }
        }

        public static void Reset()
        {
            activity = null;
            application = null;
            shown.Clear();
            syncPosted = false;
        }

        /// <summary>Whether the Forms activity is the one on the display.</summary>
        public static bool IsShown => activity != null && application != null && !activity.IsFinishing && AndroidHost.CurrentActivity == activity;

        static void RequestSync()
        {
            if (syncPosted)
                return;
            syncPosted = true;
            UiThread.Post(() =>
            {
                syncPosted = false;
                Sync();
            });
        }

        /// <summary>The page on top and whether it is a popup. UI thread.</summary>
        public static Page Top(out bool isPopup)
        {
            isPopup = false;
            if (application == null)
                return null;
            var popups = Popups();
            if (popups.Count > 0)
            {
                isPopup = true;
                return popups[popups.Count - 1];
            }
            var modals = application.NavigationProxy.ModalStack;
            if (modals.Count > 0)
                return modals[modals.Count - 1];
            return application.MainPage;
        }

        /// <summary>Rg.Plugins.Popup's stack (PopupNavigation.Instance.PopupStack), when the app uses popups.</summary>
        public static IList<Page> Popups()
        {
            var type = PopupNavigationType();
            if (type == null)
                return new List<Page>();
            try
            {
                var instance = type.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static)?.GetValue(null);
                if (instance == null)
                    return new List<Page>();
                var property = instance.GetType().GetProperty("PopupStack", BindingFlags.Public | BindingFlags.Instance)
                    ?? instance.GetType().GetInterfaces().Select(i => i.GetProperty("PopupStack")).FirstOrDefault(p => p != null);
                return (property?.GetValue(instance) as IEnumerable)?.OfType<Page>().ToList() ?? new List<Page>();
            }
            catch (Exception)
            {
                return new List<Page>();
            }
        }

        static Type popupNavigationType;

        static Type PopupNavigationType()
        {
            if (popupNavigationType != null)
                return popupNavigationType;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.GetName().Name != "Rg.Plugins.Popup")
                    continue;
                popupNavigationType = assembly.GetType("Rg.Plugins.Popup.Services.PopupNavigation");
                if (popupNavigationType != null)
                    break;
            }
            return popupNavigationType;
        }

        /// <summary>
        /// Brings the platform in line with the pages: every page is platform-enabled, the pages on the display
        /// have had Appearing and those gone Disappearing, the first rows of the lists shown ItemAppearing.
        /// True when something was sent (the app may react, so the screen waits again). UI thread.
        /// </summary>
        public static bool Sync()
        {
            if (application == null)
                return false;
            bool changed = false;
            foreach (var page in AllPages())
            {
                ((IVisualElementController)page).IsPlatformEnabled = true;
                if (page is NavigationPage navigation)
                    HookPushes(navigation);
                HookPickers(page);
            }

            var displayed = new List<Page>();
            if (IsShown)
            {
                var modals = application.NavigationProxy.ModalStack;
                var basePage = modals.Count > 0 ? modals[modals.Count - 1] : application.MainPage;
                if (basePage != null)
                    displayed.AddRange(ScreenModel.Chain(basePage));
                foreach (var popup in Popups())
                    displayed.AddRange(ScreenModel.Chain(popup));
            }

            for (int i = shown.Count - 1; i >= 0; i--)
            {
                var page = shown[i];
                if (displayed.Contains(page))
                    continue;
                shown.RemoveAt(i);
                Safe(() => ((IPageController)page).SendDisappearing());
                changed = true;
            }
            foreach (var page in displayed)
            {
                if (shown.Contains(page))
                    continue;
                shown.Add(page);
                Safe(() => ((IPageController)page).SendAppearing());
                changed = true;
            }

            if (IsShown)
            {
                var top = Top(out bool isPopup);
                var model = ScreenModel.Build(top, isPopup);
                foreach (var pair in model.VisibleCells)
                {
                    if (!FirstAppearance(pair.Key, pair.Value))
                        continue;
                    var list = pair.Key;
                    var cell = pair.Value;
                    Safe(() =>
                    {
                        cell.SendAppearing();
                        ((IListViewController)list).SendCellAppearing(cell);
                    });
                    changed = true;
                }
            }
            return changed;
        }

        /// <summary>
        /// Whether the row is shown for the first time: rows are told apart by their item, as a list that recycles
        /// its cells (CachingStrategy RecycleElement) makes new cells each time it is laid out.
        /// </summary>
        static bool FirstAppearance(ListView list, Cell cell)
        {
            var rows = appearedRows.GetValue(list, l => new HashSet<object>(ReferenceEqualityComparer.Instance));
            return rows.Add(cell.BindingContext ?? cell);
        }

        /// <summary>The list scrolled down to a row: the rows up to it that had not appeared yet get ItemAppearing. UI thread.</summary>
        public static void ScrollTo(ListView list, IEnumerable<Cell> rows)
        {
            foreach (var cell in rows)
            {
                if (!FirstAppearance(list, cell))
                    continue;
                Safe(() =>
                {
                    cell.SendAppearing();
                    ((IListViewController)list).SendCellAppearing(cell);
                });
            }
        }

        /// <summary>Every page the app holds: main page with its navigation stacks and children, modals, popups.</summary>
        static IEnumerable<Page> AllPages()
        {
            var roots = new List<Page>();
            if (application.MainPage != null)
                roots.Add(application.MainPage);
            roots.AddRange(application.NavigationProxy.ModalStack);
            roots.AddRange(Popups());
            var seen = new HashSet<Page>();
            var stack = new Stack<Page>(roots);
            while (stack.Count > 0)
            {
                var page = stack.Pop();
                if (page == null || !seen.Add(page))
                    continue;
                yield return page;
                foreach (var child in ((IElementController)page).LogicalChildren.OfType<Page>())
                    stack.Push(child);
                if (page is NavigationPage nav)
                    foreach (var p in nav.Navigation.NavigationStack)
                        stack.Push(p);
            }
        }

        /// <summary>
        /// The navigation renderer's push: the new page is shown (Appearing sent) once the UI thread's queue has run,
        /// and only then does PushAsync complete, as a phone's push ends after its page transition.
        /// </summary>
        static void HookPushes(NavigationPage navigation)
        {
            if (hookedNavigation.TryGetValue(navigation, out _))
                return;
            hookedNavigation.Add(navigation, null);
            ((INavigationPageController)navigation).PushRequested += (s, e) =>
            {
                var shown = new TaskCompletionSource<bool>();
                UiThread.Post(() =>
                {
                    Safe(() => Sync());
                    shown.SetResult(true);
                });
                e.Task = shown.Task;
            };
        }

        /// <summary>
        /// The picker renderers' Focus(): the picker's dialog opens (the picker is focused, and shown on the screen
        /// even when the picker itself is hidden) until an item is picked; Unfocus() closes it.
        /// </summary>
        static void HookPickers(Element element)
        {
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                if ((child is Picker || child is DatePicker || child is TimePicker) && !hookedPickers.TryGetValue((VisualElement)child, out _))
                {
                    var picker = (VisualElement)child;
                    hookedPickers.Add(picker, null);
                    ((IVisualElementController)picker).FocusChangeRequested += (s, e) =>
                    {
                        ((IElementController)picker).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, e.Focus);
                        e.Result = true;
                        RequestSync();
                    };
                }
                if (!(child is Page))
                    HookPickers(child);
            }
        }

        static void Safe(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                AndroidHost.ReportCrash(ex);
            }
        }
    }
}
