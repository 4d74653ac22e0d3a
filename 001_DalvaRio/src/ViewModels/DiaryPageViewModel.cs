/*
 * Pulls the logged-in user's health-history and medication compositions from the clinical service
 * and saves the ones not yet stored into the local database. The people-group uuid is looked up on
 * first use and cached in _config. Each receive method loads the stored rows first, so the
 * ObjectUuid checks further down can skip items that are already saved. Each method then goes
 * through the result pages by calling itself again. Both methods share the ReceiveTotalPage,
 * ReceiveCurrentPage and ReceiveHasMorePage fields. The rest of the class is bindable properties
 * for the diary dashboard, its titles and its footer.
 */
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
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
	public partial class DiaryPageViewModel : BaseDiaryViewModel
	{
		/// <summary>
		/// Fetches health-history compositions for the user's EHR and saves the new ones locally;
		/// it returns false only when an exception escapes.
		/// </summary>
		public async Task<bool> Receive_Person_HealthHistory(DateTime dateTime, int _page, bool fromPagination = false, SyncDataToAnalize syncDataToAnalize = null, bool syncAll = false)
		{
			try
			{
				// The stored rows are read once, before any request, and are not reloaded while
				// pages are processed.
				var listOfHealthHistory = await App.Database.GetListOfHealthHistoryAsync(DalvaRioApplication.LoginUserInfo.Uuid);
				DateTimeMethods dateTimeMethods = new DateTimeMethods();

				// Whichever receive method runs first fills this cached uuid, and the other one
				// then reuses it.
				if (_config.PeopleGroupUuid == null)
				{
					var responsePeopleGroupByDocument = await UserServices.GetPeopleGroupByDocument(DalvaRioApplication.LoginUserInfo.DomainUsed, DalvaRioApplication.AccessTokenToLogin);
					_config.PeopleGroupUuid = responsePeopleGroupByDocument.Response.Uuid.ToString();
				}

				// Only in debug builds with a sync record supplied, this tags the shared
				// SyncDataToAnalizeItemsList with that record's id and inserts it; the same step
				// runs again after the request.
				if (DalvaRioConfiguration.IsDebug)
				{
					if (syncDataToAnalize != null)
					{
						DalvaRioApplication.SyncDataToAnalizeItemsList.IdSyncDataToAnalize = syncDataToAnalize.Id;
						await App.Database.InsertObjectAsync(DalvaRioApplication.SyncDataToAnalizeItemsList);
					}
				}

				#region Sync Health History
				// An empty people-group uuid skips the request and the saving entirely, and
				// ReceiveHasMorePage keeps whatever value it already had.
				if (!string.IsNullOrEmpty(_config.PeopleGroupUuid))
				{
					var responseHealthHistory = new CompositionListResponse();

					// With syncAll the request asks for everything after _afterDate. Otherwise the
					// range starts at new DateTime().Date, which is DateTime.MinValue, and ends at
					// dateTime, so every earlier record is covered. Both forms ask for page _page,
					// up to 9999 items, status "complete".
					if (syncAll)
					{
						responseHealthHistory = await ClinicalServices.GetCompositionsByTemplate(new CompositionByTemplateRequest()
						{
							EhrId = DalvaRioApplication.EHRInfo.Id,
							Namespace = _config.PeopleGroupUuid,
							IsPartySelf = 1,
							ContentJson = 1,
							AfterDateComposition = dateTimeMethods.ConvertDateTimeToISOStringFormat(_afterDate, false),
							Page = _page,
							Size = 9999,
							Status = "complete"

						}, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo, "4e1fe9c7-e4c5-407d-ac71-642434c8a074");
					}
					else
					{
						responseHealthHistory = await ClinicalServices.GetCompositionsByTemplate(new CompositionByTemplateRequest()
						{
							EhrId = DalvaRioApplication.EHRInfo.Id,
							Namespace = _config.PeopleGroupUuid,
							StartPeriod = dateTimeMethods.ConvertDateTimeToISOStringFormat( new DateTime().Date, false),
							EndPeriod = dateTimeMethods.ConvertDateTimeToISOStringFormat(dateTime, true),
							IsPartySelf = 1,
							ContentJson = 1,
							Page = _page,
							Size = 9999,
							Status = "complete"

						}, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo, "4e1fe9c7-e4c5-407d-ac71-642434c8a074");
					}


					if (DalvaRioConfiguration.IsDebug)
					{
						if (syncDataToAnalize != null)
						{
							DalvaRioApplication.SyncDataToAnalizeItemsList.IdSyncDataToAnalize = syncDataToAnalize.Id;
							await App.Database.InsertObjectAsync(DalvaRioApplication.SyncDataToAnalizeItemsList);
						}
					}

					// On an error response nothing is saved, and paging stops.
					if (responseHealthHistory.Error == null)
					{
						if (!fromPagination)
						{
							// Only the first call of a run sets the page count. For example, a
							// TotalElements of 25 gives 25/10 = 2, truncated, plus 1 = 3 pages,
							// and the current page restarts at 1. Calls made for pagination keep
							// these values.
							ReceiveTotalPage = Convert.ToInt32((Math.Truncate(Convert.ToDouble(responseHealthHistory.Response.TotalElements / 10)) + 1));
							ReceiveCurrentPage = 1;
						}

						// With 3 pages, the flag stays true while ReceiveCurrentPage is 1 or 2 and
						// turns false at 3.
						if (ReceiveCurrentPage < ReceiveTotalPage)
						{
							ReceiveHasMorePage = true;
						}
						else
						{
							ReceiveHasMorePage = false;
						}

						// Items are skipped when their CompositionUuid matches a row in the list
						// read at the start; rows saved during this run are not in that list.
						foreach (var item in responseHealthHistory.Response.Items)
						{
							if (!ContainsHealthHistoryByObjectUuid(item.CompositionUuid, listOfHealthHistory))
							{
								var model = new HealthHistoryTable();

								// Content holds the composition as JSON. Its Value becomes the
								// description and its RegisterDate the register date, while
								// ReceiveDate is the dateTime argument, not a value from the
								// server.
								HealthHistoryRequest request = JsonConvert.DeserializeObject<HealthHistoryRequest>(item.Content);

								model.DiseaseDescription = request.Value;
								model.ReceiveDate = dateTime;
								model.UserUuid = DalvaRioApplication.LoginUserInfo.Uuid;
								// Rows saved here are marked as synced because they came from the
								// server.
								model.SyncStatus = true;
								model.ObjectUuid = item.CompositionUuid;
								model.DeviceInfo = item.Composition.ManualInputDevice;
								model.RegisterDate = dateTimeMethods.ConvertStringToISODateTimeFormat(request.RegisterDate);

								await App.Database.SaveHealthHistoryAsync(model);
							}
						}
					}
					else
					{
						ReceiveHasMorePage = false;
					}
				}
				#endregion

				// The post-increment passes the current page and then advances it. With 3 pages,
				// the nested calls request pages 1 and 2 while ReceiveCurrentPage moves to 2 and
				// then 3, and the last call stops. Nested calls pass neither syncAll nor
				// syncDataToAnalize, so they use the date-range request. Their result is not
				// checked, and this call still returns true.
				if (ReceiveHasMorePage)
				{
					await Receive_Person_HealthHistory(dateTime, ReceiveCurrentPage++, true);
				}

				return true;
			}
			catch (Exception ex)
			{

				// Any exception, such as one from deserialization, the service call or the
				// database, ends this call with false. A failure inside a nested page call only
				// makes that nested call return false.
				return false;
			}
		}

		#region MEDICINE
		/// <summary>
		/// Works like Receive_Person_HealthHistory, with the same people-group lookup, debug
		/// logging, paging fields and recursion, but passes a different identifier as the request's
		/// last argument and saves MedicineInfo rows.
		/// </summary>
		public async Task<bool> Receive_Person_Medication(DateTime dateTime, int _page, bool fromPagination = false, SyncDataToAnalize syncDataToAnalize = null, bool syncAll = false)
		{
			try
			{
				// As with health history, only medicines stored before this call started are used
				// for the duplicate check.
				var listOfMedicine = await App.Database.GetListOfMedicineInfoByUuidAsync(DalvaRioApplication.LoginUserInfo.Uuid);
				DateTimeMethods dateTimeMethods = new DateTimeMethods();

				if (_config.PeopleGroupUuid == null)
				{
					var responsePeopleGroupByDocument = await UserServices.GetPeopleGroupByDocument(DalvaRioApplication.LoginUserInfo.DomainUsed, DalvaRioApplication.AccessTokenToLogin);
					_config.PeopleGroupUuid = responsePeopleGroupByDocument.Response.Uuid.ToString();
				}

				if (DalvaRioConfiguration.IsDebug)
				{
					if (syncDataToAnalize != null)
					{
						DalvaRioApplication.SyncDataToAnalizeItemsList.IdSyncDataToAnalize = syncDataToAnalize.Id;
						await App.Database.InsertObjectAsync(DalvaRioApplication.SyncDataToAnalizeItemsList);
					}
				}

				#region Sync Medicine 
				if (!string.IsNullOrEmpty(_config.PeopleGroupUuid))
				{
					var responseMedicine = new CompositionListResponse();

					if (syncAll)
					{
						responseMedicine = await ClinicalServices.GetCompositionsByTemplate(new CompositionByTemplateRequest()
						{
							EhrId = DalvaRioApplication.EHRInfo.Id,
							Namespace = _config.PeopleGroupUuid,
							IsPartySelf = 1,
							ContentJson = 1,
							Page = _page,
							AfterDateComposition = dateTimeMethods.ConvertDateTimeToISOStringFormat(_afterDate, false),
							Size = 9999,
							Status = "complete"

						}, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo, "f407e90e-13bd-4b81-ac55-637916dd01c1");
					}
					else
					{
						responseMedicine = await ClinicalServices.GetCompositionsByTemplate(new CompositionByTemplateRequest()
						{
							EhrId = DalvaRioApplication.EHRInfo.Id,
							Namespace = _config.PeopleGroupUuid,
							StartPeriod = dateTimeMethods.ConvertDateTimeToISOStringFormat(new DateTime().Date, false),
							EndPeriod = dateTimeMethods.ConvertDateTimeToISOStringFormat(dateTime, true),
							IsPartySelf = 1,
							ContentJson = 1,
							Page = _page,
							Size = 9999,
							Status = "complete"

						}, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo, "f407e90e-13bd-4b81-ac55-637916dd01c1");
					}


					if (DalvaRioConfiguration.IsDebug)
					{
						if (syncDataToAnalize != null)
						{
							DalvaRioApplication.SyncDataToAnalizeItemsList.IdSyncDataToAnalize = syncDataToAnalize.Id;
							await App.Database.InsertObjectAsync(DalvaRioApplication.SyncDataToAnalizeItemsList);
						}
					}

					if (responseMedicine.Error == null)
					{
						if (!fromPagination)
						{
							// The page count uses the same formula as for health history. Because
							// both methods write the same three paging fields, starting a run of
							// either one resets the paging state for both.
							ReceiveTotalPage = Convert.ToInt32((Math.Truncate(Convert.ToDouble(responseMedicine.Response.TotalElements / 10)) + 1));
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

						foreach (var item in responseMedicine.Response.Items)
						{
							if (!ContainsMedicineByObjectUuid(item.CompositionUuid, listOfMedicine))
							{
								var model = new MedicineInfo();

								MedicineRequest request = JsonConvert.DeserializeObject<MedicineRequest>(item.Content);

								model.Name = request.MedicineName;
								model.ReceiveDate = dateTime;
								model.UserUuid = DalvaRioApplication.LoginUserInfo.Uuid;
								model.SyncStatus = true;
								model.ObjectUuid = item.CompositionUuid;
								model.DeviceInfo = item.Composition.ManualInputDevice;
								model.AnvisaProcess = request.AnvisaProcess;
								model.AnvisaRegister = request.AnvisaRegister;
								// When the content has no start date, today's date is turned into
								// a string with DateTime.ToString, which uses the current culture,
								// and is then parsed back through
								// ConvertStringToISODateTimeFormat.
								model.StartDateConsumeMedicine = !String.IsNullOrEmpty(request.StartDateConsumeMedicine) 
									   						? dateTimeMethods.ConvertStringToISODateTimeFormat(request.StartDateConsumeMedicine) 
															: dateTimeMethods.ConvertStringToISODateTimeFormat(DateTime.Now.Date.ToString());
								// Unlike health history, the register date here comes from the
								// item's DateRegister, not from the deserialized content.
								model.RegisterDate = dateTimeMethods.ConvertStringToISODateTimeFormat(item.DateRegister);

								await App.Database.SaveMedicineInfoAsync(model);
							}
						}
					}
					else
					{
						ReceiveHasMorePage = false;
					}
				}
				#endregion

				if (ReceiveHasMorePage)
				{
					// The recursion ends the same way as for health history: it stops once
					// ReceiveCurrentPage reaches ReceiveTotalPage or a response carries an error.
					await Receive_Person_Medication(dateTime, ReceiveCurrentPage++, true);
				}

				return true;
			}
			catch (Exception ex)
			{

				return false;
			}
		}
		#endregion

		/// METODOS EQUALS by ObjectUuid
		#region EQUALS LIQUID
		public bool ContainsLiquidInfoByObjectUuid(string objectUuid, List<LiquidInfo> liquidInfos)
		{
			var foundLiquid = false;

			// Matching is by substring, not equality. An entry counts when its ObjectUuid contains
			// objectUuid, rows with a null ObjectUuid are skipped, and an empty objectUuid matches
			// every row that has a non-null ObjectUuid. A null list throws.
			if (liquidInfos.Where(obj => obj.ObjectUuid != null && obj.ObjectUuid.Contains(objectUuid)).ToList().Any())
			{
				foundLiquid = true;
			}

			return foundLiquid;
		}
		#endregion

		#region EQUALS STEP
		public bool ContainsStepInfoByObjectUuid(string objectUuid, List<StepTable> listOfSteps)
		{
			var foundStep = false;

			// Uses the same substring rule as the liquid check, applied to step rows.
			if (listOfSteps.Where(obj => obj.ObjectUuid != null && obj.ObjectUuid.Contains(objectUuid)).ToList().Any())
			{
				foundStep = true;
			}

			return foundStep;
		}
		#endregion

		#region EQUALS WEIGHT
		public bool ContainsWeightInfoByObjectUuid(string objectUuid, List<WeightInfo> weightInfos)
		{
			var foundWeight = false;

			// Uses the same substring rule, applied to weight rows.
			if (weightInfos.Where(obj => obj.ObjectUuid != null && obj.ObjectUuid.Contains(objectUuid)).ToList().Any())
			{
				foundWeight = true;
			}

			return foundWeight;
		}
		#endregion

		#region EQUALS PHYSICAL ACTIVITIES
		public bool ContainsPhysicalActivitiesByObjectUuid(string objectUuid, List<PhysicalActivitiesInfo> physicalActivities)
		{
			var foundPhysicalActivities = false;

			if (physicalActivities.Where(obj => obj.ObjectUuid != null && obj.ObjectUuid.Contains(objectUuid)).ToList().Any())
			{
				foundPhysicalActivities = true;
			}

			return foundPhysicalActivities;
		}
		#endregion

		#region EQUALS GLUCOSE
		public bool ContainsGlucoseByObjectUuid(string objectUuid, List<GlucoseInfo> glucoses)
		{
			var foundGlucose = false;

			// Uses the same substring rule, applied to glucose rows; a glucose record whose
			// ObjectUuid contains the given value counts as already present.
			if (glucoses.Where(obj => obj.ObjectUuid != null && obj.ObjectUuid.Contains(objectUuid)).ToList().Any())
			{
				foundGlucose = true;
			}

			return foundGlucose;
		}
		#endregion

		#region EQUALS BLOOD PRESSURE
		public bool ContainsBloodPressureByObjectUuid(string objectUuid, List<BloodPressureInfo> bloodPressures)
		{
			var foundBloodPressure = false;

			if (bloodPressures.Where(obj => obj.ObjectUuid != null && obj.ObjectUuid.Contains(objectUuid)).ToList().Any())
			{
				foundBloodPressure = true;
			}

			return foundBloodPressure;
		}
		#endregion

		#region EQUALS SLEEP
		public bool ContainsSleepByObjectUuid(string objectUuid, List<SleepInfo> sleepInfos)
		{
			var foundSleep = false;

			// Uses the same substring rule, applied to sleep rows.
			if (sleepInfos.Where(obj => obj.ObjectUuid != null && obj.ObjectUuid.Contains(objectUuid)).ToList().Any())
			{
				foundSleep = true;
			}

			return foundSleep;
		}
		#endregion

		#region EQUALS TEMPERATURE
		public bool ContainsTemperatureByObjectUuid(string objectUuid, List<TemperatureInfo> temperatures)
		{
			var foundTemperature = false;

			if (temperatures.Where(obj => obj.ObjectUuid != null && obj.ObjectUuid.Contains(objectUuid)).ToList().Any())
			{
				foundTemperature = true;
			}

			return foundTemperature;
		}
		#endregion

		#region EQUALS HEART RATE
		public bool ContainsHeartRateByObjectUuid(string objectUuid, List<HeartRateInfo> heartRates)
		{
			var foundHeartRate = false;

			// Uses the same substring rule, applied to heart-rate rows.
			if (heartRates.Where(obj => obj.ObjectUuid != null && obj.ObjectUuid.Contains(objectUuid)).ToList().Any())
			{
				foundHeartRate = true;
			}

			return foundHeartRate;
		}
		#endregion

		#region EQUALS HEIGHT
		public bool ContainsHeightByObjectUuid(string objectUuid, List<HeightTable> heightTable)
		{
			var foundHeight = false;

			if (heightTable.Where(obj => obj.ObjectUuid != null && obj.ObjectUuid.Contains(objectUuid)).ToList().Any())
			{
				foundHeight = true;
			}

			return foundHeight;
		}
		#endregion

		#region EQUALS MEDICINE
		public bool ContainsMedicineByObjectUuid(string objectUuid, List<MedicineInfo> medicine)
		{
			var foundMedicine = false;

			// Receive_Person_Medication uses this check to skip compositions that are already
			// saved.
			if (medicine.Where(obj => obj.ObjectUuid != null && obj.ObjectUuid.Contains(objectUuid)).ToList().Any())
			{
				foundMedicine = true;
			}

			return foundMedicine;
		}
		#endregion

		#region EQUALS HEALTH HISTORY
		public bool ContainsHealthHistoryByObjectUuid(string objectUuid, List<HealthHistoryTable> healthHistory)
		{
			var foundHealthHistory = false;

			// Receive_Person_HealthHistory uses this check with the list it read before paging
			// began.
			if (healthHistory.Where(obj => obj.ObjectUuid != null && obj.ObjectUuid.Contains(objectUuid)).ToList().Any())
			{
				foundHealthHistory = true;
			}

			return foundHealthHistory;
		}
		#endregion
		#region EQUALS ALLERGY
		public bool ContainsAllergyByObjectUuid(string objectUuid, List<AllergyTable> allergy)
		{
			var foundAllergy = false;

			// Uses the same substring rule, applied to allergy rows.
			if (allergy.Where(obj => obj.ObjectUuid != null && obj.ObjectUuid.Contains(objectUuid)).ToList().Any())
			{
				foundAllergy = true;
			}

			return foundAllergy;
		}
		#endregion

		#region TITLES DASHBOARD
		public string Title
		{
			get => _title;
			set => SetProperty(ref _title, value);
		}

		public bool IsRefreshing
		{
			get => _isRefreshing;
			// This setter assigns the value and raises PropertyChanged on every assignment, even
			// when the value is unchanged.
			set
			{
				_isRefreshing = value;
				RaisePropertyChanged("IsRefreshing");
			}
		}

		public bool GridFabIsVisible
		{
			get => _gridFabIsVisible;
			set => SetProperty(ref _gridFabIsVisible, value);
		}

		public bool SyncIconIsVisible
		{
			get => _syncIconIsVisible;
			set => SetProperty(ref _syncIconIsVisible, value);
		}


		#endregion

		#region DASHBOARD

		public DateTime DiaryDate
		{
			get => _diaryDate;
			set => SetProperty(ref _diaryDate, value);
		}

		public double Opacity
		{
			get => _opacity;
			set => SetProperty(ref _opacity, value);
		}

		public double Opacity2
		{
			get => _opacity2;
			set => SetProperty(ref _opacity2, value);
		}

		public string WaterAmount
		{
			get => _waterAmount;
			set => SetProperty(ref  _waterAmount, value);
		}

		public int StepsCount
		{
			get => _stepsCount;
			set => SetProperty(ref  _stepsCount, value);
		}

		public double StepsInKm
		{
			get => _stepsInKm;
			set => SetProperty(ref _stepsInKm, value);
		}

		public string ExerciseLabel
		{
			get => _exerciseLabel;
			set => SetProperty(ref  _exerciseLabel, value);
		}



		public FormattedString ExercisesDescriptions
		{
			get => _exercisDescriptions;
			set => SetProperty(ref  _exercisDescriptions, value);
		}

		public FormattedString ExercisesAmounts
		{
			get => _exercisesAmounts;
			set => SetProperty(ref _exercisesAmounts, value);
		}

		public string WeightRegister
		{
			get => _weightRegister;
			set => SetProperty(ref  _weightRegister, value);
		}

		#endregion

		#region FOOTER

		/// <summary>
		/// The footer flags and icon colors below use the same setter pattern, raising
		/// PropertyChanged on every assignment.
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

		public string FABImage
		{
			get => _fabImage;
			set => SetProperty(ref _fabImage, value);
		}

		/// <summary>
		/// The color is set with an explicit notification, so a binding refreshes even when the
		/// same color is assigned again.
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
		#endregion
	}
}
