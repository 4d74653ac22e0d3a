/*
 * Code-behind for a page that hides the navigation bar, sets the status bar color and, on iOS,
 * pads its header by the top safe-area inset. While the page is visible, it subscribes to three
 * MessagingCenter messages and hands each payload to the AttachmentPageViewModel in its binding
 * context; OnDisappearing removes all three subscriptions.
 */
using DalvaRio.Infra;
using DalvaRio.Models;
using DalvaRio.ViewModels;
using System;
using Xamarin.Forms;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;

namespace DalvaRio.Views
{
    public partial class AttachmentPage : ContentPage
    {
        public AttachmentPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#1b9ac8");
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Set again on every appearance, not only in the constructor.
            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#1b9ac8");

            if (Device.RuntimePlatform == "iOS")
            {
                var safeAreaInsets = On<Xamarin.Forms.PlatformConfiguration.iOS>().SafeAreaInsets();
                this.header.Padding = new Thickness(0, safeAreaInsets.Top , 0, 0);
            }

            // When the binding context is not this view model, no subscriptions are made and these
            // messages are not handled.
            if (this.BindingContext is AttachmentPageViewModel vm)
            {                
                MessagingCenter.Subscribe<ModalItems>(this, "ModalItemSelected", async obj =>
                {
                    vm.OpenDescriptionMenuAsync(obj.Option);
                });

                MessagingCenter.Subscribe<ModalItems>(this, "TypeExamSelected", async obj =>
                {
                    vm.OpenDescriptionSubMenuExamAsync(obj.Option);
                });

                MessagingCenter.Subscribe<PersonAttachment>(this, "ReturningDescriptionAndName", async obj =>
                {
                    // The handler removes itself on first delivery, so only one reply is processed
                    // until OnAppearing subscribes again.
                    MessagingCenter.Unsubscribe<PersonAttachment>(this, "ReturningDescriptionAndName");

                    // Non-responsible entries go to CheckEhr with the dependent item; responsible
                    // ones open the option menu with the description alone.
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
            MessagingCenter.Unsubscribe<ModalItems>(this, "ModalItemSelected");
            MessagingCenter.Unsubscribe<ModalItems>(this, "TypeExamSelected");
            MessagingCenter.Unsubscribe<PersonAttachment>(this, "ReturningDescriptionAndName");
        }
    }
}
