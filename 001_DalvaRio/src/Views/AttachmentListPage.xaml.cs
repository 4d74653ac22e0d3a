using System;
using DalvaRio.Controls;
using DalvaRio.Infra;
using DalvaRio.Models;
using DalvaRio.ViewModels;
using Prism.Services;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AttachmentListPage : ContentPage
    {
        /// <summary>
        /// Hides the navigation bar and sets the status bar colour at construction; OnAppearing
        /// sets the same colour again each time the page is shown.
        /// </summary>
        public AttachmentListPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#1b9ac8");
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (Device.RuntimePlatform == "iOS")
            {
                // With the navigation bar hidden, the header is padded down by the top safe-area
                // inset so that it clears the iOS status area.
                var insets = this.On<iOS>().SafeAreaInsets();
                header.Padding = new Thickness(0, insets.Top, 0, 0);
            }
            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#1b9ac8");
            // Subscriptions are made only when the binding context is this view model; otherwise
            // neither message gets a handler.
            var vm = BindingContext as AttachmentListPageViewModel;
            if (vm != null)
            {
                // A new subscription is made on every appearance, and OnDisappearing removes it,
                // so handlers do not pile up across visits.
                MessagingCenter.Subscribe<ModalItems>(this, "TypeExamSelected", async (obj) =>
                {
                    vm.SelectDependent(obj.Option);
                });
                MessagingCenter.Subscribe<PersonAttachment>(this, "ReturningDescriptionAndName2", async (obj) =>
                {
                    // Unsubscribes on first receipt, so at most one reply is handled per
                    // appearance.
                    MessagingCenter.Unsubscribe<PersonAttachment>(this, "ReturningDescriptionAndName2");
                    // A dependent goes through the record check with its own item, and the
                    // responsible person goes straight to the option menu.
                    if (!obj.IsResponsable)
                    {
                        vm.CheckEhr(obj.DependentItem, obj.Description);
                    }
                    else
                    {
                        vm.OpenOptionMenuAsync(obj.Description);
                    }
                });
            }

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<PersonAttachment>(this, "ReturningDescriptionAndName2");
            MessagingCenter.Unsubscribe<ModalItems>(this, "TypeExamSelected");
            MessagingCenter.Unsubscribe<String>("commandContext", "commandContext");
        }
    }
}
