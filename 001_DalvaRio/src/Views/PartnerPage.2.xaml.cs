using DalvaRio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Views
{
    public partial class PartnerPage : ContentPage
    {
    }
}
