/*
 * Copies the logged-in user's clinical compositions from ClinicalServices into the local
 * App.Database for the iOS diary view model. Receive_Person_Daily_Health maps each returned
 * composition into up to ten measurement tables (liquid, steps, weight, activity, glucose, blood
 * pressure, sleep, temperature, heart rate, height) and, for most of them, a Scoring row.
 * Receive_Person_Allergy does the same for allergy records. Both skip any composition whose
 * CompositionUuid is already stored locally, and both resolve and cache _config.PeopleGroupUuid
 * before querying. They page by calling themselves again, using the ReceiveCurrentPage,
 * ReceiveTotalPage and ReceiveHasMorePage fields, which the two methods and their recursive calls
 * share. CheckAndDeleteAsync deletes a composition on the server when its IsDeleted argument is
 * true.
 */
using Acr.UserDialogs;
using DalvaRio.Helpers;
using DalvaRio.Models;
using DalvaRio.Service;
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.APIRequest;
using DalvaRio.Service.APIResponseBase;
using DalvaRio.Service.AsyncOff.Models;
using DalvaRio.Service.Helpers;
using DalvaRio.Service.Infra;
using DalvaRio.Service.Services;
using DalvaRio.Utils;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using Xamarin.Essentials;
using Entry = Microcharts.ChartEntry;

namespace DalvaRio.ViewModels
{
    public partial class DiaryPageIOSViewModel : BaseDiaryViewModel
    {
        #region Receive_Person_Daily_Health

        /// <summary>
        /// Fetches one page of health compositions and stores the ones not yet known locally. With
        /// syncAll it asks for everything registered after _afterDate; otherwise it asks for events
        /// between the start and end strings built from dateTime. dateTime is also stamped as
        /// ReceiveDate on every saved row and as RegisterDate on every Scoring row. fromPagination
        /// is true only on the recursive calls, which keep the page counters instead of resetting
        /// them. It returns true when it finishes, or the result of VerifyBackgroundException(2) if
        /// anything throws.
        /// </summary>
        public async Task<bool> Receive_Person_Daily_Health(DateTime dateTime, int _page, bool fromPagination = false, SyncDataToAnalize syncDataToAnalize = null, bool syncAll = false)
        {
            try
            {
                #region Pré-Requer

                // Every local lookup below is keyed by this user, so the duplicate checks only
                // compare against the current user's rows.
                string userUuid = DalvaRioApplication.LoginUserInfo.Uuid;

                // These local lists are read once, before the request. Rows saved later in this
                // call are not added to them, so the Contains checks only see records that existed
                // when the method started.
                List<LiquidInfo> PersonDailyHealthLiquid = await App.Database.GetListOfLiquidInfoAsyncByUserUuid(userUuid);
                List<WeightInfo> PersonDailyHealthWeight = await App.Database.GetListOfWeightInfoAsyncByUserUuid(userUuid);
                List<PhysicalActivitiesInfo> PersonDailyHealthPhysicalActivities = await App.Database.GetListOfPhysicalActiviesAsyncByUserUuid(userUuid);
                List<GlucoseInfo> PersonDailyHealthGlucose = await App.Database.GetListOfGlucoseInfoByUserUuidAsync(userUuid);
                List<BloodPressureInfo> PersonDailyHealthBloodPressure = await App.Database.GetListOfBloodPressureInfoByUserUuidAsync(userUuid);
                List<SleepInfo> PersonDailyHealthSleep = await App.Database.GetListOfSleepInfoByUserUuidAsync(userUuid);
                List<TemperatureInfo> PersonDailyHealthTemperature = await App.Database.GetListOfTemperatureInfoByUserUuidAsync(userUuid);
                List<HeartRateInfo> PersonDailyHealthHeartRate = await App.Database.GetListOfHeartRateInfoByUserUuidAsync(userUuid);
                List<StepTable> PersonDailyHealthStepTable = await App.Database.GetListOfStepTableAsync(userUuid);
                List<HeightTable> PersonDailyHealthListOfHeights = await App.Database.GetListOfHeightTableByUserUuidAsync(userUuid);

                var dateTimeMethods = new DateTimeMethods();
                var listOfDates = new List<DateTime>();

                // The incremental cutoff moves to LastSync only when the previous sync ended with
                // SyncStatus.Ok. After any other status, _afterDate keeps whatever value it
                // already had, so the syncAll query does not skip past data from a failed run.
                if (_config.Error == (int)Enums.SyncStatus.Ok)
                {
                    _afterDate = _config.LastSync;
                }

                // The people group is looked up once and cached in _config. Its Uuid becomes the
                // Namespace of every composition query, and both receive methods rely on it.
                if (_config.PeopleGroupUuid == null)
                {
                    var responseGroup = await UserServices.GetPeopleGroupByDocument(DalvaRioApplication.LoginUserInfo.DomainUsed, DalvaRioApplication.AccessTokenToLogin);
                    _config.PeopleGroupUuid = responseGroup.Response.Uuid.ToString();
                }
                    

                // Only in debug builds, and only when a SyncDataToAnalize is passed: the shared
                // SyncDataToAnalizeItemsList is stamped with that id and inserted, which logs this
                // stage of the sync for later analysis.
                if (DalvaRioConfiguration.IsDebug && syncDataToAnalize != null)
                {                    
                    DalvaRioApplication.SyncDataToAnalizeItemsList.IdSyncDataToAnalize = syncDataToAnalize.Id;
                    await App.Database.InsertObjectAsync(DalvaRioApplication.SyncDataToAnalizeItemsList);
                }

                #endregion
                // An empty or null group id skips the server call entirely. The method still
                // returns true with nothing saved and no further paging.
                if (!string.IsNullOrEmpty(_config.PeopleGroupUuid))
                {
                    // Cleared before the request so that an error response, which skips the
                    // counter update below, also stops the recursion at the end.
                    ReceiveHasMorePage = false;
                    var response = new CompositionListResponse();
                    // syncAll filters on dateRegister and passes only AfterDateComposition, so it
                    // returns everything recorded since the last good sync, whatever its event
                    // date. Both branches use the same template id, Size and "complete" status.
                    if (syncAll)
                    {
                        response = await ClinicalServices.GetCompositionsByTemplate(new CompositionByTemplateRequest()
                        {
                            EhrId = DalvaRioApplication.EHRInfo.Id,
                            Namespace = _config.PeopleGroupUuid,
                            PeriodAttribute = "dateRegister",                            
                            IsPartySelf = 1,
                            ContentJson = 1,
                            Page = _page,
                            AfterDateComposition = dateTimeMethods.ConvertDateTimeToISOStringFormat(_afterDate, false),
                            Size = 9999,
                            Status = "complete"
                        }, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo, "fc2cbc95-1684-4374-8070-e917c57bb0cf");
                    }
                    else
                    {
                        // The normal path filters on dateEvent within the window derived from
                        // dateTime. The start string comes from
                        // ConvertDateTimeToISOStringFormatStart and the end string from
                        // ConvertDateTimeToISOStringFormat, each called with true.
                        response = await ClinicalServices.GetCompositionsByTemplate(new CompositionByTemplateRequest()
                        {
                            EhrId = DalvaRioApplication.EHRInfo.Id,
                            Namespace = _config.PeopleGroupUuid,
                            PeriodAttribute = "dateEvent",
                            StartPeriod = dateTimeMethods.ConvertDateTimeToISOStringFormatStart(dateTime, true),
                            EndPeriod = dateTimeMethods.ConvertDateTimeToISOStringFormat(dateTime, true),
                            IsPartySelf = 1,
                            ContentJson = 1,
                            Page = _page,
                            Size = 9999,
                            Status = "complete"
                        }, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo, "fc2cbc95-1684-4374-8070-e917c57bb0cf");
                    }
                    

                    // The same debug log is written a second time, after the response has arrived.
                    if (DalvaRioConfiguration.IsDebug && syncDataToAnalize != null)
                    {
                        DalvaRioApplication.SyncDataToAnalizeItemsList.IdSyncDataToAnalize = syncDataToAnalize.Id;
                        await App.Database.InsertObjectAsync(DalvaRioApplication.SyncDataToAnalizeItemsList);
                    }

                    // An error response saves nothing. ReceiveHasMorePage stays false from the
                    // reset above, so paging ends and the method returns true.
                    if (response.Error == null)
                    {
                        if (!fromPagination)
                        {
                            // The page count is set only on the first call, as TotalElements
                            // divided by 10, truncated, plus 1. For example, 25 elements give 2 +
                            // 1 = 3 pages, and 20 elements also give 3. ReceiveCurrentPage
                            // restarts at 1.
                            ReceiveTotalPage = Convert.ToInt32(Math.Truncate(Convert.ToDouble(response.Response.TotalElements / 10))) + 1;
                            ReceiveCurrentPage = 1;
                        }

                        if (ReceiveCurrentPage < ReceiveTotalPage)
                        {
                            ReceiveHasMorePage = true;
                        }
                        else
                        {
                            ReceiveHasMorePage = false;
                        }

                        // Each region below checks the same item independently. One composition
                        // can fill several tables if it carries more than one kind of register
                        // date, and each table has its own duplicate check against its own local
                        // list.
                        foreach (var item in response.Response.Items)
                        {
                            #region LiquidInfo
                            // The duplicate check is by the server's CompositionUuid, stored
                            // locally as ObjectUuid.
                            if (!ContainsLiquidInfoByObjectUuid(item.CompositionUuid, PersonDailyHealthLiquid))
                            {
                                if (item.Composition != null)
                                {
                                    // A non-null LiquidRegisterDate is what marks this composition
                                    // as a liquid entry. Items without it fall through to the
                                    // other regions.
                                    if (item.Composition.LiquidRegisterDate != null)
                                    {
                                        var liquidInfo = new LiquidInfo
                                        {
                                            RegisterDate = dateTimeMethods.ConvertStringToISODateTimeFormat(item.Composition.LiquidRegisterDate),
                                            DeviceInfo = item.Composition.ManualInputDevice,
                                            LiquidType = item.Composition.LiquidType,
                                            Unit = "L",
                                            Value = (float)Convert.ToDouble(item.Composition.LiquidValue),
                                            ReceiveDate = dateTime,
                                            ObjectUuid = item.CompositionUuid,
                                            UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                                            SyncStatus = true
                                        };
                                        await App.Database.SaveLiquidAsync(liquidInfo);

                                        // The score is built after the save so that ScoreOfId
                                        // reads liquidInfo.Id as it stands once SaveLiquidAsync
                                        // has completed. Liquid scores 1 point.
                                        var scoring = new Scoring
                                        {
                                            UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                                            PersonUuid = DalvaRioApplication.People.UuidPerson.ToString(),
                                            RegisterDate = dateTime,
                                            ScoreOf = "Liquid",
                                            ScoreOfId = liquidInfo.Id,
                                            ScoreValue = 1,
                                            SyncStatus = true
                                        };
                                        await App.Database.SaveScoreAsync(scoring);
                                    }
                                }
                            }

                            #endregion

                            #region StepInfo

                            // Step rows get no Scoring entry, unlike the other measurement kinds
                            // in this method.
                            if(!ContainsStepInfoByObjectUuid(item.CompositionUuid, PersonDailyHealthStepTable))
                            {
                                if (item.Composition != null)
                                {
                                    // A step entry needs both an activity register date and a step
                                    // count. A physical-activity composition without StepCount is
                                    // left to the activity region further down.
                                    if (item.Composition.PhysicalActivityRegisterDate != null && item.Composition.StepCount != null)
                                    {
                                        var stepInfo = new StepTable
                                        {
                                            RegisterDate = dateTimeMethods.ConvertStringToISODateTimeFormat(item.Composition.PhysicalActivityRegisterDate),
                                            DeviceInfo = item.Composition.ManualInputDevice,
                                            StepUnit = item.Composition.PhysicalActivityAmountDistanceUnit,
                                            StepValue = (float)Convert.ToDouble(item.Composition.StepCount),
                                            StepDistance = (float)Convert.ToDouble(item.Composition.PhysicalActivityAmountDistance),
                                            ReceiveDate = dateTime,
                                            ObjectUuid = item.CompositionUuid,
                                            UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                                            SyncStatus = true
                                        };
                                        await App.Database.SaveStepTableAsync(stepInfo);
                                    }
                                }
                                // The guard checks only the first element of ListOfCompositions,
                                // but every element is then saved. Each element's fields are
                                // converted directly, so a null count in a later element becomes
                                // 0.
                                if (item.ListOfCompositions != null && item.ListOfCompositions.Any() && item.ListOfCompositions.FirstOrDefault().PhysicalActivityRegisterDate != null && item.ListOfCompositions.FirstOrDefault().StepCount != null)
                                {
                                    foreach (var itemLOC in item.ListOfCompositions)
                                    {
                                        // Every sub-row gets the parent CompositionUuid as
                                        // ObjectUuid, so several StepTable rows can share one
                                        // ObjectUuid. On a later sync, the presence of any one of
                                        // them makes the whole composition skip.
                                        var stepInfo = new StepTable
                                        {
                                            RegisterDate = dateTimeMethods.ConvertStringToISODateTimeFormat(itemLOC.PhysicalActivityRegisterDate),
                                            DeviceInfo = itemLOC.ManualInputDevice,
                                            StepUnit = itemLOC.PhysicalActivityAmountDistanceUnit,
                                            StepValue = (float)Convert.ToDouble(itemLOC.StepCount),
                                            StepDistance = (float)Convert.ToDouble(itemLOC.PhysicalActivityAmountDistance),
                                            ReceiveDate = dateTime,
                                            ObjectUuid = item.CompositionUuid,
                                            UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                                            SyncStatus = true
                                        };
                                        await App.Database.SaveStepTableAsync(stepInfo);
                                    }
                                }
                            }

                            #endregion

                            #region WeightInfo

                            // A weight entry is recognised by WeightRegisterDate. Unit is taken
                            // from the server, not fixed as it is for liquid, heart rate and
                            // height.
                            if (!ContainsWeightInfoByObjectUuid(item.CompositionUuid, PersonDailyHealthWeight))
                            {
                                if (item.Composition != null)
                                {
                                    if (item.Composition.WeightRegisterDate != null)
                                    {
                                        var weight = new WeightInfo
                                        {
                                            RegisterDate = dateTimeMethods.ConvertStringToISODateTimeFormat(item.Composition.WeightRegisterDate),
                                            ReceiveDate = dateTime,
                                            DeviceInfo = item.Composition.ManualInputDevice,
                                            ObjectUuid = item.CompositionUuid,
                                            Unit = item.Composition.WeightUnit,
                                            Value = (float)Convert.ToDouble(item.Composition.WeightValue),
                                            SyncStatus = true,
                                            UserUuid = DalvaRioApplication.LoginUserInfo.Uuid
                                        };
                                        await App.Database.SaveWeightInfoAsync(weight);

                                        // Weight is the only kind here that scores 3 points; every
                                        // other scored kind scores 1.
                                        var scoring = new Scoring
                                        {
                                            UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                                            PersonUuid = DalvaRioApplication.People.UuidPerson.ToString(),
                                            RegisterDate = dateTime,
                                            ScoreOf = "Weight",
                                            ScoreOfId = weight.Id,
                                            ScoreValue = 3,
                                            SyncStatus = true
                                        };
                                        await App.Database.SaveScoreAsync(scoring);
                                    }
                                }
                            }

                            #endregion

                            #region PhisicalActivitie
                            // An activity entry needs both a register date and a duration value.
                            // The same composition can also produce a step row above if it carries
                            // StepCount.
                            if (!ContainsPhysicalActivitiesByObjectUuid(item.CompositionUuid, PersonDailyHealthPhysicalActivities))
                            {
                                if (item.Composition != null)
                                {
                                    if (item.Composition.PhysicalActivityRegisterDate != null && item.Composition.PhysicalActivityValue != null)
                                    {
                                        // PhysicalActivityValue is parsed as an XML Schema
                                        // duration and stored in minutes: "PT1H30M" gives 90. A
                                        // string that is not a valid duration makes XmlConvert
                                        // throw, which ends the whole call in the catch branch.
                                        var activities = new PhysicalActivitiesInfo
                                        {
                                            Activity = item.Composition.PhysicalActivity,
                                            ActivityValue = (float)Convert.ToDouble(XmlConvert.ToTimeSpan(item.Composition.PhysicalActivityValue).TotalMinutes),
                                            CaloriesUnit = item.Composition.PhysicalActivityCaloriesUnit,
                                            DeviceInfo = item.Composition.ManualInputDevice,
                                            ObjectUuid = item.CompositionUuid,
                                            PhysicalActivityAmountDistance = item.Composition.PhysicalActivityAmountDistance,
                                            PhysicalActivityAmountDistanceUnit = item.Composition.PhysicalActivityAmountDistanceUnit,
                                            PhysicalActivityRegisterDate = dateTimeMethods.ConvertStringToISODateTimeFormat(item.Composition.PhysicalActivityRegisterDate),
                                            ReceiveDate = dateTime,
                                            SpentCalories = item.Composition.PhysicalActivitySpentCalories,
                                            SyncStatus = true,
                                            UserUuid = DalvaRioApplication.LoginUserInfo.Uuid
                                        };
                                        await App.Database.SavePhysicalActivitiesAsync(activities);

                                        var scoring = new Scoring
                                        {
                                            UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                                            PersonUuid = DalvaRioApplication.People.UuidPerson.ToString(),
                                            RegisterDate = dateTime,
                                            ScoreOf = "PhysicalActivity",
                                            ScoreOfId = activities.Id,
                                            ScoreValue = 1,
                                            SyncStatus = true
                                        };
                                        await App.Database.SaveScoreAsync(scoring);
                                    }
                                }
                            }

                            #endregion
                            
                            #region Glucose
                            if (!ContainsGlucoseByObjectUuid(item.CompositionUuid, PersonDailyHealthGlucose))
                            {
                                if (item.Composition != null)
                                {
                                    if (item.Composition.GlucoseRegisterDate != null)
                                    {
                                        var glucose = new GlucoseInfo
                                        {
                                            DeviceInfo = item.Composition.ManualInputDevice,
                                            ObjectUuid = item.CompositionUuid,
                                            ReceiveDate = dateTime,
                                            Value = (float)Convert.ToDouble(item.Composition.GlucoseValue),
                                            Unit = item.Composition.GlucoseUnit,
                                            CalorificIntake = item.Composition.GlucoseCalorificIntake,
                                            RegisterDate = dateTimeMethods.ConvertStringToISODateTimeFormat(item.Composition.GlucoseRegisterDate),
                                            SyncStatus = true,
                                            UserUuid = DalvaRioApplication.LoginUserInfo.Uuid
                                        };
                                        await App.Database.SaveGlucoseInfoAsync(glucose);

                                        var scoring = new Scoring
                                        {
                                            UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                                            PersonUuid = DalvaRioApplication.People.UuidPerson.ToString(),
                                            RegisterDate = dateTime,
                                            ScoreOf = "Glucose",
                                            ScoreOfId = glucose.Id,
                                            ScoreValue = 1,
                                            SyncStatus = true
                                        };
                                        await App.Database.SaveScoreAsync(scoring);
                                    }
                                }
                            }

                            #endregion

                            #region BloodPressure
                            // A blood pressure entry stores systolic and diastolic values and
                            // units separately, along with the measurement position and place, all
                            // from one composition.
                            if (!ContainsBloodPressureByObjectUuid(item.CompositionUuid, PersonDailyHealthBloodPressure))
                            {
                                if (item.Composition != null)
                                {
                                    if (item.Composition.BloodPressureRegisterDate != null)
                                    {
                                        var bloodPressure = new BloodPressureInfo
                                        {
                                            DeviceInfo = item.Composition.ManualInputDevice,
                                            ObjectUuid = item.CompositionUuid,
                                            ReceiveDate = dateTime,
                                            SystolicValue = (float)Convert.ToDouble(item.Composition.BloodPressureSystolicValue),
                                            SystolicUnit = item.Composition.BloodPressureSystolicUnit,
                                            DiastolicValue = (float)Convert.ToDouble(item.Composition.BloodPressureDiastolicValue),
                                            DiastolicUnit = item.Composition.BloodPressureDiastolicUnit,
                                            MeasurementPosition = item.Composition.BloodPressureMeasurementPosition,
                                            MeasurementLocal = item.Composition.BloodPressureMeasurementLocal,
                                            RegisterDate = dateTimeMethods.ConvertStringToISODateTimeFormat(item.Composition.BloodPressureRegisterDate),
                                            SyncStatus = true,
                                            UserUuid = DalvaRioApplication.LoginUserInfo.Uuid
                                        };
                                        await App.Database.SaveBloodPressureInfoAsync(bloodPressure);

                                        var scoring = new Scoring
                                        {
                                            UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                                            PersonUuid = DalvaRioApplication.People.UuidPerson.ToString(),
                                            RegisterDate = dateTime,
                                            ScoreOf = "BloodPressure",
                                            ScoreOfId = bloodPressure.Id,
                                            ScoreValue = 1,
                                            SyncStatus = true
                                        };
                                        await App.Database.SaveScoreAsync(scoring);
                                    }
                                }
                            }
                            #endregion
                            #region Sleep
                            // A sleep entry is recognised by SleepRegisterDate. SleepQuality is
                            // copied without conversion.
                            if (!ContainsSleepByObjectUuid(item.CompositionUuid, PersonDailyHealthSleep))
                            {
                                if (item.Composition != null)
                                {
                                    if (item.Composition.SleepRegisterDate != null)
                                    {
                                        var sleep = new SleepInfo
                                        {
                                            DeviceInfo = item.Composition.ManualInputDevice,
                                            ObjectUuid = item.CompositionUuid,
                                            ReceiveDate = dateTime,
                                            Value = (float)Convert.ToDouble(item.Composition.SleepValue),
                                            Unit = item.Composition.SleepUnit,
                                            SleepQuality = item.Composition.SleepQuality,
                                            RegisterDate = dateTimeMethods.ConvertStringToISODateTimeFormat(item.Composition.SleepRegisterDate),
                                            SyncStatus = true,
                                            UserUuid = DalvaRioApplication.LoginUserInfo.Uuid
                                        };
                                        await App.Database.SaveSleepInfoAsync(sleep);

                                        var scoring = new Scoring
                                        {
                                            UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                                            PersonUuid = DalvaRioApplication.People.UuidPerson.ToString(),
                                            RegisterDate = dateTime,
                                            ScoreOf = "Sleep",
                                            ScoreOfId = sleep.Id,
                                            ScoreValue = 1,
                                            SyncStatus = true
                                        };
                                        await App.Database.SaveScoreAsync(scoring);
                                    }
                                }
                            }
                            #endregion
                            #region Temperature
                            // A temperature entry is recognised by TemperatureRegisterDate. Its
                            // unit comes from the server.
                            if (!ContainsTemperatureByObjectUuid(item.CompositionUuid, PersonDailyHealthTemperature))
                            {
                                if (item.Composition != null)
                                {
                                    if (item.Composition.TemperatureRegisterDate != null)
                                    {
                                        var temperature = new TemperatureInfo
                                        {
                                            DeviceInfo = item.Composition.ManualInputDevice,
                                            ObjectUuid = item.CompositionUuid,
                                            ReceiveDate = dateTime,
                                            Value = (float)Convert.ToDouble(item.Composition.TemperatureValue),
                                            Unit = item.Composition.TemperatureUnit,
                                            RegisterDate = dateTimeMethods.ConvertStringToISODateTimeFormat(item.Composition.TemperatureRegisterDate),
                                            SyncStatus = true,
                                            UserUuid = DalvaRioApplication.LoginUserInfo.Uuid
                                        };
                                        await App.Database.SaveTemperatureInfoAsync(temperature);

                                        var scoring = new Scoring
                                        {
                                            UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                                            PersonUuid = DalvaRioApplication.People.UuidPerson.ToString(),
                                            RegisterDate = dateTime,
                                            ScoreOf = "Temperature",
                                            ScoreOfId = temperature.Id,
                                            ScoreValue = 1,
                                            SyncStatus = true
                                        };
                                        await App.Database.SaveScoreAsync(scoring);
                                    }
                                }
                            }
                            #endregion
                            #region HeartRate
                            // A heart rate entry is recognised by HeartRateRegisterDate. Unit is
                            // always "BPM", and HeartRateType is kept as sent.
                            if (!ContainsHeartRateByObjectUuid(item.CompositionUuid, PersonDailyHealthHeartRate))
                            {
                                if (item.Composition != null)
                                {
                                    if (item.Composition.HeartRateRegisterDate != null)
                                    {
                                        var heartRate = new HeartRateInfo
                                        {
                                            DeviceInfo = item.Composition.ManualInputDevice,
                                            ObjectUuid = item.CompositionUuid,
                                            ReceiveDate = dateTime,
                                            HeartRateType = item.Composition.HeartRateType,
                                            Value = (float)Convert.ToDouble(item.Composition.HeartRateValue),
                                            Unit = "BPM",
                                            RegisterDate = dateTimeMethods.ConvertStringToISODateTimeFormat(item.Composition.HeartRateRegisterDate),
                                            SyncStatus = true,
                                            UserUuid = DalvaRioApplication.LoginUserInfo.Uuid
                                        };
                                        await App.Database.SaveHeartRateInfoAsync(heartRate);

                                        var scoring = new Scoring
                                        {
                                            UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                                            PersonUuid = DalvaRioApplication.People.UuidPerson.ToString(),
                                            RegisterDate = dateTime,
                                            ScoreOf = "HeartRate",
                                            ScoreOfId = heartRate.Id,
                                            ScoreValue = 1,
                                            SyncStatus = true
                                        };
                                        await App.Database.SaveScoreAsync(scoring);
                                    }
                                }
                            }
                            #endregion

                            #region Height
                            if (!ContainsHeightByObjectUuid(item.CompositionUuid, PersonDailyHealthListOfHeights))
                            {
                                if (item.Composition != null)
                                {
                                    if (item.Composition.HeightRegisterDate != null)
                                    {
                                        var height = new HeightTable
                                        {
                                            DeviceInfo = item.Composition.ManualInputDevice,
                                            ObjectUuid = item.CompositionUuid,
                                            ReceiveDate = dateTime,
                                            Value = item.Composition.HeightValue,
                                            Unit = "cm",
                                            RegisterDate = dateTimeMethods.ConvertStringToISODateTimeFormat(item.Composition.HeightRegisterDate),
                                            SyncStatus = true,
                                            UserUuid = DalvaRioApplication.LoginUserInfo.Uuid
                                        };
                                        await App.Database.SaveHeigthAsync(height);

                                        var scoring = new Scoring
                                        {
                                            UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                                            PersonUuid = DalvaRioApplication.People.UuidPerson.ToString(),
                                            RegisterDate = dateTime,
                                            ScoreOf = "Height",
                                            ScoreOfId = height.Id,
                                            ScoreValue = 1,
                                            SyncStatus = true
                                        };
                                        await App.Database.SaveScoreAsync(scoring);
                                    }
                                }
                            }
                            #endregion
                        }
                    }

                    // Paging works by recursion. For example, with 3 pages the first call sets
                    // ReceiveCurrentPage to 1 and recurses with page 1, leaving the counter at 2.
                    // That call recurses with page 2, leaving it at 3. There 3 < 3 fails and the
                    // chain unwinds.
                    if (ReceiveHasMorePage)
                    {
                        // The postfix ++ passes the counter's old value as the page number and
                        // only then increments the shared field. The call passes neither syncAll
                        // nor syncDataToAnalize, so later pages use the defaults: the dateEvent
                        // window query and no debug logging.
                        await Receive_Person_Daily_Health(dateTime, ReceiveCurrentPage++, true);
                    }
                }

                // true is returned whether or not the response had an error. Only a thrown
                // exception changes the result.
                return true;

            }
            catch (Exception ex)
            {
                _ = ex;
                // Any exception from the database, the services or the parsing above ends here.
                // The result of VerifyBackgroundException, called with code 2 for this method,
                // becomes the return value.
                return await VerifyBackgroundException(2);
            }
        }
        #endregion

        #region Receive_Person_Allergy
        /// <summary>
        /// Fetches one page of allergy compositions and stores the ones not yet known locally,
        /// following the same paging and caching pattern as Receive_Person_Daily_Health. The result
        /// is true on completion, or the result of VerifyBackgroundException(3) on an exception.
        /// </summary>
        public async Task<bool> Receive_Person_Allergy(DateTime dateTime, int _page, bool fromPagination = false, SyncDataToAnalize syncDataToAnalize = null, bool syncAll = false)
        {
            try
            {
                // Like the health lists, this snapshot is read once, before the request. Allergies
                // saved during this call are not added to it.
                List<AllergyTable> PersonDailyHealthAllergy = await App.Database.GetListOfAllergyAsync(DalvaRioApplication.LoginUserInfo.Uuid);

                var dateTimeMethods = new DateTimeMethods();

                // The same cached people group is used as the Namespace. Whichever receive method
                // runs first resolves it.
                if (_config.PeopleGroupUuid == null)
                {
                    var responseGroup = await UserServices.GetPeopleGroupByDocument(DalvaRioApplication.LoginUserInfo.DomainUsed, DalvaRioApplication.AccessTokenToLogin);
                    _config.PeopleGroupUuid = responseGroup.Response.Uuid.ToString();
                }
                // Debug-only logging, done before the request, as in the health method.
                if (DalvaRioConfiguration.IsDebug && syncDataToAnalize != null)
                {
                    DalvaRioApplication.SyncDataToAnalizeItemsList.IdSyncDataToAnalize = syncDataToAnalize.Id;
                    await App.Database.InsertObjectAsync(DalvaRioApplication.SyncDataToAnalizeItemsList);
                }

                // Reset here, outside the group check, so an empty group id, an error response and
                // the last page all leave it false and stop the recursion at the end.
                ReceiveHasMorePage = false;
                if (!string.IsNullOrEmpty(_config.PeopleGroupUuid))
                {
                    var responseAllergy = new CompositionListResponse();
                    // The syncAll query sends no PeriodAttribute, only AfterDateComposition. It
                    // uses _afterDate as it currently stands; this method does not refresh it from
                    // _config.
                    if (syncAll)
                    {
                        responseAllergy = await ClinicalServices.GetCompositionsByTemplate(new CompositionByTemplateRequest()
                        {
                            EhrId = DalvaRioApplication.EHRInfo.Id,
                            Namespace = _config.PeopleGroupUuid,                            
                            IsPartySelf = 1,
                            ContentJson = 1,
                            Page = _page,
                            AfterDateComposition = dateTimeMethods.ConvertDateTimeToISOStringFormat(_afterDate, false),
                            Size = 9999,
                            Status = "complete"
                        }, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo, "bc97a790-04b8-494c-921d-5b560a82986f");
                    }
                    else
                    {
                        // The normal path starts at DateTime.MinValue, so it returns every allergy
                        // up to the end of dateTime, not just that day.
                        responseAllergy = await ClinicalServices.GetCompositionsByTemplate(new CompositionByTemplateRequest()
                        {
                            EhrId = DalvaRioApplication.EHRInfo.Id,
                            Namespace = _config.PeopleGroupUuid,
                            StartPeriod = dateTimeMethods.ConvertDateTimeToISOStringFormat(DateTime.MinValue.Date, false),
                            EndPeriod = dateTimeMethods.ConvertDateTimeToISOStringFormat(dateTime, true),
                            IsPartySelf = 1,
                            ContentJson = 1,
                            Page = _page,
                            Size = 9999,
                            Status = "complete"
                        }, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo, "bc97a790-04b8-494c-921d-5b560a82986f");
                    }

                    // The debug log is repeated after the response, as in the health method.
                    if (DalvaRioConfiguration.IsDebug && syncDataToAnalize != null)
                    {
                        DalvaRioApplication.SyncDataToAnalizeItemsList.IdSyncDataToAnalize = syncDataToAnalize.Id;
                        await App.Database.InsertObjectAsync(DalvaRioApplication.SyncDataToAnalizeItemsList);
                    }
                    if (responseAllergy.Error == null)
                    {
                        if (!fromPagination)
                        {
                            // Same page formula as the health method: TotalElements / 10,
                            // truncated, plus 1. For example, 7 elements give 1 page, so there is
                            // no recursion.
                            ReceiveTotalPage = Convert.ToInt32(Math.Truncate(Convert.ToDouble(responseAllergy.Response.TotalElements / 10))) + 1;
                            ReceiveCurrentPage = 1;
                        }

                        if (ReceiveCurrentPage < ReceiveTotalPage)
                        {
                            ReceiveHasMorePage = true;
                        }
                        else
                        {
                            ReceiveHasMorePage = false;
                        }

                        // An exception thrown while mapping an item ends the whole call in the
                        // catch branch. Items after it on that page are not saved, although the
                        // ones already saved stay saved.
                        foreach (var item in responseAllergy.Response.Items)
                        {
                            if (!ContainsAllergyByObjectUuid(item.CompositionUuid, PersonDailyHealthAllergy))
                            {
                                var allergyTable = new AllergyTable();
                                // The allergy text is read by deserializing the raw Content JSON
                                // into AllergyRequest, not from the typed Composition fields that
                                // the health method uses.
                                var allergyResult = JsonConvert.DeserializeObject<AllergyRequest>(item.Content);
                                allergyTable.AllergyDescription = allergyResult.Allergy;
                                allergyTable.ReceiveDate = dateTime;
                                allergyTable.UserUuid = DalvaRioApplication.LoginUserInfo.Uuid;
                                allergyTable.SyncStatus = true;
                                allergyTable.ObjectUuid = item.CompositionUuid;
                                allergyTable.DeviceInfo = item.Composition.ManualInputDevice;
                                // RegisterDate comes from the item's DateRegister, not from a
                                // per-measurement register date inside the composition.
                                allergyTable.RegisterDate = dateTimeMethods.ConvertStringToISODateTimeFormat(item.DateRegister);
                                await App.Database.SaveAllergyAsync(allergyTable);
                            }
                        }
                    }
                }

                // Same recursion as the health method. The postfix ++ sends the current page and
                // then advances the shared counter, and syncAll and syncDataToAnalize again fall
                // back to their defaults.
                if (ReceiveHasMorePage)
                {
                    await Receive_Person_Allergy(dateTime, ReceiveCurrentPage++, true);
                }

                return true;
            }
            catch (Exception ex)
            {
                _ = ex;
                // Failures are handed to VerifyBackgroundException with code 3, which tells this
                // method apart from the health sync's code 2.
                return await VerifyBackgroundException(3);
            }
        }
        #endregion

        /// <summary>
        /// When IsDeleted is false, no request is made and the result is false. When it is true,
        /// the composition with this ObjectUuid is deleted from the user's EHR on the server, and
        /// the result is whether that request succeeded.
        /// </summary>
        private async Task<bool> CheckAndDeleteAsync(bool IsDeleted, string ObjectUuid, SyncDataToAnalize syncDataToAnalize = null)
        {
            if (IsDeleted)
            {
                var Request = await ClinicalServices.DeleteComposition(ObjectUuid, DalvaRioApplication.EHRInfo.Id, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo);

                // The debug log is written after the delete request, whether or not the request
                // succeeded.
                if (DalvaRioConfiguration.IsDebug && syncDataToAnalize != null)
                {
                    DalvaRioApplication.SyncDataToAnalizeItemsList.IdSyncDataToAnalize = syncDataToAnalize.Id;
                    await App.Database.InsertObjectAsync(DalvaRioApplication.SyncDataToAnalizeItemsList);
                }
       
                // Only the HTTP success flag is reported. A non-success status does not throw
                // here, so the caller must check the returned bool.
                return Request.IsSuccessStatusCode;
            }
            else
                return IsDeleted;
        }
    }
}
