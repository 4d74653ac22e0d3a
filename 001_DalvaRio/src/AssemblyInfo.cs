using Xamarin.Forms.Xaml;

// Every page's XAML is compiled (and so checked) at build time, not only the pages that carry
// the attribute themselves.
[assembly: XamlCompilation(XamlCompilationOptions.Compile)]
