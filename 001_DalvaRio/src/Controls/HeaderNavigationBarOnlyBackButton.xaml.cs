/*
 * A ContentView whose layout comes from compiled XAML, loaded in its constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace DalvaRio.Controls
{	
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class HeaderNavigationBarOnlyBackButton : ContentView
	{
		public HeaderNavigationBarOnlyBackButton ()
		{
			// Builds the XAML-declared content; named elements exist only after this call.
			InitializeComponent ();
		}
	}
}
