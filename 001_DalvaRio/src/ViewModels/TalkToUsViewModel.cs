/*
 * Drives a contact page whose commands open fixed social-profile links and an email address in the
 * device's default handlers. A back command uses the navigation service, which the base class also
 * receives.
 */
using System;
using System.Windows.Input;
using Prism.Navigation;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    public class TalkToUsViewModel : ViewModelBase
    {
        INavigationService _navigationService;
        public TalkToUsViewModel(INavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;
        }

        #region Commands

        public ICommand TwitterCommand => new Command(()=>
        {
            // Any exception from building or opening the URI is swallowed, so a failed launch
            // leaves the page unchanged; the other link commands do the same.
            try
            {
                Device.OpenUri(new Uri("https://twitter.com/exampleapp"));
            }
            catch (Exception)
            {
            }
        });

        public ICommand InstaCommand => new Command(() =>
        {
            try
            {
                Device.OpenUri(new Uri("https://www.instagram.com/exampleapp/"));
            }
            catch (Exception)
            {
            }
        });

        public ICommand FaceCommand => new Command(() =>
        {
            try
            {
                Device.OpenUri(new Uri("https://www.facebook.com/ExampleApp/"));
            }
            catch (Exception)
            {
            }
        });

        public ICommand MailToUsCommand => new Command(() => 
        {
            try
            {
                // The mailto scheme hands the address to the device's mail client instead of a
                // browser.
                Device.OpenUri(new Uri("mailto:contato@app.example"));
            }
            catch(Exception)
            {

            }
        });

        public ICommand GoBackCommand => new Command(()=> 
        {
            // The returned task is not awaited, so the command returns before the navigation
            // completes.
            _navigationService.GoBackAsync();
        });


        #endregion
    }
}
