/*
 * Code-behind that builds the page from its compiled XAML, hides the navigation bar, and keeps
 * content inside the iOS safe area.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;

using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Prism.Commands;

namespace DalvaRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class InitialRegisterProfileImagePage : ContentPage
	{
		public InitialRegisterProfileImagePage()
		{
			InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
            // Without a navigation bar, this stops iOS content from sliding under the status bar
            // or notch; other platforms ignore it.
            On<iOS>().SetUseSafeArea(true);
        }
	}
}
