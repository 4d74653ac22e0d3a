/*
 * Code-behind for a reusable content view whose layout comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HeaderNavigationBarWhite : ContentView
	{
		public HeaderNavigationBarWhite()
		{
			// Builds the XAML-defined layout, so named child elements are usable only after this
			// call.
			InitializeComponent();

		}
	}
}
