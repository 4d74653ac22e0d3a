// Stands in for Prism's page helpers (Prism.Forms): the hooks on a page and its view model, the current page, the main thread.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism.Common
{
    internal static class PageUtilities
    {
        /// <summary>Calls <paramref name="action"/> on the page (or view) and on its BindingContext, for each that implements <typeparamref name="T"/>.</summary>
        public static void InvokeViewAndViewModelAction<T>(object view, Action<T> action) where T : class
        {
            if (view == null)
            {
                return;
            }
            if (view is T viewAsT)
            {
                action(viewAsT);
            }
            if (view is BindableObject bindable && bindable.BindingContext is T viewModelAsT && !ReferenceEquals(bindable.BindingContext, view))
            {
                action(viewModelAsT);
            }
        }

        public static void OnNavigatingTo(Page page, INavigationParameters parameters)
        {
            InvokeViewAndViewModelAction<INavigatingAware>(page, v => v.OnNavigatingTo(parameters));
        }

        public static void OnNavigatedTo(Page page, INavigationParameters parameters)
        {
            InvokeViewAndViewModelAction<INavigatedAware>(page, v => v.OnNavigatedTo(parameters));
        }

        public static void OnNavigatedFrom(Page page, INavigationParameters parameters)
        {
            InvokeViewAndViewModelAction<INavigatedAware>(page, v => v.OnNavigatedFrom(parameters));
        }

        /// <summary>Destroys a dropped page and its view model; a NavigationPage's pages go first, top down.</summary>
        public static void DestroyPage(Page page)
        {
            if (page == null)
            {
                return;
            }
            if (page is NavigationPage navigationPage)
            {
                foreach (Page child in navigationPage.Navigation.NavigationStack.Reverse().ToList())
                {
                    DestroyPage(child);
                }
            }
            InvokeViewAndViewModelAction<IDestructible>(page, v => v.Destroy());
        }

        /// <summary>The page a user sees inside <paramref name="page"/>: a NavigationPage's current page, else the page itself.</summary>
        public static Page GetLeaf(Page page)
        {
            while (page is NavigationPage navigationPage && navigationPage.CurrentPage != null)
            {
                page = navigationPage.CurrentPage;
            }
            return page;
        }

        /// <summary>The modal pages above Application.Current.MainPage, bottom first.</summary>
        public static IReadOnlyList<Page> GetModalStack()
        {
            Page main = Application.Current?.MainPage;
            if (main == null)
            {
                return new Page[0];
            }
            return main.Navigation.ModalStack.ToList();
        }

        /// <summary>The top page of the app: the last modal page or the main page, inside its NavigationPage.</summary>
        public static Page GetTopPage()
        {
            Page main = Application.Current?.MainPage;
            if (main == null)
            {
                return null;
            }
            IReadOnlyList<Page> modals = GetModalStack();
            return GetLeaf(modals.Count > 0 ? modals[modals.Count - 1] : main);
        }

        /// <summary>Runs <paramref name="action"/> on the UI thread (inline when already there or when no platform is set up).</summary>
        public static Task RunOnMainThreadAsync(Func<Task> action)
        {
            if (!IsInvokeRequired())
            {
                return action();
            }
            return Device.InvokeOnMainThreadAsync(action);
        }

        public static Task<T> RunOnMainThreadAsync<T>(Func<Task<T>> action)
        {
            if (!IsInvokeRequired())
            {
                return action();
            }
            return Device.InvokeOnMainThreadAsync(action);
        }

        private static bool IsInvokeRequired()
        {
            try
            {
                return Device.IsInvokeRequired;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }
    }
}
