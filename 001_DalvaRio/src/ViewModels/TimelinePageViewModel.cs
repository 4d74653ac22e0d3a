/*
 * Page model with no behavior of its own beyond ViewModelBase.
 */
using Prism.Navigation;

namespace DalvaRio.ViewModels
{
    public class TimelinePageViewModel : ViewModelBase
    {
        public TimelinePageViewModel(INavigationService navigationService) : base(navigationService)
        {
        }
    }
}
