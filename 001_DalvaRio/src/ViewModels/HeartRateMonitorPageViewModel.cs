/*
 * Heart-rate monitor page model whose only state is a caption with today's date, set once when the
 * model is built.
 */
using System;
using DalvaRio.ViewModels;
using Prism.Navigation;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    public class HeartRateMonitorPageViewModel : ViewModelBase
    {
        public HeartRateMonitorPageViewModel(INavigationService navigationService)
            : base(navigationService) 
        {
            // In a custom format string, "/" is the current culture's date separator, so the
            // caption can differ between cultures.
            TodayDateText = "Date: " + DateTime.Now.ToString("dd/MM/yyyy");
        }

        private string _todayDateText;
        public string TodayDateText
        {
            get => _todayDateText;
            set => SetProperty(ref _todayDateText, value);
        }
    }
}
