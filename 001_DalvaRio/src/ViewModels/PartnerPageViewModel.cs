using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Windows.Input;
using Acr.UserDialogs;
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.APIRequest;
using DalvaRio.Service.APIResponses;
using DalvaRio.Service.Infra;
using DalvaRio.Service.Services;
using DalvaRio.Utils;
using Plugin.ExternalMaps;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;


namespace DalvaRio.ViewModels
{
    /// <summary>
    /// View model for the partner detail screen. OnNavigatedTo fills it from the "PartnerSelected"
    /// navigation parameter. It also handles favouriting, external links, map directions and the
    /// tab switching between address, observation and social sections.
    /// </summary>
    public class PartnerPageViewModel : BindableBase,INavigationAware
    {
        private Partner _partnerSelected;
        public Partner PartnerSelected
        {
            get => _partnerSelected;
            set => SetProperty(ref _partnerSelected, value);
        }

        public Action LoadedPayments { get; set; }

        /// <summary>
        /// When true, the observation tab shows the partner's sales text under the "Oferta" title
        /// instead of its observations.
        /// </summary>
        public bool Origin;
        
        private string _hotDealsImage;
        public string HotDealsImage
        {
            get => _hotDealsImage;
            set => SetProperty(ref _hotDealsImage, value);
        }

        /// <summary>
        /// HeartRegular and HeartSolid are always set as a pair with opposite values. The outline
        /// heart is the starting state.
        /// </summary>
        private bool _heartRegular = true;
        public bool HeartRegular
        {
            get => _heartRegular;
            set => SetProperty(ref _heartRegular, value);
        }

        private bool _heartSolid;
        public bool HeartSolid
        {
            get => _heartSolid;
            set => SetProperty(ref _heartSolid, value);
        }

        private string _partnerName;
        public string PartnerName
        {
            get => _partnerName;
            set => SetProperty(ref _partnerName, value);
        }

        private string _partnerType;
        public string PartnerType
        {
            get => _partnerType;
            set => SetProperty(ref _partnerType, value);
        }

        private string _tabObservation = "Observações";
        public string TabObservation
        {
            get => _tabObservation;
            set => SetProperty(ref _tabObservation, value);
        }


        private string _workingSchedule;

        public string WorkinSchedule
        {
            get => _workingSchedule;
            set => SetProperty(ref _workingSchedule, value);
        }

        private string _discont;

        public string Discont
        {
            get => _discont;
            set => SetProperty(ref _discont, value);
        }

        private double _ratingAvg;

        public double RatingAvg
        {
            get => _ratingAvg;
            set => SetProperty(ref _ratingAvg, value);
        }

        private int _ratingAmont;

        public int RatingAmont
        {
            get => _ratingAmont;
            set => SetProperty(ref _ratingAmont, value);
        }

        private bool _paymentStackIsVisible;
        
        public bool PaymentStackIsVisible
        {
            get => _paymentStackIsVisible;
            set => SetProperty(ref _paymentStackIsVisible, value);
        }
        
        private bool _isVisibleRatingView;
        
        public bool IsVisibleRatingView
        {
            get => _isVisibleRatingView;
            set => SetProperty(ref _isVisibleRatingView, value);
        }
        
        private bool _agreementStackIsVisible = true;
        
        public bool AgreementStackIsVisible
        {
            get => _agreementStackIsVisible;
            set => SetProperty(ref _agreementStackIsVisible, value);
        }
        
        private bool _observationIsVisible = true;
        
        public bool ObservationIsVisible
        {
            get => _observationIsVisible;
            set => SetProperty(ref _observationIsVisible, value);
        }

        private bool _addressIsVisible;
        public bool AddressIsVisible
        {
            get => _addressIsVisible;
            set => SetProperty(ref _addressIsVisible, value);
        }

        private bool _socialIsVisible;
        public bool SocialIsVisible
        {
            get => _socialIsVisible;
            set => SetProperty(ref _socialIsVisible, value);
        }

        private string _agreements;

        public string Agreements
        {
            get => _agreements;
            set => SetProperty(ref _agreements, value);
        }

        private string _observation;

        public string Observation
        {
            get => _observation;
            set => SetProperty(ref _observation, value);
        }

        private string _observationInfo;

        public string ObservationInfo
        {
            get => _observationInfo;
            set => SetProperty(ref _observationInfo, value);
        }

        private string _address;

        public string Address
        {
            get => _address;
            set => SetProperty(ref _address, value);
        }

        private string _city;

        public string City
        {
            get => _city;
            set => SetProperty(ref _city, value);
        }

        private string _latitude;

        public string Latitude
        {
            get => _latitude;
            set => SetProperty(ref _latitude, value);
        }

        private bool _isVisiblePTB;
        
        public bool IsVisiblePTB
        {
            get => _isVisiblePTB;
            set => SetProperty(ref _isVisiblePTB, value);
        }

        private string _longitude;

        public string Longitude
        {
            get => _longitude;
            set => SetProperty(ref _longitude, value);
        }

        private bool _iconTw;
        
        public bool IconTw
        {
            get => _iconTw;
            set => SetProperty(ref _iconTw, value);
        }
        
        private bool _iconInsta;
        
        public bool IconInsta
        {
            get => _iconInsta;
            set => SetProperty(ref _iconInsta, value);
        }

        private bool _iconFace;
        
        public bool IconFace
        {
            get => _iconFace;
            set => SetProperty(ref _iconFace, value);
        }

        private bool _nothingSocial;
        
        public bool NothingSocial
        {
            get => _nothingSocial;
            set => SetProperty(ref _nothingSocial, value);
        }

        public string urlFace;
        public string urlInsta;
        public string urlTw;
        public bool   onFace;
        public bool   onInsta;
        public bool   onTw;

        public ICommand TapTwitter
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        // A null or malformed URL makes the Uri constructor throw. The exception
                        // is only logged.
                        Device.OpenUri(new Uri(urlTw));
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e);
                    }
                });
            }
        }
        
        public ICommand TapFace
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        Device.OpenUri(new Uri(urlFace));
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e);
                    }
                });
            }
        }
        
        public ICommand TapInsta
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        Device.OpenUri(new Uri(urlInsta));
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e);
                    }
                });
            }
        }

        private Reaction _existingReaction;
        public ICommand TapHeart
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        UserDialogs.Instance.ShowLoading();
                        // When a favourite reaction came with the partner, it is updated by its
                        // uuid; otherwise a new one is created. _existingReaction is set in
                        // OnNavigatedTo and when a new one is created.
                        if (_existingReaction != null)
                        {
                            ReactionResponse responseUpdateReaction =
                                await ClinicalServices.UpdateFavoritePartner(_existingReaction.reactionUuid,
                                    DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo);
                            if (responseUpdateReaction.Error == null)
                            {
                                // The server's reactionValueNumeric decides the heart state: 1
                                // means solid, any other value means regular. No local toggling is
                                // done.
                                if (responseUpdateReaction.Response.reactionValueNumeric == 1)
                                {
                                    HeartSolid = true;
                                    HeartRegular = false;
                                    
                                    // Reactions is replaced with the single returned reaction. The
                                    // partner handed back by BackTap then carries the latest
                                    // favourite state.
                                    if (_partnerSelected.Reactions != null && _partnerSelected.Reactions.Any())
                                    {
                                        _partnerSelected.Reactions.Clear();
                                        _partnerSelected.Reactions.Add(responseUpdateReaction.Response);
                                    }
                                    else
                                    {
                                        _partnerSelected.Reactions = new List<Reaction>
                                            {responseUpdateReaction.Response};
                                    }
                                }
                                else
                                {
                                    HeartRegular = true;
                                    HeartSolid = false;
                                    
                                    if (_partnerSelected.Reactions != null && _partnerSelected.Reactions.Any())
                                    {
                                        _partnerSelected.Reactions.Clear();
                                        _partnerSelected.Reactions.Add(responseUpdateReaction.Response);
                                    }
                                    else
                                    {
                                        _partnerSelected.Reactions = new List<Reaction>
                                            {responseUpdateReaction.Response};
                                    }
                                }
                            }
                            else
                            {
                                await UserDialogs.Instance.AlertAsync("Houve um erro ao favoritar.");
                            }
                        }
                        else
                        {
                            ReactionResponse response = await ClinicalServices.FavoritePartner(
                                new FirstReactionRequest
                                    {objectIdentifier = _partnerSelected.Uuid, objectType = "Provider", reactionType = "favorite", objectSpecialization = "partners"},
                                DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo);
                            if (response.Error == null)
                            {
                                _existingReaction = response.Response;
                                if (response.Response.reactionValueNumeric == 1)
                                {
                                    HeartSolid = true;
                                    HeartRegular = false;
                                    
                                    if (_partnerSelected.Reactions != null && _partnerSelected.Reactions.Any())
                                    {
                                        _partnerSelected.Reactions.Clear();
                                        _partnerSelected.Reactions.Add(response.Response);
                                    }
                                    else
                                    {
                                        _partnerSelected.Reactions = new List<Reaction> {response.Response};
                                    }
                                }
                                else
                                {
                                    HeartSolid = false;
                                    HeartRegular = true;
                                    
                                    if (_partnerSelected.Reactions != null && _partnerSelected.Reactions.Any())
                                    {
                                        _partnerSelected.Reactions.Clear();
                                        _partnerSelected.Reactions.Add(response.Response);
                                    }
                                    else
                                    {
                                        _partnerSelected.Reactions = new List<Reaction> {response.Response};
                                    }
                                }
                            }
                            else
                            {
                                await UserDialogs.Instance.AlertAsync("Houve um erro ao favoritar.");
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        UserDialogs.Instance.HideLoading();
                    }
                });
            }
        }

        private INavigationService _navigationService;
        
        public ICommand BackTap
        {
            get
            {
                return new Command(() =>
                {
                    // The partner goes back under "refreshObject", including any Reactions that
                    // TapHeart replaced.
                    var parameters = new NavigationParameters
                    {
                        { "refreshObject", _partnerSelected }
                    };
                    _navigationService.GoBackAsync(parameters);
                });
            }
        }

        public ICommand TapMaps
        {
            get
            {
                return new Command(() =>
                {
                   // An address with fewer than five comma-separated parts, or none, opens no map.
                   // Parts 0 and 1 are joined in reverse order to form the street line, and parts
                   // 2, 3 and 4 go to the next three arguments. With the example above, the street
                   // becomes " 10 Rua A".
                   List<string> endereco= GetAddres(Address ?? "");
                   if (endereco.Count >= 5)
                       CrossExternalMaps.Current.NavigateTo(PartnerName, endereco[1] + " " + endereco[0], endereco[2], endereco[3] ,endereco[4] , "BR", "BR");
                });
            }
        }

        public void RedeSociais()
        {
            try
            {
                if (_partnerSelected != null)
                {
                    // Only the first contact of each network is used. These flags and URLs are
                    // only ever set to true or filled in here, never cleared.
                    if (_partnerSelected.TypeContactsTWITTER != null && _partnerSelected.TypeContactsTWITTER.Any())
                    {
                        var contact = _partnerSelected.TypeContactsTWITTER.FirstOrDefault();
                        IconTw = true;
                        urlTw = contact;
                        onTw = true;
                    }
                    if (_partnerSelected.TypeContactsINSTAGRAM != null && _partnerSelected.TypeContactsINSTAGRAM.Any())
                    {
                        var contact = _partnerSelected.TypeContactsINSTAGRAM.FirstOrDefault();
                        IconInsta = true;
                        urlInsta = contact;
                        onInsta = true;
                    }
                    if (_partnerSelected.TypeContactsFACEBOOK != null && _partnerSelected.TypeContactsFACEBOOK.Any())
                    {
                        var contact = _partnerSelected.TypeContactsFACEBOOK.FirstOrDefault();
                        IconFace = true;
                        urlFace = contact;
                        onFace = true;
                    }

                    // NothingSocial is set only when all three lists are null. Empty but non-null
                    // lists leave it false.
                    if (_partnerSelected.TypeContactsFACEBOOK == null 
                        && _partnerSelected.TypeContactsINSTAGRAM == null 
                        && _partnerSelected.TypeContactsTWITTER == null)
                    {
                        NothingSocial = true;
                    }
                        

                    
                }
            }

            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        public ICommand TapWhatsAppIcon
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        if (_partnerSelected.Contacts.Any())
                        {
                            // Only the first contact with a non-empty ValueComplement1 is checked.
                            // If that contact is not tagged "whatsapp", nothing opens, even when a
                            // later contact is.
                            if (_partnerSelected.Contacts.FirstOrDefault(arg => !string.IsNullOrEmpty(arg.ValueComplement1))!=null)
                            {
                                if (_partnerSelected.Contacts.FirstOrDefault(arg => !string.IsNullOrEmpty(arg.ValueComplement1)).ValueComplement1 == "whatsapp")
                                {
                                    if (_partnerSelected.Contacts.FirstOrDefault(arg => !string.IsNullOrEmpty(arg.ValueComplement1)).ValueComplement1 == "whatsapp")
                                    {
                                        var stringFunctions = new StringFunctions();
                                        string url = stringFunctions.RemoveAccents(_partnerSelected.Contacts.FirstOrDefault(arg => !string.IsNullOrEmpty(arg.ValueComplement1)).Value);
                                        // A number that already begins with 55 only gets a "+";
                                        // any other number gets "+55". So "11987654321" becomes
                                        // "+5511987654321" and "5511987654321" becomes
                                        // "+5511987654321". A number that happens to start with 55
                                        // is treated as already carrying that prefix.
                                        if (url.StartsWith("55", StringComparison.CurrentCulture))
                                        {
                                            url = "+" + url;
                                        }
                                        else
                                        {
                                            url = "+55" + url;
                                        }

                                        if (!String.IsNullOrEmpty(_partnerSelected.PartnerDiscountPercentTitle))
                                        {
                                            // The check ignores case. A title containing "esp"
                                            // drops the "de" before the title; any other title,
                                            // such as "10%", gives "... fornece desconto de 10%
                                            // para ...". The whole message is URL-encoded before
                                            // it is added to the query.
                                            if (_partnerSelected.PartnerDiscountPercentTitle.ToLower().Contains("esp"))
                                            {
                                                Device.OpenUri(new Uri(
                                                    "https://api.whatsapp.com/send?phone=" + url + "&text=" +
                                                    HttpUtility.UrlEncode("Oi, vi que " + _partnerSelected.BusinessName + ", fornece desconto " +
                                                                          _partnerSelected.PartnerDiscountPercentTitle + " para usuários #MySaúde !")));
                                            }
                                            else
                                            {
                                                Device.OpenUri(new Uri(
                                                    "https://api.whatsapp.com/send?phone=" + url + "&text=" +
                                                    HttpUtility.UrlEncode("Oi, vi que " + _partnerSelected.BusinessName + ", fornece desconto de " +
                                                                          _partnerSelected.PartnerDiscountPercentTitle + " para usuários #MySaúde !")));
                                            }
                                            
                                        }
                                        else
                                        {
                                            // When there is no discount title, a fixed text that
                                            // is already encoded is sent, not one built from
                                            // partner data.
                                            Device.OpenUri(new Uri(
                                                "https://api.whatsapp.com/send?phone=" + url + "&text=Ol%C3%A1!%20#"));
                                        }

                                    }
                                }
                            }
                            
                        }
                    }
                    catch (Exception e)
                    {
                        // Any failure, including a null Contacts list or an invalid number, is
                        // shown to the user with the raw exception message.
                        await UserDialogs.Instance.AlertAsync(new AlertConfig()
                        {
                            Title = "Alerta",
                            Message = e.Message
                        });
                    }
                    finally
                    {
                        UserDialogs.Instance.HideLoading();
                    }
                });
            }
        }

        public ICommand TapGlobalImageIcon
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        if (_partnerSelected!=null)
                        {
                            if (_partnerSelected.TypeContactsURLCOMERCIAL != null && _partnerSelected.TypeContactsURLCOMERCIAL.Any())
                            {
                                // Only the first commercial URL is opened. An invalid one is
                                // reported to the user with the exception's message.
                                Device.OpenUri(new Uri(_partnerSelected.TypeContactsURLCOMERCIAL.FirstOrDefault()));
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        await UserDialogs.Instance.AlertAsync(new AlertConfig()
                        {
                            Title = "Alerta",
                            Message = e.Message
                        });
                    }
                    finally
                    {
                        UserDialogs.Instance.HideLoading();
                    }
                });
            }
        }

        /// <summary>
        /// Splits on every comma and keeps any spaces next to it. "Rua A, 10, Centro, Cidade, SP"
        /// gives ["Rua A", " 10", " Centro", " Cidade", " SP"]. Two commas in a row give a null
        /// segment, an address with no comma gives one segment, and an empty string gives a single
        /// null segment. The address must not be null.
        /// </summary>
        public List<string> GetAddres(string address)
        {
            Char[] chars = address.ToArray();
            List<string> segments = new List<string>();
            segments.Clear();
            string aux = null;

            foreach (Char c in chars)
            {
                if (c != ',')
                {
                    aux += c.ToString();
                }
                else
                {
                    segments.Add(aux);
                    aux = null;
                }
            }
            segments.Add(aux);
            return segments;
        }

        public ICommand TapAddress
        {
            get
            {
                return new Command(() =>
                {
                    // The three tab commands keep exactly one of the address, observation and
                    // social sections visible.
                    SocialIsVisible = false;
                    ObservationIsVisible = false;
                    AddressIsVisible = true;

                });
            }
        }
        
        public ICommand TapObs
        {
            get
            {
                return new Command(() =>
                {
                    AddressIsVisible = false;
                    SocialIsVisible = false;
                    ObservationIsVisible = true;
                });
            }
        }
        
        public ICommand TapSocial
        {
            get
            {
                return new Command(() =>
                {
                    AddressIsVisible = false;
                    ObservationIsVisible = false;
                    SocialIsVisible = true;
                });
            }
        }

        public PartnerPageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }    
    
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey("FireImage"))
            {
                // The flag is OR-ed, so once a navigation sets it, it stays true for later
                // navigations to this instance. It is set only when the "FireImage" value equals
                // the string form of Color.Gray.
                Origin |= ((string) parameters["FireImage"])==Color.Gray.ToString();
            }
            if (parameters.ContainsKey("PartnerSelected"))
            {
                _partnerSelected = parameters["PartnerSelected"] as Partner;
                if (_partnerSelected != null)
                {
                    PartnerName = _partnerSelected.BusinessName;
                    Address = _partnerSelected.Address;
                    HotDealsImage = _partnerSelected.PartnerImageLogoImage;
                    Discont = _partnerSelected.PartnerDiscountPercentTitle;
                    // HTML line breaks are turned into newlines so the label can show the text
                    // without rendering HTML.
                    Observation = RegexUtils.ReplaceBRWithNewline(_partnerSelected.PartnerObservationHtml);
                    Agreements = _partnerSelected.PartnerAgreementHealthsTitle;
                    WorkinSchedule = _partnerSelected.PartnerBusinessHoursTitle;
                    TabObservation = "Observações";
                    RedeSociais();
                    

                    // The discount string is itself the message sender here, not this view model;
                    // a partner without a discount title sends an empty one, as a null sender throws.
                    MessagingCenter.Send(Discont ?? "","Discont");

                    // This must run after the default assignments above so that the sales text and
                    // the "Oferta" label override the observation text and its tab title.
                    if (Origin)
                    {
                        Observation = (string)parameters["PartnerSalesHtml"];
                        TabObservation = "Oferta";
                    }

                    PartnerType = _partnerSelected.PartnerTypeTitle;
                    // The partner-type badge is always shown once a partner is loaded, even if its
                    // title is empty.
                    IsVisiblePTB = true;

                    // The agreement and payment sections are hidden when their title is null or
                    // empty.
                    if (!string.IsNullOrEmpty(_partnerSelected.PartnerAgreementHealthsTitle))
                    {
                        AgreementStackIsVisible = true;
                    }
                    else
                    {
                        AgreementStackIsVisible = false;
                    }

                    if (!string.IsNullOrEmpty(_partnerSelected.PartnerPaymentMethodsTitle))
                    {
                        PaymentStackIsVisible = true;
                    }
                    else
                        {
                            PaymentStackIsVisible = false;
                        }

                    // LoadedPayments is called only when there is a payment-methods title. When
                    // that happens, the page must have assigned the callback before navigation, or
                    // this throws a NullReferenceException.
                    if (!string.IsNullOrEmpty(_partnerSelected.PartnerPaymentMethodsTitle))
                    {
                        LoadedPayments();
                    }

                    // When Reactions is null or empty, neither heart flag is touched, so the heart
                    // keeps its current state (regular by default).
                    if (_partnerSelected.Reactions?.Count() > 0)
                    {

                        // Only the first reaction of type "favorite" counts. Storing it here makes
                        // TapHeart update that reaction instead of creating a second one.
                        Reaction reaction = _partnerSelected.Reactions
                            .Where(x => x.reactionType == "favorite").FirstOrDefault();
                        
                        if (reaction != null)
                        {
                            if (reaction.reactionValueNumeric == 1)
                            {
                                HeartSolid = true;
                                HeartRegular = false;
                            }
                            else
                            {
                                HeartSolid = false;
                                HeartRegular = true;
                            }
                            _existingReaction = reaction;
                        }
                        else
                        {
                            HeartSolid = false;
                            HeartRegular = true;
                        }
                        
                    }
                    
                    // This is sent last, after every bound property has been filled from the
                    // partner.
                    MessagingCenter.Send(_partnerSelected, "MAPS");

                }
            }
        }


        public void OnNavigatingTo(INavigationParameters parameters)
        {
        }
    }    
}
