/*
 * Code-behind for a content view whose layout is defined in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Controls {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DataByHourItemTemplate : ContentView {
		public DataByHourItemTemplate () {
			// Builds the controls declared in the XAML, so it must run first.
			this.InitializeComponent ();
		}
	}
}
