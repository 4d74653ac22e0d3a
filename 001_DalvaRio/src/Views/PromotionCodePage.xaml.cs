/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using DalvaRio.ViewModels;
using Prism.Mvvm;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PromotionCodePage : ContentPage
    {
        public PromotionCodePage()
        {
            // Creates the XAML-declared controls, which are only available after this call.
            InitializeComponent();
        }
    }
}
