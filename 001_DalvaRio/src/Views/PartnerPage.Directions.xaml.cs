using System.Collections.Generic;
using Acr.UserDialogs;
using FFImageLoading;
using FFImageLoading.Transformations;
using DalvaRio.Service;
using DalvaRio.Service.APIObjects;
using DalvaRio.ViewModels;
using Plugin.ExternalMaps;
using Plugin.ExternalMaps.Abstractions;
using Plugin.Share;
using Plugin.Share.Abstractions;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Views
{
    public partial class PartnerPage : ContentPage
    {
        /// <summary>
        /// Opens the device map app with directions to one partner address. GetAddres must return 5
        /// or 4 parts; any other count, or no address, does nothing.
        /// </summary>
        private void NavigateToAddress(PartnerPageViewModel vm, string address)
        {
            List<string> addressParts = vm.GetAddres(address ?? "");
            if (addressParts.Count == 5)
            {
                // With five parts, parts 1 and 0 are joined in that order as the street line;
                // parts 2 to 4 fill the next three address fields.
                CrossExternalMaps.Current.NavigateTo(vm.PartnerName, addressParts[1] + " " + addressParts[0], addressParts[2], addressParts[3], addressParts[4], "BR", "BR", NavigationType.Default);
                return;
            }
            if (addressParts.Count == 4)
            {
                // With four parts, they map straight onto street and the next three fields.
                CrossExternalMaps.Current.NavigateTo(vm.PartnerName, addressParts[0], addressParts[1], addressParts[2], addressParts[3], "BR", "BR", NavigationType.Default);
            }
        }
    }
}
