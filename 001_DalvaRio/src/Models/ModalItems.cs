/*
 * Bindable item with an icon image name, a title, a page name and two integers, Option and Type.
 * Each setter goes through SetProperty, so a bound view sees changes only when a value differs.
 */
using Prism.Mvvm;

namespace DalvaRio.Models
{
    public class ModalItems :BindableBase
    {
        private string _iconImage;

        public string IconImage
        {
            get { return _iconImage; }
            set { SetProperty(ref _iconImage, value); }
        }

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

        private int _option;

        public int Option
        {
            get { return _option; }
            set { SetProperty(ref _option, value); }
        }

        private int _type;

        public int Type
        {
            get { return _type; }
            set { SetProperty(ref _type, value); }
        }
    }
}
