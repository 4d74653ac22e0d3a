/*
 * Empty bindable view model for a modal; it holds no state or commands, so a bound view gets only
 * BindableBase's change notification.
 */
using Prism.Mvvm;
using Xamarin.Forms;
using Prism.Navigation;
using Rg.Plugins.Popup.Services;
using DalvaRio.Service.Services;
using Rg.Plugins.Popup.Extensions;
using DalvaRio.Service.APIObjects;
using DalvaRio.Service;
using System.Net.NetworkInformation;
using Microsoft.AppCenter.Analytics;
using Acr.UserDialogs;

namespace DalvaRio.ViewModels
{
    public class SignMessageModalViewModel : BindableBase
    {

        public SignMessageModalViewModel()
        {

        }
    }   
}
