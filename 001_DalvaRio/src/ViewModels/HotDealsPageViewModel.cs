/*
 * Hot deals page model that shows a partner list handed over by the page that navigates here; it
 * does no loading of its own.
 */
#region Using's

using System.Collections.ObjectModel;
using Xamarin.Forms;
using Prism.Navigation;
using Acr.UserDialogs;
using DalvaRio.Models;
using DalvaRio.Service;
using DalvaRio.Service.Infra;
using Prism.Mvvm;
using System.Net.Http;
using System.Net.NetworkInformation;

#endregion

namespace DalvaRio.ViewModels
{
    public class HotDealsPageViewModel : BindableBase, INavigationAware
    {
        ObservableCollection<HotDealsModel> _hotPartners;
        public ObservableCollection<HotDealsModel> HotPartners { get => _hotPartners; set => SetProperty(ref _hotPartners, value); }

        #region Inits

        INavigationService _navigationService;

        public HotDealsPageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            // Starts empty so the view can bind to a collection before any parameter arrives.
            HotPartners = new ObservableCollection<HotDealsModel>();
        }

        #endregion

        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey("HotPartnersList"))
            {
                // Replaced only when the key is present. The as cast yields null if the value is
                // not an ObservableCollection of HotDealsModel, and that empties the bound
                // property.
                HotPartners = parameters["HotPartnersList"] as ObservableCollection<HotDealsModel>;
            }
        }

        public void OnNavigatingTo(INavigationParameters parameters)
        {

        }
    }
}
