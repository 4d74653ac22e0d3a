/*
 * Page that pads its header below the iOS safe area and, when bound to a
 * ChartDataDetailPageViewModel, gives the view model a callback that appends a tappable trash icon
 * to the header's StackHeader layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using DalvaRio.ViewModels;

namespace DalvaRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChartDataDetailPage : ContentPage
    {
        public ChartDataDetailPage()
        {
            InitializeComponent();

            // The page's own header takes the place of the hidden navigation bar.
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            //Adaptar StackLayout para iOS-iPhoneX
            if (Device.RuntimePlatform == Device.iOS)
            {
                var safeInsets = this.On<Xamarin.Forms.PlatformConfiguration.iOS>().SafeAreaInsets();
                // Only the top inset is applied; the sides and bottom stay zero.
                header.Padding = new Thickness(0, safeInsets.Top, 0, 0);
            }

            // The as-cast gives null for any other binding context, so no callback is set then.
            var vm = this.BindingContext as ChartDataDetailPageViewModel;
            if (vm != null)
                vm.FillDelete = () =>
                {
                    var imgDelete = new Image { Source = "trashIconWhite", HeightRequest = 20, WidthRequest = 20, HorizontalOptions = LayoutOptions.EndAndExpand, Margin = new Thickness(0, 0, 5, 0) };
                    // The tap runs the sample's trash command with that sample as its parameter.
                    var tapGestureRecognizerTrash = new TapGestureRecognizer { Command = vm.Sample.TapCellTrash, CommandParameter = vm.Sample };
                    imgDelete.GestureRecognizers.Add(tapGestureRecognizerTrash);
                    // Each call of the callback adds one more icon.
                    header.Content.FindByName<StackLayout>("StackHeader").Children.Add(imgDelete);
                };
        }
    }
}
