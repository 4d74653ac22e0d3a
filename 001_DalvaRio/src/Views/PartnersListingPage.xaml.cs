/*
 * Code-behind for a partner listing page that forwards its UI events to a
 * PartnersListingPageViewModel read from BindingContext, and does nothing when the context is
 * another type. The constructor installs a callback that rebuilds the hot-deals stack. OnAppearing
 * pads the header on iOS, asks the view model to check and load, and sets the status bar color.
 * Reaching the last partner row requests the next page, and in debug mode that request is timed
 * into a database record. Destroy detaches the list handlers.
 */
using System;
using System.Linq;
using DalvaRio.Service.APIObjects;
using DalvaRio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using DalvaRio.Service.Infra;
using DalvaRio.Infra;
using DalvaRio.Service.AsyncOff.Models;
using DalvaRio.Service;
using DalvaRio.Models;
using DalvaRio.Controls;
using Prism.Navigation;

namespace DalvaRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PartnersListingPage : ContentPage, IDestructible
    {
        public PartnersListingPage()
        {
            InitializeComponent();        
            NavigationPage.SetHasNavigationBar(this, false);

            // BindingContext is read right after InitializeComponent, so the callback is wired
            // only if the XAML already set the view model; a context assigned later gets no
            // callback.
            var vm = BindingContext as PartnersListingPageViewModel;

            if (vm != null)
            {
                vm.LoadedHotDeals = () =>
                {
                    // Clearing first keeps repeated loads from stacking duplicate cards.
                    StackHotDeals.Children.Clear();
                    foreach (HotDealsModel item in vm.HotPartners)
                        StackHotDeals.Children.Add(new HotDealsComponentScroll(item));
                };
            }
        }     

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (Device.RuntimePlatform == Device.iOS)
            {
                // The navigation bar is hidden, so the top safe-area inset is applied here to keep
                // the header below the iOS status area.
                header.Padding = new Thickness(0, On<iOS>().SafeAreaInsets().Top, 0, 0);
            }

            var vm = BindingContext as PartnersListingPageViewModel;
            if(vm != null)
            {
                vm.CheckAndLoad();
            }

            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#1d9fc0");           
        }       

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Removes the "EntryFocused" subscription registered with a string sender type.
            MessagingCenter.Unsubscribe<string>("EntryFocused", "EntryFocused");
        }

        public void Partner_Selected(object sender, SelectedItemChangedEventArgs e)
        {
            PartnerList.SelectedItem = null;    // sets SelectedItem null, so that after the user selects back it does not show the selected item highlighted

            var vm = BindingContext as PartnersListingPageViewModel;

            if(vm != null)
            {
                // Clearing SelectedItem above raises this handler again with a null item, so
                // PartnerSelected is also set back to null.
                vm.PartnerSelected = e.SelectedItem as Partner;
            }          
        }

        async void Partners_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var vm = BindingContext as PartnersListingPageViewModel;
            // Paging starts only when more pages exist and the appearing row is the same object as
            // the last loaded partner; an empty list never matches.
            if (vm != null)
                if (vm.HasMorePage && vm.Partners.LastOrDefault() == e.Item)
                {
                    #region Estudo Benchmark
                    //Estudo Benchmark
                    if (DalvaRioConfiguration.IsDebug)
                    {
                        var connectionProfiles = Connectivity.ConnectionProfiles;
                        var profile = string.Empty;

                        // WiFi is checked first, so a device with both links reports "Wifi"; with
                        // neither, the network stays empty.
                        if (connectionProfiles.Contains(ConnectionProfile.WiFi))
                            profile = "Wifi";
                        else if (connectionProfiles.Contains(ConnectionProfile.Cellular))
                            profile = "3G/4G";

                        var analize = new SyncDataToAnalize()
                        {
                            Ambiente = DalvaRioConfiguration.Environment,
                            Dispositivo = Device.RuntimePlatform + "_" + DeviceInfo.Manufacturer + "_" + DeviceInfo.Model,
                            QualProcesso = "PartnerItem",
                            Rede = profile,
                            InicioProcesso = DateTime.Now
                        };

                        // The record is stored with its start time before loading, and the end
                        // time is written by the update after loading.
                        await App.Database.InsertObjectAsync(analize);

                        // The post-increment passes the current page and then advances it, so
                        // CurrentPage 2 loads page 2 and leaves 3.
                        await vm.LoadPartners(vm.CurrentPage++, true, analize);

                        analize.TerminoProcesso = DateTime.Now;

                        await App.Database.UpdateSyncDataToAnalizes(analize);
                    }
                    else
                    {
                        await vm.LoadPartners(vm.CurrentPage++, true, null);
                    }                       
                    #endregion
                }

        }

        void Filter_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;

            var category = e.Item as Category;
            var vm = BindingContext as PartnersListingPageViewModel;

            if (vm != null)
            {
                // The tapped category's name is what the view model filters by.
                vm.ChangeStatus(category.Name);
            }
        }

        public void Destroy()
        {
            // Detaching these handlers lets the lists stop calling into this page once Prism
            // destroys it.
            PartnerList.ItemSelected -= Partner_Selected;
            PartnerList.ItemAppearing -= Partners_ItemAppearing;
            _listView.ItemTapped -= Filter_ItemTapped;
        }
    }
}
