using System;
using System.Diagnostics;
using System.Threading.Tasks;
using DalvaRio.Service.Infra;
using Prism.Navigation;
using Xamarin.Forms;
using static DalvaRio.Utils.Enums;

namespace DalvaRio.ViewModels
{
    /// <summary>
    /// The iOS diary, and the full sync both platforms run: upload first, then the four downloads.
    /// The list taps open the same pages as DiaryPageViewModel.DiarySelected.
    /// </summary>
    public partial class DiaryPageIOSViewModel
    {
        DateTime _datePickerRec = DateTime.Now;

        public DiaryPageIOSViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        public DateTime DatePickerRec
        {
            get => _datePickerRec;
            set => SetProperty(ref _datePickerRec, value);
        }

        public Task DiarySelected(string text)
        {
            return new DiaryPageViewModel(navigationService) { DiaryDate = DiaryDate }.DiarySelected(text);
        }

        /// <summary>
        /// A download step ended in an exception (2 daily health, 3 allergy, 4 health history,
        /// 5 medication): the step counts as failed.
        /// </summary>
        public Task<bool> VerifyBackgroundException(int step)
        {
            Debug.WriteLine("Diary download step " + step + " failed");
            return Task.FromResult(false);
        }

        /// <summary>
        /// Sends what is not synced yet and then receives everything the server holds (after the
        /// last good sync when syncAll is set). "Progress" goes from 0 to 100; 100 ends the sync
        /// service's notification. The result is stored by the callers as the config's Error.
        /// </summary>
        public async Task<SyncStatus> SyncAll(bool syncAll)
        {
            DalvaRioApplication.IsSync = true;
            var status = SyncStatus.Ok;
            try
            {
                _config = await App.Database.GetConnectionAsync(DalvaRioApplication.People.Uuid.ToString());
                var now = DateTime.Now;

                if (!await SendInfo(now))
                    status = SyncStatus.SendError;
                MessagingCenter.Send("50", "Progress");

                ReceiveCurrentPage = 0;
                ReceiveTotalPage = 0;
                var received = await Receive_Person_Daily_Health(now, ReceiveCurrentPage, false, null, syncAll);
                MessagingCenter.Send("65", "Progress");

                ReceiveCurrentPage = 0;
                ReceiveTotalPage = 0;
                received &= await Receive_Person_Allergy(now, ReceiveCurrentPage, false, null, syncAll);
                MessagingCenter.Send("75", "Progress");

                ReceiveCurrentPage = 0;
                ReceiveTotalPage = 0;
                received &= await Receive_Person_HealthHistory(now, ReceiveCurrentPage, false, null, syncAll);
                MessagingCenter.Send("85", "Progress");

                ReceiveCurrentPage = 0;
                ReceiveTotalPage = 0;
                received &= await Receive_Person_Medication(now, ReceiveCurrentPage, false, null, syncAll);

                if (!received)
                    status = status == SyncStatus.SendError ? SyncStatus.Error : SyncStatus.ReceiveError;
            }
            catch (Exception)
            {
                status = SyncStatus.Error;
            }

            MessagingCenter.Send("100", "Progress");
            DalvaRioApplication.IsSync = false;
            return status;
        }
    }
}
