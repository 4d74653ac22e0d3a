// Stands in for Prism.Navigation's service and hook interfaces (Prism.Forms / Prism.Core).
using System.Threading.Tasks;

namespace Prism.Navigation
{
    public interface INavigationService
    {
        Task NavigateAsync(string name);

        Task NavigateAsync(string name, INavigationParameters parameters);

        Task GoBackAsync();

        Task GoBackAsync(INavigationParameters parameters);
    }

    /// <summary>Called on a page and its view model after it was navigated to or away from.</summary>
    public interface INavigatedAware
    {
        void OnNavigatedFrom(INavigationParameters parameters);

        void OnNavigatedTo(INavigationParameters parameters);
    }

    /// <summary>Called on a page and its view model before it is shown.</summary>
    public interface INavigatingAware
    {
        void OnNavigatingTo(INavigationParameters parameters);
    }

    public interface INavigationAware : INavigatedAware, INavigatingAware
    {
    }

    /// <summary>Called on a page and its view model when navigation drops the page.</summary>
    public interface IDestructible
    {
        void Destroy();
    }

    public enum NavigationMode
    {
        Back,
        New,
    }
}
