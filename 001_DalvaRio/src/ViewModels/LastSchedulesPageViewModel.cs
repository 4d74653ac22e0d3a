/*
 * Lists the person's scheduled services from today through 2030-12-31, fetched page by page from
 * UserServices.GetSchedulesByPerson. LoadDataAsync fills the shared Schedules collection and gives
 * each item display text, colors and a provider name. It also keeps the refresh flag, the iOS-only
 * IsEnableWaitRequest flag and the no-results footer in step with the request. OnNavigatedTo
 * starts a load on a new navigation or after a cancellation, and NavigateToDetailPage opens one
 * schedule in ScheduledServiceDetailPage.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DalvaRio.Helpers;
using DalvaRio.Service;
using DalvaRio.Service.Infra;
using Prism.Navigation;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    public class LastSchedulesPageViewModel : ViewModelBase
    {
        /// <summary>
        /// These are plain fields, so changing them raises no PropertyChanged. A non-paginated load
        /// resets CurrentPage to 1 and takes TotalPage from the response.
        /// </summary>
        public bool HasMorePage;
        public int CurrentPage;
        public int TotalPage;
        private bool _footerNoResultsIsVisible;
        INavigationService _navigationService;

        #region [PROPERTIES]
        public string Title { get => _title; set => SetProperty(ref _title, value); }
        private string _title = "Últimos Agendamentos";
        public Color NavigationBarColor { get => _navigationBarColor; set => SetProperty(ref _navigationBarColor, value); }
        private Color _navigationBarColor = Color.FromHex("#1b9ac8");
        public Color BackButtonColor { get => _backButtonColor; set => SetProperty(ref _backButtonColor, value); }
        private Color _backButtonColor = Color.White;
        public Color TitleColor { get => _titleColor; set => SetProperty(ref _titleColor, value); }
        private Color _titleColor = Color.White;

        #endregion
        #region [COMMANDS]
        public ICommand TapBack
        {
            get
            {
                return new Command(
                    async () =>
                    {
                        await _navigationService.GoBackAsync();
                    });
            }
        }
        public ObservableCollection<DalvaRio.Service.APIObjects.ServiceScheduled> Schedules { get; set; }
        public object UserImage { get; private set; }
        public DateTime CalendarMonthDate { get; private set; }
        public bool ListOfSchedulesIsRefreshing
        {
            get
            {
                return _listOfSchedulesIsRefreshing;
            }
            set
            {
                SetProperty(ref _listOfSchedulesIsRefreshing, value, "ListOfSchedulesIsRefreshing");
            }
        }
        private bool _listOfSchedulesIsRefreshing;
        public bool FooterNoResultsIsVisible
        {
            get
            {
                return _footerNoResultsIsVisible;
            }
            set
            {
                SetProperty(ref _footerNoResultsIsVisible, value, "FooterNoResultsIsVisible");
            }
        }
        #endregion
        public void NavigateToDetailPage(DalvaRio.Service.APIObjects.ServiceScheduled service)
        {
            var parameters = new NavigationParameters();

            parameters.Add("SelectedService", service);
            _navigationService.NavigateAsync("ScheduledServiceDetailPage", parameters);
        }
        public async Task LoadDataAsync(int _page, bool fromPagination = false)
        {
            // This runs before the try, so an exception from the token check becomes no alert here
            // and leaves the refresh flags untouched.
            await LoginHelper.CheckAccessToken(_navigationService, false);
            try
            {
                // Both branches turn the refresh indicator on; only iOS also clears
                // IsEnableWaitRequest, and the finally block sets it back.
                if (Device.RuntimePlatform == "iOS")
                {
                    ListOfSchedulesIsRefreshing = true;
                    IsEnableWaitRequest = false;
                }
                else
                {
                    ListOfSchedulesIsRefreshing = true;
                }

                var responseSchedules = await UserServices.GetSchedulesByPerson(_page, DalvaRioApplication.LoginUserInfo.UuidPerson, DateTime.Now.ToString("yyyy-MM-dd"), "2030-12-31", DalvaRioApplication.AccessTokenToLogin);
                if (responseSchedules.Error == null)
                {

                    // A fresh load empties the list and restarts at page 1, while a paginated load
                    // appends and keeps the earlier TotalPage. Example: TotalPages 3 gives
                    // CurrentPage 1 and HasMorePage true, and TotalPages 1 gives false.
                    if (!fromPagination)
                    {
                        Schedules.Clear();
                        TotalPage = responseSchedules.Response.TotalPages;
                        CurrentPage = 1;
                    }

                    if (CurrentPage < TotalPage)
                    {
                        HasMorePage = true;
                    }
                    else
                    {
                        HasMorePage = false;
                    }
                    foreach (DalvaRio.Service.APIObjects.ServiceScheduled item in responseSchedules.Response.Items)
                    {
                        FooterNoResultsIsVisible = false;
                        // A missing color becomes black. A missing ProviderName takes
                        // ProfessionalName, or StateI18NText when that is null too.
                        if (item.TypeAttendanceColor == null)
                        {
                            item.TypeAttendanceColor = "#000000";
                        }
                        if (item.ProviderName == null)
                        {
                            if (item.ProfessionalName != null)
                            {
                                item.ProviderName = item.ProfessionalName;
                            }
                            else
                            {
                                item.ProviderName = item.StateI18NText;
                            }
                        }

                        // hh is a 12-hour hour, so 14:30 is written 02:30 followed by the
                        // culture's tt designator. Provider is read without a check: if it is
                        // null, the catch shows the message and the items already added stay.
                        item.FormattedText = "Dia: " + item.DatetimeSchedule.ToString("dd/MM/yyyy") + " às " + item.DatetimeSchedule.ToString("hh:mm tt");
                        item.StatusColor = "#BABABA";
                        item.ProviderImage = item.Provider.PhotoPresentation;

                        Schedules.Add(item);
                    }
                }
                else
                {

                    // On an API error the list keeps its earlier contents, because Clear runs only
                    // on success.
                    await UserDialogs.Instance.AlertAsync(responseSchedules.Error.Description, null, null);
                }

            }
            catch (Exception e)
            {
                await UserDialogs.Instance.AlertAsync(e.Message, null, null);
            }
            finally
            {
                // This runs on success, API error and exception alike, so the footer follows the
                // final Schedules count and the refresh state is always restored.
                if (Schedules.Count == 0)
                {
                    FooterNoResultsIsVisible = true;
                }
                else
                {
                    FooterNoResultsIsVisible = false;

                }
                if (Device.RuntimePlatform == "iOS")
                {
                    ListOfSchedulesIsRefreshing = false;
                    IsEnableWaitRequest = true;
                }
                else
                {
                    ListOfSchedulesIsRefreshing = false;
                }
            }
        }
        public LastSchedulesPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            Schedules = new ObservableCollection<Service.APIObjects.ServiceScheduled>();
            _navigationService = navigationService;
        }
        private bool _isEnableWaitRequest = true;
        public bool IsEnableWaitRequest
        {
            get
            {
                return _isEnableWaitRequest;
            }
            set
            {
                SetProperty(ref _isEnableWaitRequest, value, "IsEnableWaitRequest");
            }
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // The call is not awaited. On the first navigation CurrentPage is still 0, and because
            // fromPagination is false the load clears the list and sets CurrentPage to 1.
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                LoadDataAsync(CurrentPage);
            }
            // An IsCancelService parameter starts a full reload from page 0, which rebuilds the
            // list.
            if (parameters.ContainsKey("IsCancelService"))
            {
                CurrentPage = 0;
                LoadDataAsync(CurrentPage);
            }
        }


    }
}
