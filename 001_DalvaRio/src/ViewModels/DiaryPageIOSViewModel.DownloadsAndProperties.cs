/*
 * Downloads a user's health-history and medication records from the clinical service, stores the
 * ones not yet saved locally, and holds the bindable properties of the iOS diary page. Each
 * download method reads the rows already in the local database and fetches the people-group
 * identifier if the configuration has none. It then queries one template by an after-date or by a
 * period, and maps each new item into a local table row. The ObjectUuid helper methods filter out
 * duplicates by substring match. Both methods share the paging state in ReceiveTotalPage,
 * ReceiveCurrentPage and ReceiveHasMorePage, and each calls itself for the next page.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DalvaRio.Models;
using DalvaRio.Service;
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.APIRequest;
using DalvaRio.Service.APIResponseBase;
using DalvaRio.Service.AsyncOff.Models;
using DalvaRio.Service.Infra;
using DalvaRio.Service.Services;
using DalvaRio.Utils;
using Newtonsoft.Json;
using Prism.Navigation;
using Xamarin.Forms;

#endregion

namespace DalvaRio.ViewModels
{
    public partial class DiaryPageIOSViewModel : BaseDiaryViewModel
    {
        /// <summary>
        /// Fetches health-history records for one template and saves new ones, returning true when
        /// the work finishes or the exception handler's result otherwise. With syncAll it asks for
        /// records after the _afterDate field; without it, for records from DateTime.MinValue up to
        /// dateTime. The first call should pass fromPagination false so the page counters are
        /// reset; later page calls pass true.
        /// </summary>
        public async Task<bool> Receive_Person_HealthHistory(DateTime dateTime, int _page, bool fromPagination = false, SyncDataToAnalize syncDataToAnalize = null, bool syncAll = false)
        {
            try
            {
                // Read once at the start of every call, including each recursive page call, and
                // used only for the duplicate check further down.
                var listOfHealthHistory = await App.Database.GetListOfHealthHistoryAsync(DalvaRioApplication.LoginUserInfo.Uuid);
                var dateTimeMethods = new DateTimeMethods();

                // The group identifier is fetched only when the configuration value is null and is
                // then kept for later calls. If it is an empty string, no lookup happens and the
                // query block below is skipped.
                if (_config.PeopleGroupUuid == null)
                {
                    var responseUserGroupInfo = await UserServices.GetPeopleGroupByDocument(DalvaRioApplication.LoginUserInfo.DomainUsed,
                        DalvaRioApplication.AccessTokenToLogin);
                    _config.PeopleGroupUuid = responseUserGroupInfo.Response.Uuid.ToString();
                }


                // Debug-only tracing: stamps the shared analysis list with this sync's id and
                // inserts it. The same step repeats after the request, so a debug run with
                // syncDataToAnalize inserts twice per call.
                if (DalvaRioConfiguration.IsDebug)
                {
                    if (syncDataToAnalize != null)
                    {
                        DalvaRioApplication.SyncDataToAnalizeItemsList.IdSyncDataToAnalize = syncDataToAnalize.Id;
                        await App.Database.InsertObjectAsync(DalvaRioApplication.SyncDataToAnalizeItemsList);
                    }
                }

                // Reset before the query so that a missing group, an error response or a thrown
                // exception leaves it false and the recursion below stops.
                ReceiveHasMorePage = false;

                if (!string.IsNullOrEmpty(_config.PeopleGroupUuid))
                {
                    var responseHealthHistory = new CompositionListResponse();
                    // Full sync asks for every completed record created after _afterDate, ignoring
                    // the dateTime argument for the query. It still uses dateTime as the
                    // ReceiveDate of saved rows.
                    if (syncAll)
                    {
                        responseHealthHistory = await ClinicalServices.GetCompositionsByTemplate(new CompositionByTemplateRequest()
                        {
                            EhrId = DalvaRioApplication.EHRInfo.Id,
                            Namespace = _config.PeopleGroupUuid,
                            IsPartySelf = 1,
                            ContentJson = 1,
                            AfterDateComposition = dateTimeMethods.ConvertDateTimeToISOStringFormat(_afterDate),
                            Page = _page,
                            Size = 9999,
                            Status = "complete"
                        },
                        DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo, "4e1fe9c7-e4c5-407d-ac71-642434c8a074");
                    }
                    else
                    {
                        // Normal sync asks for completed records in a period from
                        // DateTime.MinValue's date up to dateTime, using the same template
                        // identifier and page size as the full-sync branch.
                        responseHealthHistory = await ClinicalServices.GetCompositionsByTemplate(new CompositionByTemplateRequest()
                        {
                            EhrId = DalvaRioApplication.EHRInfo.Id,
                            Namespace = _config.PeopleGroupUuid,
                            StartPeriod = dateTimeMethods.ConvertDateTimeToISOStringFormat(DateTime.MinValue.Date),
                            EndPeriod = dateTimeMethods.ConvertDateTimeToISOStringFormat(dateTime, true),
                            IsPartySelf = 1,
                            ContentJson = 1,
                            Page = _page,
                            Size = 9999,
                            Status = "complete"
                        },
                        DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo, "4e1fe9c7-e4c5-407d-ac71-642434c8a074");
                    }


                    if (DalvaRioConfiguration.IsDebug)
                    {
                        if (syncDataToAnalize != null)
                        {
                            DalvaRioApplication.SyncDataToAnalizeItemsList.IdSyncDataToAnalize = syncDataToAnalize.Id;
                            await App.Database.InsertObjectAsync(DalvaRioApplication.SyncDataToAnalizeItemsList);
                        }
                    }

                    // On an error response nothing is saved and ReceiveHasMorePage keeps the false
                    // set above, so no further page is requested.
                    if (responseHealthHistory.Error == null)
                    {
                        if (!fromPagination)
                        {
                            // Total pages come from TotalElements divided by 10, truncated, plus
                            // one. For example, 25 elements give 2 + 1 = 3 pages and 30 give 3 + 1
                            // = 4. Only the first call sets this; page calls reuse it.
                            ReceiveTotalPage = Convert.ToInt32(Math.Truncate(Convert.ToDouble(responseHealthHistory.Response.TotalElements / 10))) + 1;
                            ReceiveCurrentPage = 1;
                        }

                        // Compares the shared counter with the total. With 3 pages,
                        // ReceiveCurrentPage 1 or 2 means more pages, and 3 means none.
                        if (ReceiveCurrentPage < ReceiveTotalPage)
                            ReceiveHasMorePage = true;
                        else
                            ReceiveHasMorePage = false;

                        foreach (var healthHistoriesFromStorage in responseHealthHistory.Response.Items)
                        {
                            // Skips any item whose composition id already appears within a stored
                            // ObjectUuid, so rows saved by earlier syncs are not duplicated.
                            if (!ContainsHealthHistoryByObjectUuid(healthHistoriesFromStorage.CompositionUuid, listOfHealthHistory))
                            {
                                var model = new HealthHistoryTable();
                                // The composition content is requested as JSON (ContentJson = 1)
                                // and parsed here. A missing or malformed Content throws and ends
                                // the whole call in the catch block.
                                var healthHistoryParameter = JsonConvert.DeserializeObject<HealthHistoryRequest>(healthHistoriesFromStorage.Content);
                                model.DiseaseDescription = healthHistoryParameter.Value;
                                // ReceiveDate records the dateTime argument of this sync, not any
                                // date from the downloaded item. RegisterDate below comes from the
                                // parsed content.
                                model.ReceiveDate = dateTime;
                                model.UserUuid = DalvaRioApplication.LoginUserInfo.Uuid;
                                // Marked as already synced because the row came from the server,
                                // and ObjectUuid keeps the composition id for later duplicate
                                // checks.
                                model.SyncStatus = true;
                                model.ObjectUuid = healthHistoriesFromStorage.CompositionUuid;
                                model.DeviceInfo = healthHistoriesFromStorage.Composition.ManualInputDevice;
                                model.RegisterDate = dateTimeMethods.ConvertStringToISODateTimeFormat(healthHistoryParameter.RegisterDate);
                                await App.Database.SaveHealthHistoryAsync(model);
                            }
                        }
                    }
                }

                // Requests the next page. The postfix increment passes the current counter and
                // then advances it. With 3 total pages, the first call passes 1 and the counter
                // becomes 2, the next passes 2 and it becomes 3, and then 3 < 3 stops. Only
                // dateTime, the page and fromPagination are passed, so syncDataToAnalize and
                // syncAll take their defaults in these calls.
                if (ReceiveHasMorePage)
                {
                    await Receive_Person_HealthHistory(dateTime, ReceiveCurrentPage++, true);
                }

                return true;
            }
            catch (Exception e)
            {
                // Any exception, including one from a recursive page call caught there first,
                // returns the result of VerifyBackgroundException with code 4.
                return await VerifyBackgroundException(4);
            }
        }

        /// <summary>
        /// Same flow as Receive_Person_HealthHistory, applied to medication records under a
        /// different template identifier and saved as MedicineInfo rows. It uses the same shared
        /// page counters, so one method's run sets values the other would read if the two were
        /// interleaved.
        /// </summary>
        public async Task<bool> Receive_Person_Medication(DateTime dateTime, int _page, bool fromPagination = false, SyncDataToAnalize syncDataToAnalize = null, bool syncAll = false)
        {
            try
            {
                // Local medicine rows for the logged-in user, read once per call for the duplicate
                // check.
                var listOfMedicine = await App.Database.GetListOfMedicineInfoByUuidAsync(DalvaRioApplication.LoginUserInfo.Uuid);
                var dateTimeMethods = new DateTimeMethods();

                // Shares the cached people-group identifier with the health-history method;
                // whichever runs first performs the lookup.
                if (_config.PeopleGroupUuid == null)
                {
                    var responseUserGroupInfo = await UserServices.GetPeopleGroupByDocument(DalvaRioApplication.LoginUserInfo.DomainUsed,
                        DalvaRioApplication.AccessTokenToLogin);
                    _config.PeopleGroupUuid = responseUserGroupInfo.Response.Uuid.ToString();
                }

                if (DalvaRioConfiguration.IsDebug)
                {
                    if (syncDataToAnalize != null)
                    {
                        DalvaRioApplication.SyncDataToAnalizeItemsList.IdSyncDataToAnalize = syncDataToAnalize.Id;
                        await App.Database.InsertObjectAsync(DalvaRioApplication.SyncDataToAnalizeItemsList);
                    }
                }

                ReceiveHasMorePage = false;

                if (!string.IsNullOrEmpty(_config.PeopleGroupUuid))
                {
                    var responseMedicine = new CompositionListResponse();
                    // Full sync filters by _afterDate; the else branch filters by the period
                    // ending at dateTime, as in the health-history download.
                    if (syncAll)
                    {
                        responseMedicine = await ClinicalServices.GetCompositionsByTemplate(new CompositionByTemplateRequest()
                        {
                            EhrId = DalvaRioApplication.EHRInfo.Id,
                            Namespace = _config.PeopleGroupUuid,
                            IsPartySelf = 1,
                            ContentJson = 1,
                            Page = _page,
                            AfterDateComposition = dateTimeMethods.ConvertDateTimeToISOStringFormat(_afterDate),
                            Size = 9999,
                            Status = "complete"
                        },
                        DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo, "f407e90e-13bd-4b81-ac55-637916dd01c1");
                    }
                    else
                    {
                        responseMedicine = await ClinicalServices.GetCompositionsByTemplate(new CompositionByTemplateRequest()
                        {
                            EhrId = DalvaRioApplication.EHRInfo.Id,
                            Namespace = _config.PeopleGroupUuid,
                            StartPeriod = dateTimeMethods.ConvertDateTimeToISOStringFormat(DateTime.MinValue.Date),
                            EndPeriod = dateTimeMethods.ConvertDateTimeToISOStringFormat(dateTime, true),
                            IsPartySelf = 1,
                            ContentJson = 1,
                            Page = _page,
                            Size = 9999,
                            Status = "complete"
                        },
                        DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo, "f407e90e-13bd-4b81-ac55-637916dd01c1");
                    }

                    if (DalvaRioConfiguration.IsDebug)
                    {
                        if (syncDataToAnalize != null)
                        {
                            DalvaRioApplication.SyncDataToAnalizeItemsList.IdSyncDataToAnalize = syncDataToAnalize.Id;
                            await App.Database.InsertObjectAsync(DalvaRioApplication.SyncDataToAnalizeItemsList);
                        }
                    }

                    // An error response leaves ReceiveHasMorePage false, so neither saving nor
                    // paging happens.
                    if (responseMedicine.Error == null)
                    {
                        if (!fromPagination)
                        {
                            // Same page arithmetic as the health-history download: 25 elements
                            // give 3 pages, 30 give 4.
                            ReceiveTotalPage = Convert.ToInt32(Math.Truncate(Convert.ToDouble(responseMedicine.Response.TotalElements / 10))) + 1;
                            ReceiveCurrentPage = 1;
                        }

                        if (ReceiveCurrentPage < ReceiveTotalPage)
                            ReceiveHasMorePage = true;
                        else
                            ReceiveHasMorePage = false;

                        foreach (var registeredMedicine in responseMedicine.Response.Items)
                        {
                            if (!ContainsMedicineByObjectUuid(registeredMedicine.CompositionUuid, listOfMedicine))
                            {
                                var model = new MedicineInfo();
                                var medicineInfoParameter = JsonConvert.DeserializeObject<MedicineRequest>(registeredMedicine.Content);
                                model.Name = medicineInfoParameter.MedicineName;
                                model.ReceiveDate = dateTime;
                                model.UserUuid = DalvaRioApplication.LoginUserInfo.Uuid;
                                model.SyncStatus = true;
                                model.ObjectUuid = registeredMedicine.CompositionUuid;
                                model.DeviceInfo = registeredMedicine.Composition.ManualInputDevice;
                                model.AnvisaProcess = medicineInfoParameter.AnvisaProcess;
                                model.AnvisaRegister = medicineInfoParameter.AnvisaRegister;
                                // When the content has no start date, today's date is formatted as
                                // a string and parsed back through the same converter, so the row
                                // always gets a start date.
                                model.StartDateConsumeMedicine = !string.IsNullOrEmpty(medicineInfoParameter.StartDateConsumeMedicine) ? dateTimeMethods.ConvertStringToISODateTimeFormat(medicineInfoParameter.StartDateConsumeMedicine) : dateTimeMethods.ConvertStringToISODateTimeFormat(DateTime.Now.Date.ToString());
                                // Unlike health history, RegisterDate here comes from the
                                // composition's own DateRegister field rather than from the parsed
                                // content.
                                model.RegisterDate = dateTimeMethods.ConvertStringToISODateTimeFormat(registeredMedicine.DateRegister);
                                await App.Database.SaveMedicineInfoAsync(model);
                            }
                        }
                    }
                }

                if (ReceiveHasMorePage)
                {
                    // Next-page call with the postfix counter, as traced in the health-history
                    // method; syncAll falls back to false in the recursive calls.
                    await Receive_Person_Medication(dateTime, ReceiveCurrentPage++, true);
                }

                return true;
            }
            catch (Exception e)
            {
                // Exceptions map to VerifyBackgroundException with code 5, distinguishing
                // medication failures from health history's 4.
                return await VerifyBackgroundException(5);
            }
        }

        /// <summary>
        /// Returns true when any stored item's ObjectUuid contains objectUuid as a substring.
        /// Entries with a null ObjectUuid are filtered out before the Contains call. A null
        /// objectUuid makes string.Contains throw ArgumentNullException once a non-null entry is
        /// reached.
        /// </summary>
        public bool ContainsLiquidInfoByObjectUuid(string objectUuid, List<LiquidInfo> liquidInfos)
        {
            if ((from obj in liquidInfos where obj.ObjectUuid != null where obj.ObjectUuid.Contains(objectUuid) select obj).ToList().Any())
                return true;
            return false;
        }

        /// <summary>
        /// Same substring test as the other helpers, over step rows.
        /// </summary>
        public bool ContainsStepInfoByObjectUuid(string objectUuid, List<StepTable> listOfSteps)
        {
            if ((from obj in listOfSteps where obj.ObjectUuid != null where obj.ObjectUuid.Contains(objectUuid) select obj).ToList().Any())
                return true;
            return false;
        }

        /// <summary>
        /// Same substring test, over weight rows.
        /// </summary>
        public bool ContainsWeightInfoByObjectUuid(string objectUuid, List<WeightInfo> weightInfos)
        {
            if ((from obj in weightInfos where obj.ObjectUuid != null where obj.ObjectUuid.Contains(objectUuid) select obj).ToList().Any())
                return true;
            return false;

        }

        /// <summary>
        /// Same substring test, over physical-activity rows.
        /// </summary>
        public bool ContainsPhysicalActivitiesByObjectUuid(string objectUuid, List<PhysicalActivitiesInfo> physicalActivities)
        {
            if ((from obj in physicalActivities where obj.ObjectUuid != null where obj.ObjectUuid.Contains(objectUuid) select obj).ToList().Any())
                return true;
            return false;
        }

        /// <summary>
        /// Same substring test, over glucose rows.
        /// </summary>
        public bool ContainsGlucoseByObjectUuid(string objectUuid, List<GlucoseInfo> glucoses)
        {
            if ((from obj in glucoses where obj.ObjectUuid != null where obj.ObjectUuid.Contains(objectUuid) select obj).ToList().Any())
                return true;
            return false;
        }

        /// <summary>
        /// Same substring test, over blood-pressure rows.
        /// </summary>
        public bool ContainsBloodPressureByObjectUuid(string objectUuid, List<BloodPressureInfo> bloodPressures)
        {
            if ((from obj in bloodPressures where obj.ObjectUuid != null where obj.ObjectUuid.Contains(objectUuid) select obj).ToList().Any())
                return true;
            return false;
        }

        /// <summary>
        /// Same substring test, over sleep rows.
        /// </summary>
        public bool ContainsSleepByObjectUuid(string objectUuid, List<SleepInfo> sleepInfos)
        {
            if ((from obj in sleepInfos where obj.ObjectUuid != null where obj.ObjectUuid.Contains(objectUuid) select obj).ToList().Any())
                return true;
            return false;
        }

        /// <summary>
        /// Same substring test, over temperature rows.
        /// </summary>
        public bool ContainsTemperatureByObjectUuid(string objectUuid, List<TemperatureInfo> temperatures)
        {
            if ((from obj in temperatures where obj.ObjectUuid != null where obj.ObjectUuid.Contains(objectUuid) select obj).ToList().Any())
                return true;
            return false;
        }

        /// <summary>
        /// Same substring test, over heart-rate rows.
        /// </summary>
        public bool ContainsHeartRateByObjectUuid(string objectUuid, List<HeartRateInfo> heartRates)
        {
            if ((from obj in heartRates where obj.ObjectUuid != null where obj.ObjectUuid.Contains(objectUuid) select obj).ToList().Any())
                return true;
            return false;
        }

        /// <summary>
        /// Same substring test, over height rows.
        /// </summary>
        public bool ContainsHeightByObjectUuid(string objectUuid, List<HeightTable> heightTable)
        {
            if ((from obj in heightTable where obj.ObjectUuid != null where obj.ObjectUuid.Contains(objectUuid) select obj).ToList().Any())
                return true;
            return false;
        }

        /// <summary>
        /// Used by Receive_Person_Medication to skip downloaded compositions already stored.
        /// Because the match is by substring, a longer stored id that contains the new id also
        /// counts as present.
        /// </summary>
        public bool ContainsMedicineByObjectUuid(string objectUuid, List<MedicineInfo> medicine)
        {
            if ((from obj in medicine where obj.ObjectUuid != null where obj.ObjectUuid.Contains(objectUuid) select obj).ToList().Any())
                return true;
            return false;
        }

        /// <summary>
        /// Used by Receive_Person_HealthHistory for the same duplicate check.
        /// </summary>
        public bool ContainsHealthHistoryByObjectUuid(string objectUuid, List<HealthHistoryTable> healthHistory)
        {
            if ((from obj in healthHistory where obj.ObjectUuid != null where obj.ObjectUuid.Contains(objectUuid) select obj).ToList().Any())
                return true;
            return false;
        }

        /// <summary>
        /// Same substring test, over allergy rows.
        /// </summary>
        public bool ContainsAllergyByObjectUuid(string objectUuid, List<AllergyTable> allergy)
        {
            if ((from obj in allergy where obj.ObjectUuid != null where obj.ObjectUuid.Contains(objectUuid) select obj).ToList().Any())
                return true;
            return false;
        }

        /// <summary>
        /// Page title bound by the view; updates go through SetProperty.
        /// </summary>
        public string Title
        {
            get => _title;
            set
            {
                SetProperty(ref _title, value);
            }
        }

        /// <summary>
        /// Assigns and raises the IsRefreshing notification on every set, even when the value is
        /// unchanged, unlike the SetProperty-based properties.
        /// </summary>
        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                _isRefreshing = value;
                RaisePropertyChanged("IsRefreshing");
            }
        }
        /// <summary>
        /// Visibility flag for the floating action button grid, set through SetProperty.
        /// </summary>
        public bool GridFabIsVisible
        {
            get => _gridFabIsVisible;
            set
            {
                SetProperty(ref _gridFabIsVisible, value);
            }
        }

        /// <summary>
        /// Visibility flag for the sync icon, set through SetProperty.
        /// </summary>
        public bool SyncIconIsVisible
        {
            get => _syncIconIsVisible;
            set
            {
                SetProperty(ref _syncIconIsVisible, value);
            }
        } 

        /// <summary>
        /// Date of the diary shown on the page, set through SetProperty.
        /// </summary>
        public DateTime DiaryDate
        {
            get => _diaryDate;
            set
            {
                SetProperty(ref _diaryDate, value);
            }
        }

        /// <summary>
        /// Opacity and Opacity2 are separate bindable doubles, each backed by its own field.
        /// </summary>
        public double Opacity
        {
            get => _opacity;
            set
            {
                SetProperty(ref _opacity, value);
            }
        }
        public double Opacity2
        {
            get => _opacity2;
            set
            {
                SetProperty(ref _opacity2, value);
            }
        }

        /// <summary>
        /// Water amount held as a string, so any formatting happens before assignment.
        /// </summary>
        public string WaterAmount
        {
            get => _waterAmount;
            set
            {
                SetProperty(ref _waterAmount, value);
            }
        }
        /// <summary>
        /// StepsCount holds the raw count and StepsInKm a separate double; neither setter derives
        /// one from the other.
        /// </summary>
        public int StepsCount
        {
            get => _stepsCount;
            set
            {
                SetProperty(ref _stepsCount, value);
            }
        }
        public double StepsInKm
        {
            get => _stepsInKm;
            set
            {
                SetProperty(ref _stepsInKm, value);
            }
        }

        /// <summary>
        /// Exercise label text shown on the page, set through SetProperty.
        /// </summary>
        public string ExerciseLabel
        {
            get => _exerciseLabel;
            set
            {
                SetProperty(ref _exerciseLabel, value);

            }
        }
        /// <summary>
        /// Holds a FormattedString, so the view can show differently styled spans; replacing it
        /// raises a change only through SetProperty.
        /// </summary>
        public FormattedString ExercisesDescriptions
        {
            get => _exercisDescriptions;
            set
            {
                SetProperty(ref _exercisDescriptions, value);

            }
        }

        /// <summary>
        /// Second FormattedString for exercise amounts, kept separate from the descriptions.
        /// </summary>
        public FormattedString ExercisesAmounts
        {
            get => _exercisesAmounts;
            set
            {
                SetProperty(ref _exercisesAmounts, value);
            }
        }

        /// <summary>
        /// Weight text, held as a string like the water amount.
        /// </summary>
        public string WeightRegister
        {
            get => _weightRegister;
            set
            {
                SetProperty(ref _weightRegister, value);

            }
        }

        /// <summary>
        /// The three footer flags assign and raise their own notification on every set, with the
        /// property name passed as a string literal that must match the property.
        /// </summary>
        public bool FooterTodayIconsIsEnable
        {
            get => _footerTodayIconsIsEnable;
            set
            {
                _footerTodayIconsIsEnable = value;
                RaisePropertyChanged("FooterTodayIconsIsEnable");
            }
        }

        public bool FooterInformationIconsIsEnable
        {
            get => _footerInformationIconsIsEnable;
            set
            {
                _footerInformationIconsIsEnable = value;
                RaisePropertyChanged("FooterInformationIconsIsEnable");
            }
        }
        public bool FooterTimeLineIconsIsEnable
        {
            get => _footerTimeLineIconsIsEnable;
            set
            {
                _footerTimeLineIconsIsEnable = value;
                RaisePropertyChanged("FooterTimeLineIconsIsEnable");
            }
        }
        /// <summary>
        /// Image name for the floating action button, set through SetProperty.
        /// </summary>
        public string FABImage
        {
            get => _fabImage;
            set
            {
                SetProperty(ref _fabImage, value);

            }
        }
        /// <summary>
        /// TodayIcon and InformationIcon hold colors and raise a change on every set, like the
        /// footer flags.
        /// </summary>
        public Color TodayIcon
        {
            get => _todayIcon;
            set
            {
                _todayIcon = value;
                RaisePropertyChanged("TodayIcon");
            }
        }
        public Color InformationIcon
        {
            get => _informationIcon;
            set
            {
                _informationIcon = value;
                RaisePropertyChanged("InformationIcon");
            }
        }
    }
}
