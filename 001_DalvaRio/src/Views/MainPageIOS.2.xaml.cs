#pragma warning disable 1591

namespace DalvaRio.Views {
    
    
    /// <summary>
    /// MainPageIOS
    /// </summary>
    public partial class MainPageIOS : global::Xamarin.Forms.ContentPage {
        
        #line default
        #line hidden
        
        /// <summary>
        /// Static, so the value is shared by every MainPageIOS instance and survives page
        /// recreation.
        /// </summary>
        private static bool onFirst = true;
        
        private static bool config = true;
        
        /// <summary>
        /// Must run before any named field is used; each lookup yields null if the XAML lacks that
        /// name.
        /// </summary>
        private void InitializeComponent() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(MainPageIOS));
            StackBack = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "StackBack");
            imageGesture = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::FFImageLoading.Forms.CachedImage>(this, "imageGesture");
            bntsStacks = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "bntsStacks");
            visaoStack = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "visaoStack");
            stackAnexos = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "stackAnexos");
            lblAnex = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblAnex");
            bntSwitch = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Switch>(this, "bntSwitch");
            footerBar = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Frame>(this, "footerBar");
        }
    }
}
