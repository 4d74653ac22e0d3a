/*
 * Code-behind for a compiled XAML header view; it adds no logic beyond loading its markup.
 */
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;

namespace DalvaRio.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HeaderNavigationBarPlus : ContentView
    {
        public HeaderNavigationBarPlus()
        {
            // Builds the XAML-declared children; named elements are null before this runs.
            InitializeComponent();

           
        }
        

    }
}
