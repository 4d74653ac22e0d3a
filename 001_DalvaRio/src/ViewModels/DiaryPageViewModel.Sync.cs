/*
 * Gives the Android diary its download and full-sync entry points by handing each call to a new
 * DiaryPageIOSViewModel built on the same navigation service. The two downloads first copy this
 * page's _config into that instance, so they run on its connection. SyncAll copies nothing,
 * because it loads its own config from the database for the current person.
 */
using System;
using System.Threading.Tasks;
using DalvaRio.Service.AsyncOff.Models;
using Prism.Navigation;
using static DalvaRio.Utils.Enums;

namespace DalvaRio.ViewModels
{
    /// <summary>
    /// The Android diary. The daily-health and allergy downloads and the full sync are
    /// DiaryPageIOSViewModel's; they run there, on this page's connection config.
    /// </summary>
    public partial class DiaryPageViewModel
    {
        INavigationService _navigationService;
        DateTime _dateReceive;
        DateTime _datePickerDiary = DateTime.Now;

        public DiaryPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;
        }

        public DateTime DatePickerDiary
        {
            get => _datePickerDiary;
            set => SetProperty(ref _datePickerDiary, value);
        }

        public Task<bool> Receive_Person_Daily_Health(DateTime dateTime, int _page, bool fromPagination = false, SyncDataToAnalize syncDataToAnalize = null, bool syncAll = false)
        {
            // Each call uses a fresh instance, so only _config carries over; any other state the
            // download keeps lives and ends with that instance.
            return new DiaryPageIOSViewModel(_navigationService) { _config = _config }.Receive_Person_Daily_Health(dateTime, _page, fromPagination, syncDataToAnalize, syncAll);
        }

        public Task<bool> Receive_Person_Allergy(DateTime dateTime, int _page, bool fromPagination = false, SyncDataToAnalize syncDataToAnalize = null, bool syncAll = false)
        {
            return new DiaryPageIOSViewModel(_navigationService) { _config = _config }.Receive_Person_Allergy(dateTime, _page, fromPagination, syncDataToAnalize, syncAll);
        }

        public Task<SyncStatus> SyncAll(bool syncAll)
        {
            return new DiaryPageIOSViewModel(_navigationService).SyncAll(syncAll);
        }
    }
}
