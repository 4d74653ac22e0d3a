/*
 * Code-behind for a reusable Xamarin.Forms view whose XAML is compiled at build time.
 */
using System.Web;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AttachmentGalleryItem : ContentView
    {
        public AttachmentGalleryItem()
        {
            // Named XAML elements stay unset until this call builds them.
            InitializeComponent();
        }
    }
}
