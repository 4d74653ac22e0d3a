// Stands in for Prism's RegisterForNavigation extensions (Prism.Forms): pages registered by name, with an optional view model.
using System;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism.Ioc
{
    public static class IContainerRegistryExtensions
    {
        /// <summary>
        /// Registers the page under its class name (or <paramref name="name"/>). The page is not created here;
        /// navigation creates it through the container when the name is first used.
        /// </summary>
        public static void RegisterForNavigation<TView>(this IContainerRegistry containerRegistry, string name = null) where TView : Page
        {
            RegisterForNavigation(containerRegistry, typeof(TView), name);
        }

        /// <summary>
        /// Registers the page and maps it to <typeparamref name="TViewModel"/>, which then wins over the naming convention.
        /// </summary>
        public static void RegisterForNavigation<TView, TViewModel>(this IContainerRegistry containerRegistry, string name = null)
            where TView : Page
            where TViewModel : class
        {
            ViewModelLocator.Register(typeof(TView), typeof(TViewModel));
            RegisterForNavigation(containerRegistry, typeof(TView), name);
        }

        public static void RegisterForNavigation(this IContainerRegistry containerRegistry, Type viewType, string name)
        {
            if (viewType == null)
            {
                throw new ArgumentNullException(nameof(viewType));
            }
            if (string.IsNullOrEmpty(name))
            {
                name = viewType.Name;
            }
            containerRegistry.Register(typeof(object), viewType, name);
            PageNavigationRegistry.Register(name, viewType);
        }
    }
}
