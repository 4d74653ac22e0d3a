/*
 * Holds the ServiceDetail for the article detail screen and exposes three flags that show or hide
 * its image, title and description. Every flag is false until a detail is assigned. A flag is also
 * false when its field is null, empty or whitespace only, so blank content leaves no empty space
 * in the layout.
 */
using Acr.UserDialogs;
using DalvaRio.Models;
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.SSO;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    public class ArticleDetailScreenViewModel : ViewModelBase
    {
        public ArticleDetailScreenViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        ServiceDetail _serviceDetail;
        public ServiceDetail ServiceDetail
        {
            get { return _serviceDetail; }
            // The Is*Visible flags raise no change notice of their own, so the setter raises it
            // for them when ServiceDetail is replaced.
            set { _serviceDetail = value; OnPropertyChanged(); OnPropertyChanged(nameof(BackgroundImageIsVisible)); OnPropertyChanged(nameof(TitleIsVisible)); OnPropertyChanged(nameof(DescriptionIsVisible)); }
        }

        public bool BackgroundImageIsVisible
        {
            get
            {
                // The null check comes first, so reading a flag before ServiceDetail is set
                // returns false and does not throw.
                if (ServiceDetail == null) return false;
                // A URL of only spaces counts as missing, the same as null or "".
                if (string.IsNullOrWhiteSpace(ServiceDetail.ImageUrl)) return false;
                return true;
            }
        }

        public bool TitleIsVisible
        {
            get
            {
                if (ServiceDetail == null) return false;
                if (string.IsNullOrWhiteSpace(ServiceDetail.Title)) return false;
                return true;
            }
        }

        public bool DescriptionIsVisible
        {
            get
            {
                if (ServiceDetail == null) return false;
                if (string.IsNullOrWhiteSpace(ServiceDetail.Description)) return false;
                return true;
            }
        }
    }
}
