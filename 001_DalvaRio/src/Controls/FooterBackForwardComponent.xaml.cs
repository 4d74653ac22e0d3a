/*
 * Reusable Xamarin.Forms view whose layout is declared in XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FooterBackForwardComponent : ContentView
	{
		public FooterBackForwardComponent()
		{
			// Builds the view's XAML-declared content.
			InitializeComponent();
		}
	}
}
