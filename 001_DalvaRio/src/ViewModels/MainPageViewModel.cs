using System.Windows.Input;
using Prism.Navigation;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    /// <summary>
    /// The Android home: the same home as MainPageIOSViewModel (profile summary, tiles, daily
    /// point, sync and step handlers in LoadDataAsync), whose diary is the Android DiaryPage.
    /// </summary>
    public class MainPageViewModel : MainPageIOSViewModel
    {
        public MainPageViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        public override ICommand TapToday => new Command(async () =>
        {
            await navigationService.NavigateAsync("DiaryPage");
        });

        public override ICommand DiaryTap => new Command(async () =>
        {
            await navigationService.NavigateAsync("DiaryPage");
        });
    }
}
