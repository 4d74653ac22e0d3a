// Stands in for Prism.PrismApplicationBase (Prism.Forms): the container-neutral part of PrismApplication.
using System;
using Prism.Events;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;

namespace Prism
{
    /// <summary>
    /// Sets up the container inside the constructor: the required services, then the platform's registrations,
    /// then the app's (<see cref="RegisterTypes"/>), then calls <see cref="OnInitialized"/>.
    /// </summary>
    public abstract class PrismApplicationBase : Application
    {
        private readonly IPlatformInitializer _platformInitializer;
        private IContainerExtension _containerExtension;

        protected PrismApplicationBase() : this(null)
        {
        }

        protected PrismApplicationBase(IPlatformInitializer platformInitializer)
        {
            _platformInitializer = platformInitializer;
            InitializeInternal();
        }

        public IContainerProvider Container => _containerExtension;

        /// <summary>The application's navigation service, bound to no page: its first navigation sets the main page.</summary>
        protected INavigationService NavigationService { get; set; }

        protected abstract IContainerExtension CreateContainerExtension();

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract void OnInitialized();

        private void InitializeInternal()
        {
            if (Current != this)
            {
                Current = this;
            }
            ModalPopped += (sender, e) => PageNavigationService.OnModalPopped(e.Modal);
            _containerExtension = CreateContainerExtension();
            IContainerExtension container = _containerExtension;
            ViewModelLocator.ViewModelFactory = (view, viewModelType) =>
                container.Resolve(viewModelType, (typeof(INavigationService), CreateNavigationService(container, view)));

            RegisterRequiredTypes(_containerExtension);
            _platformInitializer?.RegisterTypes(_containerExtension);
            RegisterTypes(_containerExtension);

            NavigationService = CreateNavigationService(_containerExtension, null);
            OnInitialized();
        }

        private static INavigationService CreateNavigationService(IContainerProvider container, BindableObject view)
        {
            return new PageNavigationService(container) { View = view };
        }

        /// <summary>
        /// This stub registers only these five services; Prism's own base class also registers
        /// further ones here, such as the module manager, the device service and the dialog
        /// service.
        /// </summary>
        protected virtual void RegisterRequiredTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterInstance(typeof(IContainerProvider), _containerExtension);
            containerRegistry.RegisterInstance(typeof(IContainerExtension), _containerExtension);
            containerRegistry.RegisterSingleton(typeof(IEventAggregator), typeof(EventAggregator));
            containerRegistry.RegisterSingleton(typeof(IPageDialogService), typeof(PageDialogService));
            containerRegistry.Register(typeof(INavigationService), typeof(PageNavigationService));
        }
    }
}
