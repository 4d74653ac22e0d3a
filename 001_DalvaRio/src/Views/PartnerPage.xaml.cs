/*
 * Shows a partner's details page and builds parts of it in code: payment-method logos and labels
 * from a comma-separated list, and one tappable row per business address that opens driving
 * directions. The constructor hands a LoadedPayments callback to the view model that fills the
 * payment stacks. OnAppearing subscribes to the "Discont" and "MAPS" messages and OnDisappearing
 * unsubscribes from them, so those handlers run only while the page is shown. The iconLocationTap
 * field keeps the recognizer attached to IconLocation between "MAPS" messages, so it can be
 * detached before the rows are rebuilt.
 */
using FFImageLoading.Forms;
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.Infra;
using DalvaRio.ViewModels;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PartnerPage : ContentPage
    {
        public PartnerPage()
        {
            InitializeComponent();
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);

            // The payment callback is set only when the binding context is already a
            // PartnerPageViewModel after InitializeComponent; otherwise this page sets no
            // LoadedPayments callback.
            if(BindingContext is PartnerPageViewModel vm)
            {
                vm.LoadedPayments = () =>
                {
                    // Each token is sorted by its prefix. For example, "fa-money, img-hipercard,
                    // txt-elo, txt-Pix" gives the hiper and elo images plus a "Pix" label, and
                    // "fa-money" is skipped. Tokens that match no branch are dropped, and each
                    // call appends to the stacks without clearing them.
                    foreach(var item in vm.PartnerSelected.PartnerPaymentMethodsTitle.Split(','))
                    {

                        // Only leading spaces are removed, which handles lists written as "a, b";
                        // trailing whitespace is kept.
                        var payType = item.TrimStart(' ');
                        if (payType.StartsWith("fa", StringComparison.CurrentCulture))
                            continue;

                        // Hipercard and Elo get logo images instead of text. Elo is tested before
                        // the generic txt- branch, which would otherwise show it as a text label.
                        if (payType.Equals("img-hipercard"))
                        {
                            PaymentStack.Children.Add(new Xamarin.Forms.Image
                            {
                                Source = "hiper",
                                HeightRequest = 32,
                                Aspect = Aspect.AspectFit
                            });
                        }
                        else if (payType.Equals("txt-elo"))
                        {
                            PaymentStack.Children.Add(new Xamarin.Forms.Image
                            {
                                Source = "elo",
                                HeightRequest = 32,
                                Aspect = Aspect.AspectFit
                            });
                        }
                        else if (payType.StartsWith("txt-", StringComparison.CurrentCulture))
                        {

                            // Substring(4) drops the four-character "txt-" prefix, so
                            // "txt-Dinheiro" shows "Dinheiro". On Android the font is named by
                            // file with a #face suffix; other platforms use the family name alone.
                            PaymentTextStack.Children.Add(new Xamarin.Forms.Label
                            {

                                Text = payType.Substring(4),

                                FontFamily = Device.RuntimePlatform == "Android" ? "Carnas.otf#Carnas" : "Carnas"
                            });
                        }

                    }
                };
            }    
            
            // The display handler is attached once per page instance here and detached in
            // OnDisappearing.
            DeviceDisplay.MainDisplayInfoChanged += OnMainDisplayInfoChanged;
        }

        /// <summary>
        /// Holds the directions recognizer currently on IconLocation so the next "MAPS" message can
        /// remove it; null when none is attached.
        /// </summary>
        private TapGestureRecognizer iconLocationTap;

        private void OnMainDisplayInfoChanged(object sender, DisplayInfoChangedEventArgs e)
        {
            // In landscape the social stack gets 75 units of top padding; any other orientation
            // resets the padding to zero.
            if (DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Landscape)            
                 stackSociais.Padding = new Thickness(0, 75, 0, 0);
            else           
                 stackSociais.Padding = new Thickness(0);
            
        }

       

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // These unsubscribes mirror the subscriptions in OnAppearing, so each appearance
            // registers the handlers again instead of stacking duplicates.
            MessagingCenter.Unsubscribe<string>(this, "Discont");

            MessagingCenter.Unsubscribe<Partner>(this, "MAPS");

            DeviceDisplay.MainDisplayInfoChanged -= OnMainDisplayInfoChanged;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            lblPartner.IsVisible = false;
            lblPartner.IsVisible = true;

            // Longer strings shrink the discount button text: a 7-character value gives font size
            // 9 and a 6-character one gives 13.
            MessagingCenter.Subscribe<string>(this, "Discont", obj =>
            {
                if (obj.Length > 6)
                    BntDiscont.FontSize = 9;
                else
                    BntDiscont.FontSize = 13;
            });

          

            // iOS gets smaller section labels and a narrower button with a border; other platforms
            // keep their existing values.
            if (Device.RuntimePlatform == "iOS")
            {
                lbLocation.FontSize = 13;
                lbSocial.FontSize = 13;
                lbObs.FontSize = 13;
                BntDiscont.BorderWidth = 2;
                BntDiscont.WidthRequest = 70;
            }

            // Each "MAPS" message rebuilds the address rows from scratch. Clearing the rows and
            // detaching the old recognizer first keeps repeated messages from duplicating either.
            MessagingCenter.Subscribe<Partner>(this, "MAPS", (sender) =>
            {

                MapStack.Children.Clear();
                if (iconLocationTap != null)
                {
                    IconLocation.GestureRecognizers.Remove(iconLocationTap);
                    iconLocationTap = null;
                }

               
                // Rows are built only when the binding context is the partner view model;
                // otherwise the area stays empty after the clear.
                if (BindingContext is PartnerPageViewModel vm)
                {
                    // A partner with no address list is shown as delivery-only, and no recognizer
                    // is attached, so IconLocation has no tap action.
                    if (sender.TypeAddressesENDCOMERCIAL == null)
                    { 
                        MapStack.Children.Add(new Label
                        {
                            Text = "Apenas delivery",
                            VerticalTextAlignment = TextAlignment.Center,
                            TextColor = Color.FromHex("#5F5F5F")
                        });

                        return;
                    }

                    // Zip pairs each address with the details entry at the same index and stops at
                    // the shorter list, so 3 addresses and 2 details give 2 rows.
                    var location = sender.TypeAddressesENDCOMERCIAL.Zip(sender.TypeAddressesENDCOMERCIALDetails, (a, d) => new { Address = a, Description = d });

                    foreach (var AddressAndDescription in location)
                    {
                        var StackLoc = new StackLayout()
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            Orientation = StackOrientation.Horizontal,
                            Margin = new Thickness(0),
                            Padding = new Thickness(0),
                            Spacing = 0
                        };
                        var Address = new StackLayout()
                        {
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            VerticalOptions = LayoutOptions.StartAndExpand,
                            Orientation = StackOrientation.Vertical,
                            Margin = new Thickness(0),
                            Padding = new Thickness(0),
                            Spacing = 0
                        };
                        // The bold heading appears only when the description is non-empty; the
                        // address line below is always added.
                        if (!string.IsNullOrEmpty(AddressAndDescription.Description.Description))
                        {
                            Address.Children.Add(new Label
                            {
                                Text = AddressAndDescription.Description.Description,
                                VerticalTextAlignment = TextAlignment.Center,
                                TextColor = Color.FromHex("#5F5F5F"),
                                FontAttributes = FontAttributes.Bold
                            });
                        }

                        Address.Children.Add(new Label
                        {
                            Text = AddressAndDescription.Address,
                            VerticalTextAlignment = TextAlignment.Center,
                            TextColor = Color.FromHex("#5F5F5F")
                        });

                     


                        StackLoc.Children.Add(Address);
                        // The row's location icon is drawn from a Font Awesome glyph through
                        // FontImageSource.
                        var locationIcon = new Xamarin.Forms.Image
                        {
                            Source = new FontImageSource
                            {
                                Glyph = "\uF3C5",
                                FontFamily = DalvaRioApplication.FontAwesomeSolid,
                                Color = Color.Gray
                            },
                            
                            Margin = new Thickness(3),
                            WidthRequest = 50,
                            HeightRequest = 20
                        };
                            StackLoc.Children.Add(locationIcon);

                        var directionsTap = new TapGestureRecognizer();
                        // The lambda captures this row's address and description, so each row's
                        // recognizer navigates to its own address.
                        directionsTap.Tapped += (async (s, o) => 
                        {
                           if (Device.RuntimePlatform == "Android")
                           {
                                
                                // On Android, directions open in the browser through a Google Maps
                                // URL with the address as the destination.
                                var url = $"https://www.google.com/maps/dir/?api=1&destination={AddressAndDescription.Address}";
                                await Browser.OpenAsync(url);
                            }   
                            else
                           {
                                var options = new MapLaunchOptions()
                               {
                                
                                    Name = AddressAndDescription.Description.Description,
                                    NavigationMode = NavigationMode.Driving
                                    
                               };   
                                   
                                // On other platforms the maps app opens in driving mode. A failed
                                // launch reaches the continuation as a faulted task, which shows a
                                // toast instead of the await throwing.
                                await Map.OpenAsync(AddressAndDescription.Address, options).ContinueWith((b) => {

                                    var ErrorNavigation = b.IsFaulted ?b.Exception : null;

                                    if (ErrorNavigation != null) 
                                        Acr.UserDialogs.UserDialogs.Instance.Toast("Não foi possível abrir o Google Maps");
                                    
                                });  
                                 
                            }
                        });

                        // Only the first address's recognizer is added to IconLocation, so
                        // IconLocation opens directions to the first listed address.
                        if (iconLocationTap == null)
                        {
                            iconLocationTap = directionsTap;
                            IconLocation.GestureRecognizers.Add(directionsTap);
                        }
                        // The same recognizer is also put on the row, so tapping anywhere on a row
                        // starts directions to that row's address.
                        StackLoc.GestureRecognizers.Add(directionsTap);
                        MapStack.Children.Add(StackLoc);
                    }
                }

            });

        }
    }
}
