/*
 * Display data for one partner offer. It keeps the Partner object plus text and image fields taken
 * from it. Its tap command opens the partner's page through the Navigation service stored on the
 * item.
 */
using DalvaRio.Service.APIObjects;
using Prism.Navigation;
using System.Windows.Input;
using Xamarin.Forms;

namespace DalvaRio.Models
{
    public class HotDealsModel
    {
        public Partner Partner { get; set; }

        public string BusinessName { get; set; }
        public string PartnerBusinessHoursTitle { get; set; }
        public string PartnerDiscountPercentTitle { get; set; }
        public string PartnerImageCoverMobileImage { get; set; }
        public string Name { get; set; }
        public string PartnerImageLogoImage { get; set; }
        public string PartnerSalesComplement { get; set; }
        public string PartnersSalesHtml { get; set; }
        public string PartnersSalesTitle { get; set; }

        /// <summary>
        /// Must be set before TapCommand runs. Nothing here assigns it.
        /// </summary>
        public INavigationService Navigation { get; set; }

        public ICommand TapCommand
        {
            get
            {
                // Every read of TapCommand builds a new command. It passes Partner under
                // "PartnerSelected" to "PartnerPage" and does not await the navigation.
                return new Command(() =>
                {
                    var _PartnerSelected = new NavigationParameters();
                    _PartnerSelected.Add("PartnerSelected", Partner);
                    Navigation.NavigateAsync("PartnerPage",_PartnerSelected);
                });
            }
        }
    }
}
