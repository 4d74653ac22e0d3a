/*
 * Common base for the page view models. It keeps the navigation service for subclasses and
 * supplies empty Prism navigation and destruction hooks, so a subclass overrides only the hooks it
 * needs.
 */
using Prism.Mvvm;
using Prism.Navigation;

namespace DalvaRio.ViewModels
{
    public class ViewModelBase : BindableBase, INavigationAware, IDestructible
    {
        #region Atributos
        private string _titlePage;
        #endregion

        #region Propriedades
        /// <summary>
        /// Set once by the constructor; subclasses navigate through it.
        /// </summary>
        protected INavigationService NavigationService { get; private set; }

        #region TitlePage
        public string TitlePage
        {
            get { return _titlePage; }
            set { SetProperty(ref _titlePage, value); }
        }
        #endregion
        #endregion

        #region Construtor
        public ViewModelBase(INavigationService navigationService)
        {
            NavigationService = navigationService;
        }

        #endregion

        #region Métodos

        /// <summary>
        /// All four hooks are empty, so a subclass that doesn't override one gets no behavior for
        /// that event.
        /// </summary>
        public virtual void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        public virtual void OnNavigatedTo(INavigationParameters parameters)
        {

        }

        public virtual void OnNavigatingTo(INavigationParameters parameters)
        {

        }

        public virtual void Destroy()
        {

        }
        #endregion
    }
}
