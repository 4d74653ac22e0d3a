/*
 * One settings entry. Title and Page raise PropertyChanged through SetProperty, which fires only
 * when the new value differs from the old one; IconImage raises no notification.
 */
using Prism.Mvvm;
using Xamarin.Forms;

namespace DalvaRio.Models
{
    public class SettingItem : BindableBase
    {
        public ImageSource IconImage { get; set; }

        private string _title;
        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        private string _page;
        public string Page 
        { 
            get { return _page; }
            set { SetProperty(ref _page, value); }
        }
    }
}
