using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.APIRequest;
using DalvaRio.Service.APIResponseBase;
using DalvaRio.Service.APIResponses;
using DalvaRio.Service.Helpers;
using DalvaRio.Service.Infra;
using DalvaRio.Service.Services;
using Newtonsoft.Json;

namespace DalvaRio.Service
{
    /// <summary>
    /// The account, person and care calls: login and register, the person and its group,
    /// dependents and contacts, terms of use, push tokens, and the care searches and bookings.
    /// Like ClinicalServices, each call builds and disposes its own client through
    /// APIHelper.CreateClient. Calls without a token argument use the session token.
    /// </summary>
    public static class UserServices
    {
        private const string ENDPOINT_GUARDIAN_API_URI = "https://guardian.example/restapi/v1/";
        private const string ENDPOINT_GUARDIAN_MPI_URI = "https://guardian.example/mpi/v1/";
        private const string ENDPOINT_CARE_API_URI = "https://care.example/restapi/v1/";
        private const string APPLICATION_JSON = "application/json";
        private const string LOGIN_URI = "users/login";
        private const string REGISTER_URI = "users/register";
        private const string RECOVERY_ACCOUNT_URI = "users/recoveryAccount";
        private const string PEOPLE_URI = "users/people";
        private const string PROFILE_IMAGE_URI = "users/imageProfile";
        private const string GET_TERMS_OF_USE_URI = "termsOfUse/search/findByUserUuid?uuid={0}&format=json-resumed";
        private const string SET_TERMS_OF_USE_URI = "termsOfUse/accept/{0}";
        private const string REGISTER_FCM_URI = "pushTokens/register";
        private const string CHANGE_FCM_URI = "pushTokens/change";
        private const string PEOPLE_BY_UUID_URI = "people/{0}?format=json-resumed";
        private const string PEOPLE_GROUP_URI = "peopleGroups/{0}";
        private const string PEOPLE_GROUP_BY_DOCUMENT_URI = "peopleGroups/search/findByDocument?document={0}&format=json-resumed";
        private const string PERSONAL_CONTACTS_URI = "personalContacts/search/findByPersonUuidAndContactType?uuid={0}&contactType={1}&idDomainAlternative={2}&format=json-resumed";
        private const string SEARCH_SCHEDULE_URI = "calendars/search/findByFullIndex?";
        private const string SEARCH_PROFESSIONAL_URI = "professionals/search/findByFullIndex?";
        private const string SEARCH_BUSINESS_URI = "providers/search/findByFullIndex?";
        private const string SEARCH_QUERY = "q={0}&dateStart={1}&dateEnd={2}&uuidProfessionalServicePerformer={3}&cityName={4}&state={5}&serviceId={6}&modalityId={7}&country={8}&page={9}&uuidProviderProfessional={10}&allHealthOperators={11}&uuidProvider={12}&onlyWithSchedule={13}";
        private const string PROVIDER_INFO_URI = "providers/{0}?format={1}&context={2}&isJustPartners={3}";
        private const string AUDIT_URI = "audits/register?format=json-resumed";
        private const string PROFESSIONAL_SERVICES_URI = "professionalServices/search/findByFullIndex?q={0}&page={1}&size={2}&modalityId={3}&cityName={4}&state={5}";
        private const string PAYMENT_MODE_URI = "paymentMethods/search/findByCity?q={0}&cityName={1}&state={2}&country={3}";
        private const string SAVE_SCHEDULE_URI = "calendars/schedule/register?format=json-resumed";
        private const string SCHEDULES_BY_PERSON_URI = "calendars/schedule/search/findByPerson?uuidPerson={0}&dateStart={1}&dateEnd={2}&page={3}&format=json-resumed";
        private const string CITIES_URI = "cities/search/findByFullIndex?q={0}&page={1}&size={2}&sort={3}&direction={4}";
        private const string PARTNERS_PROMOTIONS_URI = "partners/search/findByFullIndex?country={0}&state={1}&city={2}&q={3}&format={4}&likedOnly={5}&page={6}&agreementHealthIdAlternative={7}&latitude={8}&longitude={9}&base64={10}&descriptionSpecialized={11}&cached={12}";

        #region Account

        /// <summary>
        /// Logs in with a passport token from APIHelper.GetAccessToken; that token then belongs to
        /// the user. Wrong credentials still answer 2xx, with User null and ErrorDescription set.
        /// </summary>
        public async static Task<LoginResponse> Login(LoginInfo login, AccessTokenInfo token)
        {
            using (var client = APIHelper.CreateClient(ENDPOINT_GUARDIAN_API_URI, token, null))
            {
                var json = JsonConvert.SerializeObject(login, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                using (HttpResponseMessage response = await Requests.RetryOnFault(() => client.PostAsync(LOGIN_URI, new StringContent(json, Encoding.UTF8, APPLICATION_JSON))))
                {
                    return await APIHelper.GetResponseAsync<LoginResponse, UserObject>(response, false);
                }
            }
        }

        /// <summary>
        /// Creates the account; the user travels wrapped as {"context": user}. Response.UserId is
        /// the new user's uuid.
        /// </summary>
        public async static Task<UserRegisterResponse> Register(UserInfo user, AccessTokenInfo token)
        {
            using (var client = APIHelper.CreateClient(ENDPOINT_GUARDIAN_API_URI, token, null))
            {
                var json = JsonConvert.SerializeObject(new UserRequest { Context = user }, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                using (HttpResponseMessage response = await Requests.RetryOnFault(() => client.PostAsync(REGISTER_URI, new StringContent(json, Encoding.UTF8, APPLICATION_JSON))))
                {
                    return await APIHelper.GetResponseAsync<UserRegisterResponse, UserIdentities>(response, false);
                }
            }
        }

        /// <summary>
        /// Sends the password recovery mail. An unknown address still answers 2xx, with
        /// ErrorDescription set.
        /// </summary>
        public async static Task<LoginResponse> RecoveryAccount(RecoveryAccount request, AccessTokenInfo token)
        {
            using (var client = APIHelper.CreateClient(ENDPOINT_GUARDIAN_API_URI, token, null))
            {
                var json = JsonConvert.SerializeObject(request);
                using (HttpResponseMessage response = await Requests.RetryOnFault(() => client.PostAsync(RECOVERY_ACCOUNT_URI, new StringContent(json, Encoding.UTF8, APPLICATION_JSON))))
                {
                    return await APIHelper.GetResponseAsync<LoginResponse, UserObject>(response, false);
                }
            }
        }

        /// <summary>
        /// The person record of the user the token belongs to.
        /// </summary>
        public async static Task<PeopleResponse> GetPeople(AccessTokenInfo token)
        {
            using (var client = APIHelper.CreateClient(ENDPOINT_GUARDIAN_API_URI, token, null))
            {
                using (HttpResponseMessage response = await Requests.RetryOnFault(() => client.GetAsync(PEOPLE_URI)))
                {
                    return await APIHelper.GetResponseAsync<PeopleResponse, People>(response, false);
                }
            }
        }

        /// <summary>
        /// Replaces the profile image of the token's user. The image goes as the multipart file
        /// "multimediaFile". The response is returned undisposed.
        /// </summary>
        public async static Task<HttpResponseMessage> UpdateImage(byte[] image, string fileName, AccessTokenInfo token)
        {
            using (var client = APIHelper.CreateClient(ENDPOINT_GUARDIAN_API_URI, token, null))
            {
                using (var multiPartContent = new MultipartFormDataContent())
                {
                    multiPartContent.Add(new ByteArrayContent(image), "multimediaFile", fileName);

                    return await Requests.RetryOnFault(() => client.PostAsync(PROFILE_IMAGE_URI, multiPartContent));
                }
            }
        }

        /// <summary>
        /// The user's acceptances of the terms of use, as {"items":[...]}; an empty list means the
        /// terms were never accepted. The response is returned undisposed.
        /// </summary>
        public async static Task<HttpResponseMessage> GetTermsOfUseAcceptances(string userUuid)
        {
            using (var client = APIHelper.CreateClient(ENDPOINT_GUARDIAN_API_URI, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo))
            {
                return await Requests.RetryOnFault(() => client.GetAsync(string.Format(GET_TERMS_OF_USE_URI, userUuid)));
            }
        }

        /// <summary>
        /// Records the user's acceptance of the terms of use; callers take only 201 as accepted.
        /// The response is returned undisposed.
        /// </summary>
        public async static Task<HttpResponseMessage> AcceptTermsOfUse(string userUuid, string accessTokenKey)
        {
            using (var client = APIHelper.CreateClient(ENDPOINT_GUARDIAN_API_URI, new AccessTokenInfo { AccessTokenKey = accessTokenKey }, null))
            {
                return await Requests.RetryOnFault(() => client.PostAsync(string.Format(SET_TERMS_OF_USE_URI, userUuid), null));
            }
        }

        /// <summary>
        /// Registers the phone's push token for the session user. The answer carries
        /// pushTokenClientUuid, pushTokenDeviceId, pushTokenFcmToken, pushTokenNotificationAllowed
        /// and pushTokenUuid. The response is returned undisposed.
        /// </summary>
        public async static Task<HttpResponseMessage> RegisterFCM(string fcmToken, string deviceId, string notificationAllowed)
        {
            using (var client = APIHelper.CreateClient(ENDPOINT_GUARDIAN_API_URI, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo))
            {
                var json = JsonConvert.SerializeObject(new Fcm { FcmToken = fcmToken, DeviceId = deviceId, NotificationAllowed = notificationAllowed });
                return await Requests.RetryOnFault(() => client.PostAsync(REGISTER_FCM_URI, new StringContent(json, Encoding.UTF8, APPLICATION_JSON)));
            }
        }

        /// <summary>
        /// Replaces the push token registered for the device; answers like RegisterFCM.
        /// </summary>
        public async static Task<HttpResponseMessage> ChangeFCM(string fcmToken, string pushTokenDeviceId, string pushTokenNotificationAllowed, AccessTokenInfo token)
        {
            using (var client = APIHelper.CreateClient(ENDPOINT_GUARDIAN_API_URI, token, null))
            {
                var json = JsonConvert.SerializeObject(new Fcm { FcmToken = fcmToken, DeviceId = pushTokenDeviceId, NotificationAllowed = pushTokenNotificationAllowed });
                return await Requests.RetryOnFault(() => client.PostAsync(CHANGE_FCM_URI, new StringContent(json, Encoding.UTF8, APPLICATION_JSON)));
            }
        }

        #endregion

        #region People

        public async static Task<PersonByUuidResponse> GetPeopleByUuid(string uuid, AccessTokenInfo token)
        {
            using (var client = APIHelper.CreateClient(ENDPOINT_GUARDIAN_MPI_URI, token, null))
            {
                using (HttpResponseMessage response = await Requests.RetryOnFault(() => client.GetAsync(string.Format(PEOPLE_BY_UUID_URI, uuid))))
                {
                    return await APIHelper.GetResponseAsync<PersonByUuidResponse, PeopleByUuid>(response, false);
                }
            }
        }

        /// <summary>
        /// The people group of a domain; its uuid is the namespace of the domain's compositions.
        /// </summary>
        public async static Task<PeopleGroupResponse> GetPeopleGroupByDocument(string domain, AccessTokenInfo token)
        {
            using (var client = APIHelper.CreateClient(ENDPOINT_GUARDIAN_MPI_URI, token, null))
            {
                using (HttpResponseMessage response = await Requests.RetryOnFault(() => client.GetAsync(string.Format(PEOPLE_GROUP_BY_DOCUMENT_URI, domain))))
                {
                    return await APIHelper.GetResponseAsync<PeopleGroupResponse, PeopleGroup>(response, false);
                }
            }
        }

        /// <summary>
        /// The people group with the given uuid. The response is returned undisposed.
        /// </summary>
        public async static Task<HttpResponseMessage> GetPeopleGroup(string peopleGroupNamespace)
        {
            using (var client = APIHelper.CreateClient(ENDPOINT_GUARDIAN_MPI_URI, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo))
            {
                return await Requests.RetryOnFault(() => client.GetAsync(string.Format(PEOPLE_GROUP_URI, peopleGroupNamespace)));
            }
        }

        /// <summary>
        /// The session person's dependents: its RESPONSIBLE relationships, read through
        /// ClinicalServices.GetLastPersonToNotify. The answer is a JSON array of relationships.
        /// </summary>
        public async static Task<DependentListResponse> GetDependents()
        {
            using (HttpResponseMessage response = await ClinicalServices.GetLastPersonToNotify(DalvaRioApplication.LoginUserInfo.UuidPerson, "RESPONSIBLE", "json-simple", "0", "999", "id", "asc", DalvaRioApplication.AccessTokenToLogin.AccessTokenKey))
            {
                return await APIHelper.GetResponseAsync<DependentListResponse, List<DependentItem>>(response, false);
            }
        }

        /// <summary>
        /// Removes a relationship (dependent or emergency contact) by its id, through
        /// ClinicalServices.DeletePersonToNotify.
        /// </summary>
        public static Task<HttpResponseMessage> DeleteRelation(string relationId)
        {
            return ClinicalServices.DeletePersonToNotify(relationId);
        }

        /// <summary>
        /// The person's contacts of one type (e.g. EMAILPESSOAL) in the domain.
        /// </summary>
        public async static Task<PersonalContactsResponse> GetPersonalContacts(string personUuid, string type, string domain, AccessTokenInfo token)
        {
            using (var client = APIHelper.CreateClient(ENDPOINT_GUARDIAN_MPI_URI, token, null))
            {
                using (HttpResponseMessage response = await Requests.RetryOnFault(() => client.GetAsync(string.Format(PERSONAL_CONTACTS_URI, personUuid, type, domain))))
                {
                    return await APIHelper.GetResponseAsync<PersonalContactsResponse, PaginationPersonContact>(response, false);
                }
            }
        }

        #endregion

        #region Care

        /// <summary>
        /// Professionals with their free schedule times, filtered by the request.
        /// </summary>
        public static Task<ProfessionalResponse> GetSearchSchedule(SearchScheduleRequest request)
        {
            return SearchAsync(SEARCH_SCHEDULE_URI, request);
        }

        public static Task<ProfessionalResponse> GetSearchProfessional(SearchScheduleRequest request)
        {
            return SearchAsync(SEARCH_PROFESSIONAL_URI, request);
        }

        public static Task<ProfessionalResponse> GetSearchBussiness(SearchScheduleRequest request)
        {
            return SearchAsync(SEARCH_BUSINESS_URI, request);
        }

        /// <summary>
        /// The three searches share one query; values go in without escaping and a null one
        /// becomes an empty value.
        /// </summary>
        private async static Task<ProfessionalResponse> SearchAsync(string uri, SearchScheduleRequest request)
        {
            object[] vs = new object[] {
                request.Description,
                request.DateStart,
                request.DateEnd,
                request.UuidProfessionalServicePerformer,
                request.CityName,
                request.State,
                request.ServiceId,
                request.ModalityId,
                request.Country,
                request.Page,
                request.UuidProviderProfessional,
                request.AllHealthOperators,
                request.UuidProvider,
                request.OnlyWithSchedule
            };

            using (var client = APIHelper.CreateClient(ENDPOINT_CARE_API_URI, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo))
            {
                using (HttpResponseMessage response = await Requests.RetryOnFault(() => client.GetAsync(uri + string.Format(SEARCH_QUERY, vs))))
                {
                    return await APIHelper.GetResponseAsync<ProfessionalResponse, PaginationProfessional>(response, false);
                }
            }
        }

        /// <summary>
        /// The provider record, read by the caller as JSON. The response is returned undisposed.
        /// </summary>
        public async static Task<HttpResponseMessage> GetProviderInfo(ProviderInfoRequest request)
        {
            using (var client = APIHelper.CreateClient(ENDPOINT_CARE_API_URI, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo))
            {
                return await Requests.RetryOnFault(() => client.GetAsync(string.Format(PROVIDER_INFO_URI, request.ProviderUuid, request.Format, request.Context, request.IsJustPartners)));
            }
        }

        /// <summary>
        /// Records that the user revealed the price of a service calendar.
        /// </summary>
        public static Task<ShowPriceOrPhoneResponse> ShowPrice(string uuid, AccessTokenInfo token)
        {
            return AuditAsync("showPrice", uuid, token);
        }

        /// <summary>
        /// Records that the user revealed the phone of a service calendar.
        /// </summary>
        public static Task<ShowPriceOrPhoneResponse> ShowPhone(string uuid, AccessTokenInfo token)
        {
            return AuditAsync("showPhone", uuid, token);
        }

        private async static Task<ShowPriceOrPhoneResponse> AuditAsync(string action, string uuid, AccessTokenInfo token)
        {
            using (var client = APIHelper.CreateClient(ENDPOINT_CARE_API_URI, token, null))
            {
                var json = JsonConvert.SerializeObject(new ShowPriceOrPhone { actionAudit = action, uuidEntity = uuid }, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                using (HttpResponseMessage response = await Requests.RetryOnFault(() => client.PostAsync(AUDIT_URI, new StringContent(json, Encoding.UTF8, APPLICATION_JSON))))
                {
                    return await APIHelper.GetResponseAsync<ShowPriceOrPhoneResponse, ShowPriceOrPhone>(response, false);
                }
            }
        }

        public async static Task<ProfessionalServicesResponse> GetProfessionalServices(ProfessionalServicesRequest request)
        {
            var uri = string.Format(PROFESSIONAL_SERVICES_URI, request.q, request.page, request.size, request.modalityId, request.cityName, request.state);
            using (var client = APIHelper.CreateClient(ENDPOINT_CARE_API_URI, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo))
            {
                using (HttpResponseMessage response = await Requests.RetryOnFault(() => client.GetAsync(uri)))
                {
                    return await APIHelper.GetResponseAsync<ProfessionalServicesResponse, PaginationProfessionalServices>(response, false);
                }
            }
        }

        /// <summary>
        /// The payment modes and health operators accepted in the city, matching query.
        /// </summary>
        public async static Task<PaymentResponse> GetPaymentMode(CityInfo city, string query)
        {
            var uri = string.Format(PAYMENT_MODE_URI, query, city.Name, city.StateAcronym, city.CountryAcronym);
            using (var client = APIHelper.CreateClient(ENDPOINT_CARE_API_URI, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo))
            {
                using (HttpResponseMessage response = await Requests.RetryOnFault(() => client.GetAsync(uri)))
                {
                    return await APIHelper.GetResponseAsync<PaymentResponse, PaginationPaymentMode>(response, false);
                }
            }
        }

        /// <summary>
        /// Books a schedule time. A refused booking still answers 2xx, with ErrorDescriprion set.
        /// </summary>
        public async static Task<SaveScheduleResponse> SaveSchedule(ScheduleRequest request, AccessTokenInfo token)
        {
            using (var client = APIHelper.CreateClient(ENDPOINT_CARE_API_URI, token, null))
            {
                var json = JsonConvert.SerializeObject(request, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                using (HttpResponseMessage response = await Requests.RetryOnFault(() => client.PostAsync(SAVE_SCHEDULE_URI, new StringContent(json, Encoding.UTF8, APPLICATION_JSON))))
                {
                    return await APIHelper.GetResponseAsync<SaveScheduleResponse, ServiceScheduled>(response, false);
                }
            }
        }

        /// <summary>
        /// The person's booked services between two dates (yyyy-MM-dd), one page at a time.
        /// </summary>
        public async static Task<ListSchedulesResponse> GetSchedulesByPerson(int page, string uuidPerson, string startDate, string endDate, AccessTokenInfo token)
        {
            var uri = string.Format(SCHEDULES_BY_PERSON_URI, uuidPerson, startDate, endDate, page);
            using (var client = APIHelper.CreateClient(ENDPOINT_CARE_API_URI, token, null))
            {
                using (HttpResponseMessage response = await Requests.RetryOnFault(() => client.GetAsync(uri)))
                {
                    return await APIHelper.GetResponseAsync<ListSchedulesResponse, PaginationScheduledServices>(response, false);
                }
            }
        }

        public async static Task<CityResponse> GetCities(CityRequest request, AccessTokenInfo token)
        {
            var uri = string.Format(CITIES_URI, request.Name, request.Page, request.Size, request.Sort, request.Direction);
            using (var client = APIHelper.CreateClient(ENDPOINT_CARE_API_URI, token, null))
            {
                using (HttpResponseMessage response = await Requests.RetryOnFault(() => client.GetAsync(uri)))
                {
                    return await APIHelper.GetResponseAsync<CityResponse, PaginationCity>(response, false);
                }
            }
        }

        /// <summary>
        /// The partners' sales, searched like the partners list with descriptionSpecialized=sales.
        /// </summary>
        public async static Task<PartnersPromotionsResponse> GetPartnersPromotions(PartnersPromotionsRequest request)
        {
            object[] vs = new object[] {
                request.Country,
                request.State,
                request.City,
                request.Q,
                request.Format,
                request.LikedOnly,
                request.Page,
                request.AgreementHealthIdAlternative,
                request.Latitude,
                request.Longitude,
                request.Base64,
                request.DescriptionSpecialized,
                request.Cached
            };
            var uri = string.Format(PARTNERS_PROMOTIONS_URI, vs);

            using (var client = APIHelper.CreateClient(ENDPOINT_CARE_API_URI, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo))
            {
                using (HttpResponseMessage response = await Requests.RetryOnFault(() => client.GetAsync(uri)))
                {
                    return await APIHelper.GetResponseAsync<PartnersPromotionsResponse, PaginationPartnersPromotions>(response, false);
                }
            }
        }

        #endregion
    }
}
