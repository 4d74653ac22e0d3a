/*
 * Code-behind for a Xamarin.Forms page whose constructor only loads its XAML-declared layout.
 */
using System.Web;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Controls
{
    public partial class AllClinicsListPage : ContentPage
    {
        public AllClinicsListPage()
        {
            InitializeComponent();
        }
    }

}
