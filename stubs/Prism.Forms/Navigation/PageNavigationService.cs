// Stands in for Prism's PageNavigationService (Prism.Forms): navigation by registered page names, with the navigation hooks.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Prism.Common;
using Prism.Ioc;
using Prism.Mvvm;
using Xamarin.Forms;

namespace Prism.Navigation
{
    /// <summary>
    /// A navigation service bound to one page (the page whose view model received it). The application's own
    /// service is bound to no page and starts from the top page, or sets the main page when there is none.
    /// Failures are written to the error output and not thrown, so an unregistered name does nothing.
    /// </summary>
    public class PageNavigationService : INavigationService
    {
        private readonly IContainerProvider _container;

        public PageNavigationService(IContainerProvider container)
        {
            _container = container;
        }

        /// <summary>The page (or a view inside it) this service belongs to; null for the application's service.</summary>
        public BindableObject View { get; set; }

        /// <summary>The page this service belongs to: the view itself, or the page the view sits in.</summary>
        public Page Page
        {
            get
            {
                Element element = View as Element;
                while (element != null && !(element is Page))
                {
                    element = element.Parent;
                }
                return element as Page;
            }
        }

        public Task NavigateAsync(string name)
        {
            return NavigateAsync(name, null);
        }

        public Task NavigateAsync(string name, INavigationParameters parameters)
        {
            return RunSafe("navigate to '" + name + "'", () => NavigateInternal(name, parameters));
        }

        public Task GoBackAsync()
        {
            return GoBackAsync(null);
        }

        public Task GoBackAsync(INavigationParameters parameters)
        {
            return RunSafe("go back", () => GoBackInternal(parameters));
        }

        internal Task GoBackToRootAsync(INavigationParameters parameters)
        {
            return RunSafe("go back to root", () => GoBackToRootInternal(parameters));
        }

        private static Task RunSafe(string what, Func<Task> action)
        {
            return PageUtilities.RunOnMainThreadAsync(async () =>
            {
                try
                {
                    await action();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("Prism: could not " + what + ": " + e.GetBaseException().Message);
                }
            });
        }

        private static NavigationParameters CopyParameters(INavigationParameters parameters, NavigationMode mode)
        {
            return new NavigationParameters(parameters) { NavigationMode = mode };
        }

        /// <summary>Creates the page registered under <paramref name="name"/> through the container and wires its view model.</summary>
        private Page CreatePage(string name)
        {
            Type pageType = PageNavigationRegistry.GetPageType(name);
            if (pageType == null)
            {
                throw new InvalidOperationException("no page is registered as '" + name + "'");
            }
            var page = (Page)_container.Resolve(pageType);
            if (ViewModelLocator.GetAutowireViewModel(page) == null)
            {
                ViewModelLocator.SetAutowireViewModel(page, true);
            }
            if (page is NavigationPage navigationPage)
            {
                WatchSystemGoBack(navigationPage);
            }
            return page;
        }

        /// <summary>
        /// Name forms: "Name", "A/B" (each pushed on the one before), "../Name" (replaces the current page),
        /// "/A/B/C" (a new main page with the rest pushed on it; the old pages are dropped).
        /// </summary>
        private async Task NavigateInternal(string uri, INavigationParameters parameters)
        {
            if (string.IsNullOrWhiteSpace(uri))
            {
                throw new ArgumentException("empty navigation name");
            }
            bool absolute = uri.StartsWith("/", StringComparison.Ordinal);
            List<string> segments = uri.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            int removeCount = 0;
            while (segments.Count > 0 && segments[0] == "..")
            {
                removeCount++;
                segments.RemoveAt(0);
            }
            if (segments.Count == 0)
            {
                throw new ArgumentException("no page in '" + uri + "'");
            }

            Page current = absolute ? null : (Page ?? PageUtilities.GetTopPage());
            Page fromPage = absolute ? PageUtilities.GetTopPage() : PageUtilities.GetLeaf(current);

            // Pages that "../" drops: the current page and, for each further "../", the page below it.
            var removed = new List<Page>();
            if (removeCount > 0 && fromPage?.Parent is NavigationPage removeFrom)
            {
                List<Page> stack = removeFrom.Navigation.NavigationStack.ToList();
                int index = stack.IndexOf(fromPage);
                for (int i = index; i > index - removeCount && i > 0; i--)
                {
                    removed.Add(stack[i]);
                }
            }

            // The old hierarchy that an absolute name replaces.
            var dropped = new List<Page>();
            if (absolute && Application.Current?.MainPage != null)
            {
                dropped.Add(Application.Current.MainPage);
                dropped.AddRange(PageUtilities.GetModalStack());
            }

            var shown = new List<KeyValuePair<Page, NavigationParameters>>();
            foreach (string segment in segments)
            {
                NavigationParameters segmentParameters = CopyParameters(parameters, NavigationMode.New);
                Page page = CreatePage(segment);
                PageUtilities.OnNavigatingTo(page, segmentParameters);
                if (current == null)
                {
                    if (absolute)
                    {
                        await PopAllModalsAsync();
                    }
                    Application.Current.MainPage = page;
                }
                else
                {
                    await PushAsync(current, page);
                }
                shown.Add(new KeyValuePair<Page, NavigationParameters>(page, segmentParameters));
                current = page;
            }

            foreach (Page page in removed)
            {
                if (page.Parent is NavigationPage navigationPage)
                {
                    navigationPage.Navigation.RemovePage(page);
                }
            }

            // Keys the page left behind adds here reach the last new page.
            if (fromPage != null)
            {
                PageUtilities.OnNavigatedFrom(fromPage, shown[shown.Count - 1].Value);
            }
            foreach (var entry in shown)
            {
                PageUtilities.OnNavigatedTo(entry.Key, entry.Value);
            }

            foreach (Page page in removed)
            {
                PageUtilities.DestroyPage(page);
            }
            foreach (Page page in dropped)
            {
                PageUtilities.DestroyPage(page);
            }
        }

        /// <summary>
        /// Pushes <paramref name="page"/> after <paramref name="current"/>: into the NavigationPage that is or holds it,
        /// else modally.
        /// </summary>
        private static Task PushAsync(Page current, Page page)
        {
            if (current is NavigationPage navigationPage)
            {
                WatchSystemGoBack(navigationPage);
                return navigationPage.PushAsync(page);
            }
            if (current.Parent is NavigationPage parent)
            {
                WatchSystemGoBack(parent);
                return parent.PushAsync(page);
            }
            return Application.Current.MainPage.Navigation.PushModalAsync(page);
        }

        private async Task GoBackInternal(INavigationParameters parameters)
        {
            Page page = PageUtilities.GetLeaf(Page ?? PageUtilities.GetTopPage());
            if (page == null)
            {
                throw new InvalidOperationException("there is no page");
            }
            NavigationParameters backParameters = CopyParameters(parameters, NavigationMode.Back);

            var navigationPage = page.Parent as NavigationPage;
            if (navigationPage != null)
            {
                List<Page> stack = navigationPage.Navigation.NavigationStack.ToList();
                int index = stack.IndexOf(page);
                if (index > 0)
                {
                    Page previous = stack[index - 1];
                    PageUtilities.OnNavigatingTo(previous, backParameters);
                    if (navigationPage.CurrentPage == page)
                    {
                        await OwnPopAsync(() => navigationPage.PopAsync());
                    }
                    else
                    {
                        navigationPage.Navigation.RemovePage(page);
                    }
                    PageUtilities.OnNavigatedFrom(page, backParameters);
                    PageUtilities.OnNavigatedTo(previous, backParameters);
                    PageUtilities.DestroyPage(page);
                    return;
                }
            }

            // A modal page (or the NavigationPage it is the root of) goes back to what lies under it.
            Page modal = (Page)navigationPage ?? page;
            List<Page> modals = PageUtilities.GetModalStack().ToList();
            int modalIndex = modals.IndexOf(modal);
            if (modalIndex < 0)
            {
                throw new InvalidOperationException("there is no page to go back to");
            }
            Page under = PageUtilities.GetLeaf(modalIndex > 0 ? modals[modalIndex - 1] : Application.Current.MainPage);
            PageUtilities.OnNavigatingTo(under, backParameters);
            if (modalIndex == modals.Count - 1)
            {
                await OwnPopAsync(() => Application.Current.MainPage.Navigation.PopModalAsync());
            }
            else
            {
                throw new InvalidOperationException("the page is not the top modal page");
            }
            PageUtilities.OnNavigatedFrom(page, backParameters);
            PageUtilities.OnNavigatedTo(under, backParameters);
            PageUtilities.DestroyPage(modal);
        }

        private async Task GoBackToRootInternal(INavigationParameters parameters)
        {
            Page page = PageUtilities.GetLeaf(Page ?? PageUtilities.GetTopPage());
            var navigationPage = page?.Parent as NavigationPage;
            if (navigationPage == null)
            {
                throw new InvalidOperationException("the page is not in a NavigationPage");
            }
            List<Page> stack = navigationPage.Navigation.NavigationStack.ToList();
            if (stack.Count <= 1)
            {
                return;
            }
            NavigationParameters backParameters = CopyParameters(parameters, NavigationMode.Back);
            Page root = stack[0];
            List<Page> popped = stack.Skip(1).Reverse().ToList();
            PageUtilities.OnNavigatingTo(root, backParameters);
            await OwnPopAsync(() => navigationPage.PopToRootAsync());
            foreach (Page poppedPage in popped)
            {
                PageUtilities.OnNavigatedFrom(poppedPage, backParameters);
            }
            PageUtilities.OnNavigatedTo(root, backParameters);
            foreach (Page poppedPage in popped)
            {
                PageUtilities.DestroyPage(poppedPage);
            }
        }

        private static int _ownPops;
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<NavigationPage, object> _watched =
            new System.Runtime.CompilerServices.ConditionalWeakTable<NavigationPage, object>();

        /// <summary>Runs a pop made by the service itself, so the Popped events it raises are not taken for the back button.</summary>
        private static async Task OwnPopAsync(Func<Task> pop)
        {
            _ownPops++;
            try
            {
                await pop();
            }
            finally
            {
                _ownPops--;
            }
        }

        private static async Task PopAllModalsAsync()
        {
            Page main = Application.Current?.MainPage;
            while (main != null && main.Navigation.ModalStack.Count > 0)
            {
                await OwnPopAsync(() => main.Navigation.PopModalAsync(false));
            }
        }

        /// <summary>
        /// The back button (or any pop not made by the service) pops a page from a NavigationPage: the page
        /// returned to and the popped page get the hooks of a go-back, and the popped page is destroyed.
        /// </summary>
        private static void WatchSystemGoBack(NavigationPage navigationPage)
        {
            lock (_watched)
            {
                if (_watched.TryGetValue(navigationPage, out _))
                {
                    return;
                }
                _watched.Add(navigationPage, null);
            }
            navigationPage.Popped += (sender, e) =>
            {
                if (_ownPops == 0)
                {
                    OnSystemGoBack(e.Page, navigationPage.CurrentPage);
                }
            };
        }

        /// <summary>A modal page popped by the back button (Application.ModalPopped): the same hooks as a go-back.</summary>
        internal static void OnModalPopped(Page modal)
        {
            if (_ownPops == 0)
            {
                OnSystemGoBack(modal, PageUtilities.GetTopPage());
            }
        }

        private static void OnSystemGoBack(Page popped, Page previous)
        {
            try
            {
                var backParameters = new NavigationParameters { NavigationMode = NavigationMode.Back };
                previous = PageUtilities.GetLeaf(previous);
                PageUtilities.OnNavigatingTo(previous, backParameters);
                PageUtilities.OnNavigatedFrom(PageUtilities.GetLeaf(popped), backParameters);
                PageUtilities.OnNavigatedTo(previous, backParameters);
                PageUtilities.DestroyPage(popped);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Prism: going back failed: " + e.GetBaseException().Message);
            }
        }

        /// <summary>The pages on screen as registered names, e.g. "/HoldingPage/MainPage/DiaryPage".</summary>
        internal static string GetNavigationUriPath()
        {
            var path = new StringBuilder();
            Page main = Application.Current?.MainPage;
            if (main == null)
            {
                return string.Empty;
            }
            AppendPath(path, main);
            foreach (Page modal in PageUtilities.GetModalStack())
            {
                AppendPath(path, modal);
            }
            return path.ToString();
        }

        private static void AppendPath(StringBuilder path, Page page)
        {
            path.Append('/').Append(PageNavigationRegistry.GetPageName(page.GetType()));
            if (page is NavigationPage navigationPage)
            {
                foreach (Page child in navigationPage.Navigation.NavigationStack)
                {
                    path.Append('/').Append(PageNavigationRegistry.GetPageName(child.GetType()));
                }
            }
        }
    }

    public static class INavigationServiceExtensions
    {
        /// <summary>Pops every page above the root of the NavigationPage the service's page is in.</summary>
        public static Task GoBackToRootAsync(this INavigationService navigationService, INavigationParameters parameters = null)
        {
            if (navigationService is PageNavigationService pageNavigationService)
            {
                return pageNavigationService.GoBackToRootAsync(parameters);
            }
            return new PageNavigationService(null).GoBackToRootAsync(parameters);
        }

        /// <summary>The current pages as a path of registered names.</summary>
        public static string GetNavigationUriPath(this INavigationService navigationService)
        {
            return PageNavigationService.GetNavigationUriPath();
        }
    }
}
