using DalvaRio.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Controls
{
    /// <summary>
    /// A partner-offer card bound to a HotDealsModel; tapping it runs the model's TapCommand. In a
    /// list the item is the BindingContext; created in code it is given the model.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HotDealsComponent : ContentView
    {
        public HotDealsComponent()
        {
            InitializeComponent();
        }

        public HotDealsComponent(HotDealsModel model) : this()
        {
            BindingContext = model;
        }
    }

    /// <summary>
    /// The same card, as the horizontal offer strip of the partner list creates it.
    /// </summary>
    public class HotDealsComponentScroll : HotDealsComponent
    {
        public HotDealsComponentScroll(HotDealsModel model) : base(model)
        {
        }
    }
}
