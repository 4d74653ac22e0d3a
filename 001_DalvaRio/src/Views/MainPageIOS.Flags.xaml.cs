/*
 * Adds two static flags, both starting true, to the partial MainPageIOS page, so every page
 * instance shares them.
 */
#pragma warning disable 1591

namespace DalvaRio.Views {
    
    
    /// <summary>
    /// MainPageIOS
    /// </summary>
    public partial class MainPageIOS : global::Xamarin.Forms.ContentPage {
        
        #line default
        #line hidden
        
        private static bool onFirst = true;
        
        private static bool pedometerOn = true;
    }
}
