/*
 * Code-behind for a Xamarin.Forms page whose constructor only builds its XAML-declared layout.
 */
using Xamarin.Forms;

namespace DalvaRio.Views
{
    public partial class SignMessageModal : ContentPage
	{
		public SignMessageModal() => InitializeComponent();
    }
}
