/*
 * Carries the settings for one chart page: three Xamarin.Forms colors, a title, a page name for
 * the plus icon and an origin string.
 */
using Xamarin.Forms;

namespace DalvaRio.Models
{
    public class ChartPageConfiguration
    {
        public Color NavigationColor { get; set; }
        public Color SelectedColor { get; set; }
        public string Title { get; set; }
        public Color GraphicColor { get; set; }
        public string PlusIconPageName { get; set; }
        public string Origin { get; set; }
    }
}
