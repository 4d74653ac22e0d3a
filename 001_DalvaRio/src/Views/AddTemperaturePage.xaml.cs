/*
 * Sets up a temperature entry page: the constructor hides the navigation bar and sets the status
 * bar color, each text change trims the entry back to four characters, and on iOS the header and
 * bottom button are padded by the safe-area insets. Prism calls Destroy, which detaches the text
 * handler.
 */
using DalvaRio.Infra;
using Prism.Navigation;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Views
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class AddTemperaturePage : ContentPage, IDestructible
  {
    public AddTemperaturePage()
    {
      InitializeComponent();
      NavigationPage.SetHasNavigationBar(this, false);
      DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#f35305");
    }

    public void Text_ChangedTemperature(object sender, TextChangedEventArgs e)
    {

      var str = TempEntry.Text;
      if (str != null)
      {
        if (str.Length > 4)
        {
          // Drops only the last character, so "36.55" becomes "36.5". Setting Text raises
          // TextChanged again, and that pass sees length 4 and stops.
          str = str.Remove(str.Length - 1);
          TempEntry.Text = str;
        }
      }
    }

    protected override void OnAppearing()
    {
      base.OnAppearing();
      if (Device.RuntimePlatform == "iOS")
      {
        bottomButton.IsVisible = false;
        Thickness safe = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SafeAreaInsets(On<Xamarin.Forms.PlatformConfiguration.iOS>());
        // With a bottom inset of 34 this gives 5 top and 29 bottom.
        bottomButton.Padding = new Thickness(0, 5, 0, safe.Bottom - 5);
        header.Padding = new Thickness(0, safe.Top, 0, 0);
        bottomButton.IsVisible = true;
      }
    }

    public void Destroy()
    {
      // A new delegate for the same method and instance compares equal, so this removes a matching
      // subscription.
      TempEntry.TextChanged -= new EventHandler<TextChangedEventArgs>(Text_ChangedTemperature);
    }
  }
}
