/*
 * Wraps REST calls to clinical, guardian and care services, with one static async method per call:
 * patient and dependent demographics, EHR and folder creation, template-based compositions,
 * attachments, scheduled services, partner search and reactions, and people to notify. A method
 * formats a relative URI from the constants below and gets a client from APIHelper.CreateClient
 * for one of the base addresses. It serializes its body with Json.NET and sends it through
 * Requests.RetryOnFault. Results come back in one of three shapes: a typed response holding either
 * a deserialized Response or an Error with the raw body, a bool, or the HttpResponseMessage itself
 * for the caller to read. Several methods take no credentials and read the login token and user
 * from DalvaRioApplication instead, so those must be set before they are called.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using System.Net.Http;
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.APIResponses;
using DalvaRio.Service.APIRequest;
using DalvaRio.Service.APIResponseBase;
using Newtonsoft.Json;
using System.Collections.Generic;
using DalvaRio.Service.Infra;
using System.Linq;
using DalvaRio.Service.Helpers;
using DalvaRio.Service.AsyncOff.Models;

namespace DalvaRio.Service.Services
{
    /// <summary>
    /// This is a stateless service with one static method per server call. Each call builds and
    /// disposes its own HttpClient through APIHelper.CreateClient. When IsDebug is on, a call times
    /// itself and stores a SyncDataToAnalizeItemsList in DalvaRioApplication. Only the last finished
    /// request's entry is kept, because each store replaces the previous one.
    /// </summary>
    public static class ClinicalServices
    {
        /// <summary>
        /// Base addresses handed to APIHelper.CreateClient. Each method picks one and pairs it with
        /// a relative path built from the constants below or inline text.
        /// </summary>
        private const string ENDPOINT_CLINICAL_URI = "https://clinical.example/rest/v1/";
        private const string ENDPOINT_GUARDIAN_API_URI = "https://guardian.example/restapi/v1/";
        private const string ENDPOINT_GUARDIAN_MPI_URI = "https://guardian.example/mpi/v1/";
        private const string ENDPOINT_CARE_API_URI = "https://care.example/restapi/v1/";
        /// <summary>
        /// Media type for each standalone JSON body, always paired with UTF-8. The string parts
        /// inside UploadAttachment's multipart body do not use it and keep StringContent's default.
        /// </summary>
        private const string APPLICATION_JSON = "application/json";
        private const string DEMOGRAPHICS_PARTY_URI = "demographics/party";
        /// <summary>
        /// {0} takes a person UUID. The patient, dependent, ethnicity, social name and emergency
        /// contact updates all post to this same path, so what changes on the server depends only
        /// on the fields present in the body.
        /// </summary>
        private const string DEMOGRAPHICS_PARTY_UUID_UPDATE_URI = "demographics/party/{0}/update";
        private const string COMPOSITION_URI = "composition";
        /// <summary>
        /// Ends in "accessTokenKey=", so UploadAttachment appends the raw key to form the full
        /// relative URI.
        /// </summary>
        private const string NETWORKPATH = "token/execapp?accessTokenKey=";
        private const string PERSONRELATIONSHIP_URI = "personRelationships/";
        /// <summary>
        /// Both search paths end in "?accessTokenKey=". The callers append the key and then add
        /// further parameters starting with "&amp;".
        /// </summary>
        private const string PERSONALDOCUMENTS_URI = "personalDocuments/search/findByPersonUuid?accessTokenKey=";
        private const string PERSONALCONTACTS_URI = "personalContacts/search/findByPersonUuid?accessTokenKey=";
        /// <summary>
        /// {0} is the EHR id. The folder-creation methods post their folder JSON here.
        /// </summary>
        private const string EHR_FOLDER_URI = "ehr/{0}/folder";
        /// <summary>
        /// {0} is the folder id and {1} the composition id. The folder type query value is fixed in
        /// the text.
        /// </summary>
        private const string AFFILIATE_FOLDER_URI = "folder/{0}/composition/{1}?eFolderType=general";
        /// <summary>
        /// Eight positional placeholders, {0} through {7}. GetLastPersonToNotify fills them in the
        /// same order as its parameters, from personUuid to accessTokenKey.
        /// </summary>
        private const string GETPERSONTONOTIFY_URI = "personRelationships/search/findByPersonAndRelationshipType?uuidPerson={0}&relationshipType={1}&format={2}&page={3}&size={4}&sort={5}&direction={6}&accessTokenKey={7}";
        private const string POSTPERSONTONOTIFY_URI = "personRelationships/delete/{0}";
        /// <summary>
        /// Seven placeholders, {0} through {6}. Page size and status are fixed in the text, so only
        /// complete compositions are requested.
        /// </summary>
        private const string GETCOMPOSITIONSWITHTEMPLATE_URI = "templates/{0}/compositions?namespace={1}&startPeriod={2}&endPeriod={3}&contentJson={4}&size=9999&resultList={5}&isPartySelf={6}&status=COMPLETE";

        /// <summary>
        /// Builds a PatientUpdatRequest from the name, identifiers, birthday, info and status
        /// codes, contacts and provider fields of the Patient, and posts it to the party update
        /// path of the person's PersonId. Returns Response parsed as DemographicsData on 201
        /// Created, otherwise Error holding the raw body. Address fields and Ethnicity are not
        /// copied here, unlike UpdatePatientForAccount.
        /// </summary>
        public async static Task<UpdatePatientResponse> UpdatePatient(Patient request, AccessTokenInfo token, LoginUserInfo user)
        {
            PatientUpdatRequest body;
            // The timing record exists only in debug mode. Each later use of dataInfo in this
            // method sits behind the same IsDebug check, and the other methods follow the same
            // pattern.
            SyncDataToAnalizeItemsList dataInfo = DalvaRioConfiguration.IsDebug ? new SyncDataToAnalizeItemsList() : null;

            if (DalvaRioConfiguration.IsDebug)
            {
                // The start is taken before the client is created, and the end after RetryOnFault
                // returns. The recorded span therefore covers client setup and every retry, not
                // just the last attempt.
                dataInfo.InicioRequisicao = DateTime.Now;
                dataInfo.NomeRequisicao = "UpdatePatient";
            }

            using (var client = APIHelper.CreateClient(ENDPOINT_CLINICAL_URI, token, user))
            {
                // Contacts turns null into an empty string, so its key is sent as "". Idenifiers
                // uses ?. and stays null when missing, so the serializer below drops its key
                // entirely.
                body = new PatientUpdatRequest
                {
                    FullName = request.FullName,
                    SocialName = request.SocialName,
                    Idenifiers = request.Idenifiers?.ToString(),
                    BirthDay = request.BirthDay,
                    InfoCode = request.InfoCode,
                    Status = request.Status,
                    StatusCode = request.StatusCode,
                    Contacts = request.Contacts == null ? string.Empty : request.Contacts.ToString(),
                    HealthProviderIdenti = request.HealthProviderIdenti.ToString()
                };

                // With NullValueHandling.Ignore a null property produces no key at all. For
                // example, a Patient without a SocialName yields JSON with no social name entry
                // rather than one set to null.
                var json = JsonConvert.SerializeObject(body, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

                // The body is serialized and wrapped inside the lambda, so each attempt
                // RetryOnFault makes gets a fresh StringContent. The URI is the update path with
                // the person's PersonId substituted for {0}.
                using (HttpResponseMessage response = await Requests.RetryOnFault(() => client.PostAsync(string.Format(DEMOGRAPHICS_PARTY_UUID_UPDATE_URI, request?.UserIdentities.PersonId), new StringContent(JsonConvert.SerializeObject(body, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }), Encoding.UTF8, APPLICATION_JSON))))
                {
                    // The record is stored before the status check, so failed calls are timed as
                    // well as successful ones.
                    if (DalvaRioConfiguration.IsDebug)
                    {
                        dataInfo.TerminoRequisicao = DateTime.Now;
                        // ContentLength is a nullable long. When the server sends no
                        // Content-Length header, ToString prints nothing, so Bodylength holds
                        // empty text.
                        dataInfo.Bodylength = response.Content.Headers.ContentLength.ToString();
                        // Clearing and then assigning leaves only this call's record in the shared
                        // slot, replacing whatever the previous request stored.
                        DalvaRioApplication.SyncDataToAnalizeItemsList = null;
                        DalvaRioApplication.SyncDataToAnalizeItemsList = dataInfo;
                    }

                    // Only 201 Created counts as success. A 200 or any other status goes to the
                    // Error branch with the body text as its description.
                    if (response.StatusCode == System.Net.HttpStatusCode.Created)
                    {
                        // PostAsync buffers the body by default, so the second ReadAsStringAsync
                        // inside the initializer returns the same text as this first read.
                        var serverResponse = await response.Content.ReadAsStringAsync();

                        return new UpdatePatientResponse
                        {
                            Response = JsonConvert.DeserializeObject<DemographicsData>(serverResponse = await response.Content.ReadAsStringAsync())
                        };
                    }
                    else
                    {
                        // The error body is kept verbatim as the Description, not parsed. The two
                        // reads return the same buffered text.
                        var sErrorResponse = await response.Content.ReadAsStringAsync();

                        return new UpdatePatientResponse
                        {
                            Error = new Error { Description = sErrorResponse = await response.Content.ReadAsStringAsync() },
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Sets a dependent's image through the party update path and returns the raw response,
        /// which the caller must read and dispose. The domain value comes from
        /// DalvaRioApplication.LoginUserInfo.DomainUsed, not from the user parameter, which only
        /// goes to CreateClient.
        /// </summary>
        public async static Task<HttpResponseMessage> UpdateDependent(string dependentPersonUuid, string dependentImageUri, AccessTokenInfo token, LoginUserInfo user)
        {
            SyncDataToAnalizeItemsList dataInfo = DalvaRioConfiguration.IsDebug ? new SyncDataToAnalizeItemsList() : null;

            if (DalvaRioConfiguration.IsDebug)
            {
                dataInfo.InicioRequisicao = DateTime.Now;
                dataInfo.NomeRequisicao = "UpdateDependent";
            }

            using (var client = APIHelper.CreateClient(ENDPOINT_CLINICAL_URI, token, user))
            {
                // Both nested objects are serialized to JSON text first and then placed as string
                // values in the outer body. The outer JSON therefore carries escaped JSON strings,
                // not nested objects.
                var identifiersuri = JsonConvert.SerializeObject(new IdentifiersUri { Imageuri = dependentImageUri });
                // Name and Domain both receive DomainUsed.
                var identifiers = JsonConvert.SerializeObject(new Identifiers { Name = DalvaRioApplication.LoginUserInfo.DomainUsed, Domain = DalvaRioApplication.LoginUserInfo.DomainUsed });
                var body = new IdentifiersRequest
                {
                    Domain = identifiers,
                    Image = identifiersuri
                };

                HttpResponseMessage response;
                // The content is built once, outside the lambda, so any retry passes the same
                // instance. It is disposed when this using statement ends, right after the awaited
                // call, while the response stays open for the caller.
                using (var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, APPLICATION_JSON))
                    response = await Requests.RetryOnFault(() => client.PostAsync(string.Format(DEMOGRAPHICS_PARTY_UUID_UPDATE_URI, dependentPersonUuid), content));

                // Timed whatever the status, since this method does no status check and leaves
                // that to the caller.
                if (DalvaRioConfiguration.IsDebug)
                {
                    dataInfo.TerminoRequisicao = DateTime.Now;
                    dataInfo.Bodylength = response.Content.Headers.ContentLength.ToString();
                    DalvaRioApplication.SyncDataToAnalizeItemsList = null;
                    DalvaRioApplication.SyncDataToAnalizeItemsList = dataInfo;
                }

                return response;
            }
        }

        /// <summary>
        /// Posts the ethnicity together with a serialized name-and-domain object to the person's
        /// party update path and returns the raw response. Deciding on success is left to the
        /// caller.
        /// </summary>
        public async static Task<HttpResponseMessage> UpdateEthnicity(string ethnicity, string domain, string personUuid, AccessTokenInfo token, LoginUserInfo user)
        {
            SyncDataToAnalizeItemsList dataInfo = DalvaRioConfiguration.IsDebug ? new SyncDataToAnalizeItemsList() : null;
            if (DalvaRioConfiguration.IsDebug)
            {
                dataInfo.InicioRequisicao = DateTime.Now;
                dataInfo.NomeRequisicao = "UpdateEthnicity";
            }

            using (var client = APIHelper.CreateClient(ENDPOINT_CLINICAL_URI, token, user))
            {
                // Name and Domain both take the domain argument. The result is embedded as a JSON
                // string in the outer body, as in UpdateDependent.
                var dmn = JsonConvert.SerializeObject(new Identifiers { Name = domain, Domain = domain });
                var body = new EthnicityRequest
                {
                    Ethnicity = ethnicity,
                    Nameanddomain = dmn
                };

                HttpResponseMessage response;
                // As in UpdateDependent, one StringContent instance serves every attempt and is
                // disposed once the call returns.
                using (var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, APPLICATION_JSON))
                    response = await Requests.RetryOnFault(() => client.PostAsync(string.Format(DEMOGRAPHICS_PARTY_UUID_UPDATE_URI, personUuid), content));

                if (DalvaRioConfiguration.IsDebug)
                {
                    dataInfo.TerminoRequisicao = DateTime.Now;
                    dataInfo.Bodylength = response.Content.Headers.ContentLength.ToString();
                    DalvaRioApplication.SyncDataToAnalizeItemsList = null;
                    DalvaRioApplication.SyncDataToAnalizeItemsList = dataInfo;
                }

                return response;
            }
        }

        /// <summary>
        /// Same flow as UpdateEthnicity, carrying the social name instead. The body holds only that
        /// value and the serialized domain pair.
        /// </summary>
        public async static Task<HttpResponseMessage> UpdateSocialName(string socialName, string domain, string personUuid, AccessTokenInfo token, LoginUserInfo user)
        {
            SyncDataToAnalizeItemsList dataInfo = DalvaRioConfiguration.IsDebug ? new SyncDataToAnalizeItemsList() : null;
            if (DalvaRioConfiguration.IsDebug)
            {
                dataInfo.InicioRequisicao = DateTime.Now;
                dataInfo.NomeRequisicao = "UpdateSocialName";
            }

            using (var client = APIHelper.CreateClient(ENDPOINT_CLINICAL_URI, token, user))
            {
                // The domain goes into both Name and Domain before being serialized to text for
                // Nameanddomain.
                var dmn = JsonConvert.SerializeObject(new Identifiers { Name = domain, Domain = domain });
                var body = new SocialNameRequest
                {
                    SocialName = socialName,
                    Nameanddomain = dmn
                };

                HttpResponseMessage response;
                // The body is built from SocialNameRequest, so only its non-null properties reach
                // the server.
                using (var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, APPLICATION_JSON))
                    response = await Requests.RetryOnFault(() => client.PostAsync(string.Format(DEMOGRAPHICS_PARTY_UUID_UPDATE_URI, personUuid), content));

                if (DalvaRioConfiguration.IsDebug)
                {
                    dataInfo.TerminoRequisicao = DateTime.Now;
                    dataInfo.Bodylength = response.Content.Headers.ContentLength.ToString();
                    DalvaRioApplication.SyncDataToAnalizeItemsList = null;
                    DalvaRioApplication.SyncDataToAnalizeItemsList = dataInfo;
                }

                return response;
            }
        }

        /// <summary>
        /// Like UpdatePatient, but it also sends Ethnicity and the address fields CEP, City,
        /// Street, Number, UF and Complement. Returns DemographicsData on 201 Created, otherwise
        /// Error with the raw body.
        /// </summary>
        public async static Task<UpdatePatientResponse> UpdatePatientForAccount(Patient request, AccessTokenInfo token, LoginUserInfo user)
        {
            PatientUpdatRequest body;
            SyncDataToAnalizeItemsList dataInfo = DalvaRioConfiguration.IsDebug ? new SyncDataToAnalizeItemsList() : null;

            if (DalvaRioConfiguration.IsDebug)
            {
                dataInfo.InicioRequisicao = DateTime.Now;
                dataInfo.NomeRequisicao = "UpdatePatientForAccount";
            }

            using (var client = APIHelper.CreateClient(ENDPOINT_CLINICAL_URI, token, user))
            {
                // Each address field turns null into "", so its key is always present and sent
                // empty. Ethnicity and SocialName are left null when missing, and the serializer
                // then omits them.
                body = new PatientUpdatRequest
                {
                    FullName = request.FullName,
                    SocialName = request.SocialName,
                    Idenifiers = request.Idenifiers?.ToString(),
                    Ethnicity = request.Ethnicity,
                    BirthDay = request.BirthDay,
                    CEP = request.CEP == null ? string.Empty : request.CEP,
                    City = request.City == null ? string.Empty : request.City,
                    Street = request.Street == null ? string.Empty : request.Street,
                    Number = request.Number == null ? string.Empty : request.Number,
                    InfoCode = request.InfoCode,
                    UF = request.UF == null ? string.Empty : request.UF,
                    Complement = request.Complement == null ? string.Empty : request.Complement,
                    Status = request.Status,
                    StatusCode = request.StatusCode,
                    Contacts = request.Contacts == null ? string.Empty : request.Contacts.ToString(),
                    HealthProviderIdenti = request.HealthProviderIdenti.ToString()
                };

                // The body is serialized inside the lambda, so each retry builds new content, and
                // the response is disposed when the using block ends.
                using (HttpResponseMessage response = await Requests.RetryOnFault(() => client.PostAsync(string.Format(DEMOGRAPHICS_PARTY_UUID_UPDATE_URI, request?.UserIdentities.PersonId), new StringContent(JsonConvert.SerializeObject(body, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }), Encoding.UTF8, APPLICATION_JSON))))
                {
                    // This read happens before the debug stop time. Because the body is already
                    // buffered, the later reads in the branches get the same text.
                    var responseserver = await response.Content.ReadAsStringAsync();

                    if (DalvaRioConfiguration.IsDebug)
                    {
                        dataInfo.TerminoRequisicao = DateTime.Now;
                        dataInfo.Bodylength = response.Content.Headers.ContentLength.ToString();
                        DalvaRioApplication.SyncDataToAnalizeItemsList = null;
                        DalvaRioApplication.SyncDataToAnalizeItemsList = dataInfo;
                    }

                    // Only 201 Created is treated as success, as in UpdatePatient.
                    if (response.StatusCode == System.Net.HttpStatusCode.Created)
                    {
                        var serverResponse = await response.Content.ReadAsStringAsync();

                        return new UpdatePatientResponse
                        {
                            Response = JsonConvert.DeserializeObject<DemographicsData>(serverResponse)
                        };
                    }
                    else
                    {
                        return new UpdatePatientResponse
                        {
                            Error = new Error { Description = await response.Content.ReadAsStringAsync() },
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Sends the same full field set as UpdatePatientForAccount, not phone data alone, so any
        /// field set on the Patient is written. It stores no debug timing and returns the raw
        /// response.
        /// </summary>
        public async static Task<HttpResponseMessage> UpdateOnlyPhoneNumber(Patient request, AccessTokenInfo token, LoginUserInfo user)
        {
            PatientUpdatRequest body;
            using (var client = APIHelper.CreateClient(ENDPOINT_CLINICAL_URI, token, user))
            {
                // Address fields default to "" and are always sent. Ethnicity, SocialName and
                // Idenifiers are omitted when null.
                body = new PatientUpdatRequest
                {
                    FullName = request.FullName,
                    SocialName = request.SocialName,
                    Idenifiers = request.Idenifiers?.ToString(),
                    Ethnicity = request.Ethnicity,
                    BirthDay = request.BirthDay,
                    CEP = request.CEP == null ? string.Empty : request.CEP,
                    City = request.City == null ? string.Empty : request.City,
                    Street = request.Street == null ? string.Empty : request.Street,
                    Number = request.Number == null ? string.Empty : request.Number,
                    InfoCode = request.InfoCode,
                    UF = request.UF == null ? string.Empty : request.UF,
                    Complement = request.Complement == null ? string.Empty : request.Complement,
                    Status = request.Status,
                    StatusCode = request.StatusCode,
                    Contacts = request.Contacts == null ? string.Empty : request.Contacts.ToString(),
                    HealthProviderIdenti = request.HealthProviderIdenti.ToString()
                };

                // No using wraps this response, because it is returned to the caller. The braces
                // that follow only open a scope.
                HttpResponseMessage response = await Requests.RetryOnFault(() => client.PostAsync(string.Format(DEMOGRAPHICS_PARTY_UUID_UPDATE_URI, request?.UserIdentities.PersonId), new StringContent(JsonConvert.SerializeObject(body, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }), Encoding.UTF8, APPLICATION_JSON)));
                {
                    // Reading the body before returning buffers it. The response is not disposed
                    // here, so the caller owns it and can read it.
                    var responseserver = await response.Content.ReadAsStringAsync();

                    return response;
                }
            }
        }

        /// <summary>
        /// Creates a dependent party with the login token and user taken from DalvaRioApplication.
        /// Returns Response parsed as Dependent on 201 Created, otherwise Error with the raw body.
        /// </summary>
        public async static Task<DependentResponse> CreateDependent(DependentRequest Dependent)
        {
            SyncDataToAnalizeItemsList dataInfo = DalvaRioConfiguration.IsDebug ? new SyncDataToAnalizeItemsList() : null;

            if (DalvaRioConfiguration.IsDebug)
            {
                dataInfo.InicioRequisicao = DateTime.Now;
                dataInfo.NomeRequisicao = "CreateDependent";
            }

            // string.Format with a format string that has no placeholders returns it unchanged, so
            // the path is just the party endpoint. The serializer omits null properties of the
            // DependentRequest.
            using (var client = APIHelper.CreateClient(ENDPOINT_CLINICAL_URI, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo))
                using (HttpResponseMessage response = await Requests.RetryOnFault(() => client.PostAsync(string.Format(DEMOGRAPHICS_PARTY_URI), new StringContent(JsonConvert.SerializeObject(Dependent, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }), Encoding.UTF8, APPLICATION_JSON))))
                {
                    if (DalvaRioConfiguration.IsDebug)
                    {
                        dataInfo.TerminoRequisicao = DateTime.Now;
                        dataInfo.Bodylength = response.Content.Headers.ContentLength.ToString();
                        DalvaRioApplication.SyncDataToAnalizeItemsList = null;
                        DalvaRioApplication.SyncDataToAnalizeItemsList = dataInfo;
                    }

                    // Only 201 Created yields a parsed Dependent.
                    if (response.StatusCode == System.Net.HttpStatusCode.Created)
                    {
                        var serverResponse = await response.Content.ReadAsStringAsync();

                        return new DependentResponse
                        {
                            Response = JsonConvert.DeserializeObject<Dependent>(serverResponse)
                        };
                    }
                    else
                    {
                        var serverResponse = await response.Content.ReadAsStringAsync();

                        return new DependentResponse
                        {
                            Error = new Error { Description = serverResponse },
                        };
                    }
                }
        }

        /// <summary>
        /// Creates an EHR by a POST with no body, passing everything in the query. The subject id
        /// is sent both as subjectId and as commiterId. No user info goes to CreateClient.
        /// </summary>
        public async static Task<EHRResponse> CreateEHR(string subjectId, string subjectNamespace, AccessTokenInfo token)
        {
            SyncDataToAnalizeItemsList dataInfo = DalvaRioConfiguration.IsDebug ? new SyncDataToAnalizeItemsList() : null;

            if (DalvaRioConfiguration.IsDebug)
            {
                dataInfo.InicioRequisicao = DateTime.Now;
                dataInfo.NomeRequisicao = "CreateEHR";
            }

            using (var client = APIHelper.CreateClient(ENDPOINT_CLINICAL_URI, token, null))
                using (HttpResponseMessage response = await Requests.RetryOnFault(() => client.PostAsync("ehr?subjectId=" + subjectId + "&subjectNamespace=" + subjectNamespace + "&commiterId=" + subjectId, null)))
                {
                    if (DalvaRioConfiguration.IsDebug)
                    {
                        dataInfo.TerminoRequisicao = DateTime.Now;
                        dataInfo.Bodylength = response.Content.Headers.ContentLength.ToString();
                        DalvaRioApplication.SyncDataToAnalizeItemsList = null;
                        DalvaRioApplication.SyncDataToAnalizeItemsList = dataInfo;
                    }

                    // This endpoint's success code here is 200 OK, unlike the composition and
                    // party creations, which require 201 Created.
                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        var serverResponse = await response.Content.ReadAsStringAsync();

                        return new EHRResponse
                        {
                            Response = JsonConvert.DeserializeObject<EHR>(serverResponse)
                        };
                    }
                    else
                    {
                        var serverResponse = await response.Content.ReadAsStringAsync();

                        return new EHRResponse
                        {
                            Error = new Error { Description = serverResponse },
                        };
                    }
                }
        }

        /// <summary>
        /// Posts a daily health composition for a fixed template id to the given EHR, with the
        /// event window in startTimeEvent and endTimeEvent. Returns Response parsed as Composition
        /// on 201 Created, otherwise Error with the raw body.
        /// </summary>
        public async static Task<CompotionResponse> DailyHealth(PersonDailyHealthRequest request, string startTime, string endTime, AccessTokenInfo token, EHR ehr)
        {
            string json;
            using (var client = APIHelper.CreateClient(ENDPOINT_CLINICAL_URI, token, null))
            {
                // Null properties of the request are omitted, so only filled measurements are
                // sent.
                json = JsonConvert.SerializeObject(request, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

                SyncDataToAnalizeItemsList dataInfo = DalvaRioConfiguration.IsDebug ? new SyncDataToAnalizeItemsList() : null;

                if (DalvaRioConfiguration.IsDebug)
                {
                    dataInfo.InicioRequisicao = DateTime.Now;
                    // The debug name carries the same template id as the query below, which lets
                    // the stored record show which template was posted.
                    dataInfo.NomeRequisicao = "dailyHealth_templateId=fc2cbc95-1684-4374-8070-e917c57bb0cf";
                }

                // The (object) casts pick the three-argument string.Format overload. ehr.Id fills
                // {0}, startTime {1} and endTime {2}, all as given with no escaping.
                using (HttpResponseMessage response = await Requests.RetryOnFault(() => client.PostAsync(string.Format(COMPOSITION_URI + "?templateId=fc2cbc95-1684-4374-8070-e917c57bb0cf&ehrId={0}&startTimeEvent={1}&endTimeEvent={2}", (object)ehr.Id, (object)startTime, (object)endTime), new StringContent(json, Encoding.UTF8, APPLICATION_JSON))))
                {
                    // Read before the debug record; the buffered body is read again in whichever
                    // branch runs.
                    var jsonResponse = await response.Content.ReadAsStringAsync();

                    if (DalvaRioConfiguration.IsDebug)
                    {
                        dataInfo.TerminoRequisicao = DateTime.Now;
                        dataInfo.Bodylength = response.Content.Headers.ContentLength.ToString();
                        DalvaRioApplication.SyncDataToAnalizeItemsList = null;
                        DalvaRioApplication.SyncDataToAnalizeItemsList = dataInfo;
                    }

                    if (response.StatusCode == System.Net.HttpStatusCode.Created)
                    {
                        var serverResponse = await response.Content.ReadAsStringAsync();

                        return new CompotionResponse
                        {
                            Response = JsonConvert.DeserializeObject<Composition>(serverResponse)
                        };
                    }
                    else
                    {
                        var serverResponse = await response.Content.ReadAsStringAsync();

                        return new CompotionResponse
                        {
                            Error = new Error { Description = serverResponse },
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Same request as the typed overload above, but the caller supplies the body as ready JSON
        /// text. It is sent verbatim, so no null-dropping or other serialization applies.
        /// </summary>
        public async static Task<CompotionResponse> DailyHealth(string request, string startTime, string endTime, AccessTokenInfo token, EHR ehr)
        {
            using (var client = APIHelper.CreateClient(ENDPOINT_CLINICAL_URI, token, null))
            {
                
                SyncDataToAnalizeItemsList dataInfo = DalvaRioConfiguration.IsDebug ? new SyncDataToAnalizeItemsList() : null;

                if (DalvaRioConfiguration.IsDebug)
                {
                    dataInfo.InicioRequisicao = DateTime.Now;
                    dataInfo.NomeRequisicao = "dailyHealth_templateId=fc2cbc95-1684-4374-8070-e917c57bb0cf";
                }

                // Same template and query shape as the typed DailyHealth. Only the content source
                // differs.
                using (HttpResponseMessage response = await Requests.RetryOnFault(() => client.PostAsync(string.Format(COMPOSITION_URI + "?templateId=fc2cbc95-1684-4374-8070-e917c57bb0cf&ehrId={0}&startTimeEvent={1}&endTimeEvent={2}", (object)ehr.Id, (object)startTime, (object)endTime), new StringContent(request, Encoding.UTF8, APPLICATION_JSON))))
                {
                    if (DalvaRioConfiguration.IsDebug)
                    {
                        dataInfo.TerminoRequisicao = DateTime.Now;
                        dataInfo.Bodylength = response.Content.Headers.ContentLength.ToString();
                        DalvaRioApplication.SyncDataToAnalizeItemsList = null;
                        DalvaRioApplication.SyncDataToAnalizeItemsList = dataInfo;
                    }

                    if (response.StatusCode == System.Net.HttpStatusCode.Created)
                    {
                        var serverResponse = await response.Content.ReadAsStringAsync();

                        return new CompotionResponse
                        {
                            Response = JsonConvert.DeserializeObject<Composition>(serverResponse)
                        };
                    }
                    else
                    {
                        var serverResponse = await response.Content.ReadAsStringAsync();

                        return new CompotionResponse
                        {
                            Error = new Error { Description = serverResponse },
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as DailyHealth, posting an AllergyRequest under its own fixed template id.
        /// Null fields are omitted from the body.
        /// </summary>
        public async static Task<CompotionResponse> DailyHealthAllergy(AllergyRequest request, string startTime, string endTime, AccessTokenInfo token, EHR ehr)
        {
            string json;
            using (var client = APIHelper.CreateClient(ENDPOINT_CLINICAL_URI, token, null))
            {
                json = JsonConvert.SerializeObject(request, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

                SyncDataToAnalizeItemsList dataInfo = DalvaRioConfiguration.IsDebug ? new SyncDataToAnalizeItemsList() : null;

                if (DalvaRioConfiguration.IsDebug)
                {
                    dataInfo.InicioRequisicao = DateTime.Now;
                    dataInfo.NomeRequisicao = "dailyHealth_templateId=bc97a790-04b8-494c-921d-5b560a82986f";
                }

                // The template id in the query matches the one in the debug name above.
                using (HttpResponseMessage response = await Requests.RetryOnFault(() => client.PostAsync(string.Format(COMPOSITION_URI + "?templateId=bc97a790-04b8-494c-921d-5b560a82986f&ehrId={0}&startTimeEvent={1}&endTimeEvent={2}", (object)ehr.Id, (object)startTime, (object)endTime), new StringContent(json, Encoding.UTF8, APPLICATION_JSON))))
                {
                    if (DalvaRioConfiguration.IsDebug)
                    {
                        dataInfo.TerminoRequisicao = DateTime.Now;
                        dataInfo.Bodylength = response.Content.Headers.ContentLength.ToString();
                        DalvaRioApplication.SyncDataToAnalizeItemsList = null;
                        DalvaRioApplication.SyncDataToAnalizeItemsList = dataInfo;
                    }

                    if (response.StatusCode == System.Net.HttpStatusCode.Created)
                    {
                        var serverResponse = await response.Content.ReadAsStringAsync();

                        return new CompotionResponse
                        {
                            Response = JsonConvert.DeserializeObject<Composition>(serverResponse)
                        };
                    }
                    else
                    {
                        var serverResponse = await response.Content.ReadAsStringAsync();

                        return new CompotionResponse
                        {
                            Error = new Error { Description = serverResponse },
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as DailyHealth, posting a MedicineRequest under its own fixed template id.
        /// </summary>
        public async static Task<CompotionResponse> DailyHealthMedicine(MedicineRequest request, string startTime, string endTime, AccessTokenInfo token, EHR ehr)
        {
            string json;
            using (var client = APIHelper.CreateClient(ENDPOINT_CLINICAL_URI, token, null))
            {
                json = JsonConvert.SerializeObject(request, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

                SyncDataToAnalizeItemsList dataInfo = DalvaRioConfiguration.IsDebug ? new SyncDataToAnalizeItemsList() : null;

                if (DalvaRioConfiguration.IsDebug)
                {
                    dataInfo.InicioRequisicao = DateTime.Now;
                    dataInfo.NomeRequisicao = "dailyHealth_templateId=f407e90e-13bd-4b81-ac55-637916dd01c1";
                }

                // The ehr argument must be non-null, since ehr.Id is read while formatting the
                // query.
                using (HttpResponseMessage response = await Requests.RetryOnFault(() => client.PostAsync(string.Format(COMPOSITION_URI + "?templateId=f407e90e-13bd-4b81-ac55-637916dd01c1&ehrId={0}&startTimeEvent={1}&endTimeEvent={2}", (object)ehr.Id, (object)startTime, (object)endTime), new StringContent(json, Encoding.UTF8, APPLICATION_JSON))))
                {
                    if (DalvaRioConfiguration.IsDebug)
                    {
                        dataInfo.TerminoRequisicao = DateTime.Now;
                        dataInfo.Bodylength = response.Content.Headers.ContentLength.ToString();
                        DalvaRioApplication.SyncDataToAnalizeItemsList = null;
                        DalvaRioApplication.SyncDataToAnalizeItemsList = dataInfo;
                    }

                    if (response.StatusCode == System.Net.HttpStatusCode.Created)
                    {
                        var serverResponse = await response.Content.ReadAsStringAsync();

                        return new CompotionResponse
                        {
                            Response = JsonConvert.DeserializeObject<Composition>(serverResponse)
                        };
                    }
                    else
                    {
                        var serverResponse = await response.Content.ReadAsStringAsync();

                        return new CompotionResponse
                        {
                            Error = new Error { Description = serverResponse },
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as DailyHealth, posting a DiseaseRequest. The URI is formatted before the
        /// client is created, so a null ehr fails before any connection is set up.
        /// </summary>
        public async static Task<CompotionResponse> DailyHealthDisease(DiseaseRequest request, string startTime, string endTime, AccessTokenInfo token, EHR ehr)
        {
            string json;
            // This template id is the same string ProblemList uses, so both methods post to the
            // same template.
            var uri = string.Format(COMPOSITION_URI + "?templateId=6c9d3f76-c8ca-45fa-93a0-099b766ad5ae&ehrId={0}&startTimeEvent={1}&endTimeEvent={2}", (object)ehr.Id, (object)startTime, (object)endTime);
            using (var client = APIHelper.CreateClient(ENDPOINT_CLINICAL_URI, token, null))
            {
                json = JsonConvert.SerializeObject(request, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

                SyncDataToAnalizeItemsList dataInfo = DalvaRioConfiguration.IsDebug ? new SyncDataToAnalizeItemsList() : null;

                if (DalvaRioConfiguration.IsDebug)
                {
                    dataInfo.InicioRequisicao = DateTime.Now;
                    dataInfo.NomeRequisicao = "dailyHealth_templateId=6c9d3f76-c8ca-45fa-93a0-099b766ad5ae";
                }

                using (HttpResponseMessage response = await Requests.RetryOnFault(() => client.PostAsync(uri, new StringContent(json, Encoding.UTF8, APPLICATION_JSON))))
                {
                    if (DalvaRioConfiguration.IsDebug)
                    {
                        dataInfo.TerminoRequisicao = DateTime.Now;
                        dataInfo.Bodylength = response.Content.Headers.ContentLength.ToString();
                        DalvaRioApplication.SyncDataToAnalizeItemsList = null;
                        DalvaRioApplication.SyncDataToAnalizeItemsList = dataInfo;
                    }

                    if (response.StatusCode == System.Net.HttpStatusCode.Created)
                    {
                        var serverResponse = await response.Content.ReadAsStringAsync();

                        return new CompotionResponse
                        {
                            Response = JsonConvert.DeserializeObject<Composition>(serverResponse)
                        };
                    }
                    else
                    {
                        var serverResponse = await response.Content.ReadAsStringAsync();

                        return new CompotionResponse
                        {
                            Error = new Error { Description = serverResponse },
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as DailyHealthDisease under its own template id. It stores no debug timing
        /// record.
        /// </summary>
        public async static Task<CompotionResponse> DailyHealthHealthHistory(HealthHistoryRequest request, string startTime, string endTime, AccessTokenInfo token, EHR ehr)
        {
            var uri = string.Format(COMPOSITION_URI + "?templateId=4e1fe9c7-e4c5-407d-ac71-642434c8a074&ehrId={0}&startTimeEvent={1}&endTimeEvent={2}", (object)ehr.Id, (object)startTime, (object)endTime);
            using (var client = APIHelper.CreateClient(ENDPOINT_CLINICAL_URI, token, null))
            {
                var json = JsonConvert.SerializeObject(request, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                // The body is serialized once outside the lambda, but the StringContent is built
                // inside it, so each retry gets new content from the same JSON text.
                HttpResponseMessage response = await Requests.RetryOnFault(() => client.PostAsync(uri, new StringContent(json, Encoding.UTF8, APPLICATION_JSON)));

                if (response.StatusCode == System.Net.HttpStatusCode.Created)
                {
                    var serverResponse = await response.Content.ReadAsStringAsync();

                    return new CompotionResponse
                    {
                        Response = JsonConvert.DeserializeObject<Composition>(serverResponse)
                    };
                }
                else
                {
                    var serverResponse = await response.Content.ReadAsStringAsync();

                    return new CompotionResponse
                    {
                        Error = new Error { Description = serverResponse },
                    };
                }
            }
        }

        /// <summary>
        /// Fetches one page of compositions for a template by GET. On success it enriches each item
        /// in place: first it tries to read the item's Content as a single
        /// PersonDailyHealthRequest, then falls back to a flat-JSON physical-activity parse. Items
        /// that fail both are returned as deserialized, with no parsed data. A non-2xx status
        /// yields Error with the raw body.
        /// </summary>
        public async static Task<CompositionListResponse> GetCompositionsByTemplate(CompositionByTemplateRequest request, AccessTokenInfo token, LoginUserInfo loginUserInfo, string template)
        {
            var uri = string.Empty;
            // An empty or null AfterDateComposition selects the period query, with start and end.
            // Otherwise the after-date query is used, which drops the period bounds.
            if (string.IsNullOrEmpty(request.AfterDateComposition))
            {
                // The order of this array must match the placeholders {0} to {8} in the format
                // below. The string[] is passed straight as string.Format's params object[]
                // argument, so element n fills {n}.
                string[] vs = new string[] {
                    request.EhrId,
                    request.Namespace,
                    request.StartPeriod,
                    request.EndPeriod,
                    request.Status,
                    request.IsPartySelf.ToString(),
                    request.ContentJson.ToString(),
                    request.Page.ToString(),
                    request.PeriodAttribute
                };
                // The template is joined into the format string itself, and the page size is fixed
                // at 9999. For example, EhrId "e1", Namespace "n", StartPeriod "a", EndPeriod "b"
                // give
                // "templates/T/compositions?ehrId=e1&namespace=n&startPeriod=a&endPeriod=b&…".
                uri = string.Format("templates/" + template + "/compositions?ehrId={0}&namespace={1}&startPeriod={2}&endPeriod={3}&status={4}&isPartySelf={5}&contentJson={6}&page={7}&periodAttribute={8}&size=9999",
                                                                                      vs);
            }
            else
            {
                // Eight values this time. AfterDateComposition takes position {2}, and every later
                // value shifts down by one compared with the period variant.
                string[] vs = new string[] {
                    request.EhrId,
                    request.Namespace,
                    request.AfterDateComposition,
                    request.Status,
                    request.IsPartySelf.ToString(),
                    request.ContentJson.ToString(),
                    request.Page.ToString(),
                    request.PeriodAttribute
                };
                // The query key is AfterDateComposition, capitalized exactly as written here.
                // Status, isPartySelf, contentJson, page and periodAttribute follow as in the
                // other branch.
                uri = string.Format("templates/" + template + "/compositions?ehrId={0}&namespace={1}&AfterDateComposition={2}&status={3}&isPartySelf={4}&contentJson={5}&page={6}&periodAttribute={7}&size=9999",
                                                                                      vs);
            }

            using (var client = APIHelper.CreateClient(ENDPOINT_CLINICAL_URI, token, loginUserInfo))
            {

                SyncDataToAnalizeItemsList dataInfo = DalvaRioConfiguration.IsDebug ? new SyncDataToAnalizeItemsList() : null;

                if (DalvaRioConfiguration.IsDebug)
                {
                    dataInfo.InicioRequisicao = DateTime.Now;
                    // The debug name includes the template, so the stored record tells which
                    // template was fetched.
                    dataInfo.NomeRequisicao = "GetCompositionsByTemplate_templateId=" + template;
                }

                using (HttpResponseMessage response = await Requests.RetryOnFault(() => client.GetAsync(uri)))
                {
                    var responseJson = await response.Content.ReadAsStringAsync();

                    if (DalvaRioConfiguration.IsDebug)
                    {
                        dataInfo.TerminoRequisicao = DateTime.Now;
                        dataInfo.Bodylength = response.Content.Headers.ContentLength.ToString();
                        DalvaRioApplication.SyncDataToAnalizeItemsList = null;
                        DalvaRioApplication.SyncDataToAnalizeItemsList = dataInfo;
                    }

                    // Any 2xx status counts here, unlike the create calls, which accept only 201
                    // Created.
                    if (response.IsSuccessStatusCode)
                    {
                        // Deserializes the buffered body again into the page object whose Items
                        // are then changed in place.
                        var serverResponse = JsonConvert.DeserializeObject<PaginationCompositionList>(await response.Content.ReadAsStringAsync());

                        foreach (var composition in serverResponse.Items)
                        {
                            try
                            {
                                // First attempt: the whole Content is read as one
                                // PersonDailyHealthRequest. Any exception sends this item to the
                                // flat-key fallback below.
                                composition.Composition = JsonConvert.DeserializeObject<PersonDailyHealthRequest>(composition.Content);
                            }
                            catch (Exception)
                            {
                                // Fallback for content holding several physical-activity events.
                                // Matching keys are collected into four lists, paired by position,
                                // and turned into one record per step count.
                                try
                                {
                                    // Content must be a JSON object. Otherwise Parse throws and
                                    // the outer catch skips the item.
                                    var jsonCompObject = Newtonsoft.Json.Linq.JObject.Parse(composition.Content);

                                    var stepCountItems = new List<KeyValuePair<string, Newtonsoft.Json.Linq.JToken>>();
                                    var amountItems = new List<KeyValuePair<string, Newtonsoft.Json.Linq.JToken>>();
                                    var unitItems = new List<KeyValuePair<string, Newtonsoft.Json.Linq.JToken>>();
                                    var dateItems = new List<KeyValuePair<string, Newtonsoft.Json.Linq.JToken>>();

                                    // Enumerating a JObject yields each top-level property as a
                                    // key and value pair, in document order.
                                    foreach (var item in jsonCompObject)
                                    {
                                        // A key is split on ':'. The first segment must equal the
                                        // events path exactly, and the last segment must contain
                                        // the unit suffix. For example, the events path followed
                                        // by ":0/data[at0003]/items[at0025]/units" matches here.
                                        if (item.Key.Split(':').FirstOrDefault() == "[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.physical_activity.v0]/data[at0001]/events[at0002]"
                                            && item.Key.Split(':').LastOrDefault().Contains("/data[at0003]/items[at0025]/units"))
                                        {
                                            unitItems.Add(item);
                                        }
                                        // Same events path; a last segment containing the
                                        // items[at0025] value suffix is taken as an amount or
                                        // distance value.
                                        if (item.Key.Split(':').FirstOrDefault() == "[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.physical_activity.v0]/data[at0001]/events[at0002]"
                                            && item.Key.Split(':').LastOrDefault().Contains("/data[at0003]/items[at0025]/value"))
                                        {
                                            amountItems.Add(item);
                                        }
                                        // Same events path; a last segment containing
                                        // items[at0027]/value is taken as a step count. This list
                                        // later sets how many records are built.
                                        if (item.Key.Split(':').FirstOrDefault() == "[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.physical_activity.v0]/data[at0001]/events[at0002]"
                                            && item.Key.Split(':').LastOrDefault().Contains("/data[at0003]/items[at0027]/value"))
                                        {
                                            stepCountItems.Add(item);
                                        }

                                        // Same events path; a last segment containing "/time" is
                                        // taken as the event's register date. A key can land in
                                        // more than one list only if its last segment matches more
                                        // than one suffix.
                                        if (item.Key.Split(':').FirstOrDefault() == "[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.physical_activity.v0]/data[at0001]/events[at0002]"
                                            && item.Key.Split(':').LastOrDefault().Contains("/time"))
                                        {
                                            dateItems.Add(item);
                                        }
                                    }

                                    // Each collected key has the events path as its first segment,
                                    // so the sort key is the same for all of them. Because OrderBy
                                    // is stable, the lists keep the JSON property order.
                                    stepCountItems = stepCountItems.OrderBy(x => x.Key.Split(':')[0]).ToList();
                                    amountItems = amountItems.OrderBy(x => x.Key.Split(':')[0]).ToList();
                                    unitItems = unitItems.OrderBy(x => x.Key.Split(':')[0]).ToList();
                                    dateItems = dateItems.OrderBy(x => x.Key.Split(':')[0]).ToList();

                                    var compositionsList = new List<PersonDailyHealthRequest>();
                                    // The same content is read again as DeviceData. Its Device
                                    // fields are copied into a DeviceInfoRequest and serialized to
                                    // text, and that one string is shared by every record built
                                    // from this item.
                                    var deviceData = JsonConvert.DeserializeObject<DeviceData>(composition.Content);
                                    var device = JsonConvert.SerializeObject(new DeviceInfoRequest
                                    {
                                        Font = deviceData.Device.Font,
                                        Manufacturer = deviceData.Device.Manufacturer,
                                        Model = deviceData.Device.Model,
                                        Name = deviceData.Device.Name
                                    });

                                    // Entry i of each list is paired with entry i of the others.
                                    // For example, three step, amount, unit and time keys produce
                                    // three records. If amount has only two, reading
                                    // amountItems[2] throws, and the catch skips the whole item.
                                    for (int i = 0; i < stepCountItems.Count; i++)
                                    {
                                        compositionsList.Add(new PersonDailyHealthRequest
                                        {
                                            UuidPerson = jsonCompObject.SelectToken("composer/external_ref/id/value").ToString(),
                                            UuidDomain = jsonCompObject.SelectToken("composer/external_ref/namespace").ToString(),
                                            RefType = "PERSON",
                                            LifeCycle = "true",
                                            PartySelf = "true",
                                            JsonFormat = "JSON_FLAT",
                                            PhysicalActivityAmountDistance = amountItems[i].Value.ToString(),
                                            PhysicalActivityAmountDistanceUnit = unitItems[i].Value.ToString(),
                                            StepCount = stepCountItems[i].Value.ToString(),
                                            PhysicalActivityRegisterDate = dateItems[i].Value.ToString(),
                                            ManualInputDevice = device
                                        });
                                    }

                                    // Records are attached in ListOfCompositions, while
                                    // Composition stays unset for this item.
                                    composition.ListOfCompositions = compositionsList;
                                    continue;

                                }
                                catch (Exception)
                                {
                                    // An item that fails both parses is left with neither
                                    // Composition nor ListOfCompositions assigned, and the loop
                                    // moves on.
                                    continue;
                                }

                            }
                        }

                        // Returns the same page object, with the items changed in the loop.
                        return new CompositionListResponse { Response = serverResponse };
                    }

                    else
                    {
                        // The error body is returned as text, still buffered from the earlier
                        // read.
                        return new CompositionListResponse { Error = new Error { Description = await response.Content.ReadAsStringAsync() } };
                    }
                }
            }
        }

        /// <summary>
        /// Posts a daily health attachment composition in flat JSON format. The EHR is given here
        /// as an id string, not an EHR object. Returns Composition on 201 Created, otherwise Error
        /// with the raw body.
        /// </summary>
        public async static Task<CompotionResponse> AttachmentDailyHealth(PersonDailyHealthRequest request, string startTime, string endTime, AccessTokenInfo token, string ehr)
        {
            string json;
            // eFormatTypeComposition=JSON_FLAT is fixed in the query; the id fills {0} and the
            // time window {1} and {2}.
            var uri = string.Format(COMPOSITION_URI + "?templateId=f4188d9c-ea30-4647-b6f6-9ead7d07e4fe&ehrId={0}&eFormatTypeComposition=JSON_FLAT&startTimeEvent={1}&endTimeEvent={2}", (object)ehr, (object)startTime, (object)endTime);

            SyncDataToAnalizeItemsList dataInfo = DalvaRioConfiguration.IsDebug ? new SyncDataToAnalizeItemsList() : null;

            if (DalvaRioConfiguration.IsDebug)
            {
                dataInfo.InicioRequisicao = DateTime.Now;
                dataInfo.NomeRequisicao = "AttachmentDailyHealth";
            }

            using (var client = APIHelper.CreateClient(ENDPOINT_CLINICAL_URI, token, null))
            {
                // The header is added to this client's defaults, so it goes with every attempt
                // made through this client.
                client.DefaultRequestHeaders.Add("Cookie", "JSESSIONID=sessionId");
                json = JsonConvert.SerializeObject(request, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                using (HttpResponseMessage response = await Requests.RetryOnFault(() => client.PostAsync(uri, new StringContent(json, Encoding.UTF8, APPLICATION_JSON))))
                {
                    if (DalvaRioConfiguration.IsDebug)
                    {
                        dataInfo.TerminoRequisicao = DateTime.Now;
                        dataInfo.Bodylength = response.Content.Headers.ContentLength.ToString();
                        DalvaRioApplication.SyncDataToAnalizeItemsList = null;
                        DalvaRioApplication.SyncDataToAnalizeItemsList = dataInfo;
                    }

                    if (response.StatusCode == System.Net.HttpStatusCode.Created)
                    {
                        var serverResponse = await response.Content.ReadAsStringAsync();

                        return new CompotionResponse
                        {
                            Response = JsonConvert.DeserializeObject<Composition>(serverResponse)
                        };
                    }
                    else
                    {
                        var serverResponse = await response.Content.ReadAsStringAsync();

                        return new CompotionResponse
                        {
                            Error = new Error { Description = serverResponse },
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Posts a problem list to the same template id as DailyHealthDisease. The body text is
        /// whatever ProblemListRequest.ToString returns, not a Json.NET serialization of the
        /// object.
        /// </summary>
        public async static Task<CompotionResponse> ProblemList(ProblemListRequest request, string startTime, string endTime, AccessTokenInfo token, EHR ehr)
        {
            var uri = string.Format(COMPOSITION_URI + "?templateId=6c9d3f76-c8ca-45fa-93a0-099b766ad5ae&ehrId={0}&startTimeEvent={1}&endTimeEvent={2}", (object)ehr.Id, (object)startTime, (object)endTime);

            SyncDataToAnalizeItemsList dataInfo = DalvaRioConfiguration.IsDebug ? new SyncDataToAnalizeItemsList() : null;

            if (DalvaRioConfiguration.IsDebug)
            {
                dataInfo.InicioRequisicao = DateTime.Now;
                dataInfo.NomeRequisicao = "ProblemList";
            }

            using (var client = APIHelper.CreateClient(ENDPOINT_CLINICAL_URI, token, null))
                using (HttpResponseMessage response = await Requests.RetryOnFault(() => client.PostAsync(uri, new StringContent(request.ToString(), Encoding.UTF8, APPLICATION_JSON))))
                {
                    if (DalvaRioConfiguration.IsDebug)
                    {
                        dataInfo.TerminoRequisicao = DateTime.Now;
                        dataInfo.Bodylength = response.Content.Headers.ContentLength.ToString();
                        DalvaRioApplication.SyncDataToAnalizeItemsList = null;
                        DalvaRioApplication.SyncDataToAnalizeItemsList = dataInfo;
                    }

                    if (response.StatusCode == System.Net.HttpStatusCode.Created)
                    {
                        var serverResponse = await response.Content.ReadAsStringAsync();

                        return new CompotionResponse
                        {
                            Response = JsonConvert.DeserializeObject<Composition>(serverResponse)
                        };
                    }
                    else
                    {
                        var serverResponse = await response.Content.ReadAsStringAsync();

                        return new CompotionResponse
                        {
                            Error = new Error { Description = serverResponse },
                        };
                    }
                }
        }

        /// <summary>
        /// Posts a blood match composition for the given EHR and event window. Returns Response
        /// parsed as BloodMatch on 201 Created, otherwise Error with the raw body.
        /// </summary>
        public async static Task<BloodMatchResponse> CreateBloodMatch(BloodMatchRequest bloodMatch, string startTime, string endTime, AccessTokenInfo token, EHR ehr)
        {
            string json;
            using (var client = APIHelper.CreateClient(ENDPOINT_CLINICAL_URI, token, null))
            {
                // The URL is formatted inside the client scope; ehr.Id fills {0} and the window
                // fills {1} and {2}.
                var url = string.Format(COMPOSITION_URI + "?templateId=c1edff4a-21e1-4196-83be-a4fe9b37fdc4&ehrId={0}&startTimeEvent={1}&endTimeEvent={2}", (object)ehr.Id, (object)startTime, (object)endTime);
                json = JsonConvert.SerializeObject(bloodMatch, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

                SyncDataToAnalizeItemsList dataInfo = DalvaRioConfiguration.IsDebug ? new SyncDataToAnalizeItemsList() : null;

                if (DalvaRioConfiguration.IsDebug)
                {
                    dataInfo.InicioRequisicao = DateTime.Now;
                    dataInfo.NomeRequisicao = "DailyHealth_templateId=fc2cbc95-1684-4374-8070-e917c57bb0cf";
                }

                using (HttpResponseMessage response = await Requests.RetryOnFault(() => client.PostAsync(url, new StringContent(json, Encoding.UTF8, APPLICATION_JSON))))
                {
                    if (DalvaRioConfiguration.IsDebug)
                    {
                        dataInfo.TerminoRequisicao = DateTime.Now;
                        dataInfo.Bodylength = response.Content.Headers.ContentLength.ToString();
                        DalvaRioApplication.SyncDataToAnalizeItemsList = null;
                        DalvaRioApplication.SyncDataToAnalizeItemsList = dataInfo;
                    }

                    if (response.StatusCode == System.Net.HttpStatusCode.Created)
                    {
                        var serverResponse = await response.Content.ReadAsStringAsync();

                        return new BloodMatchResponse
                        {
                            Response = JsonConvert.DeserializeObject<BloodMatch>(serverResponse)
                        };
                    }
                    else
                    {
                        var serverResponse = await response.Content.ReadAsStringAsync();

                        return new BloodMatchResponse
                        {
                            Error = new Error { Description = serverResponse },
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Uploads one file as multipart form data to the guardian token path and parses the
        /// returned URL object. Only 201 Created gives a Response; any other status gives Error
        /// with the raw body.
        /// </summary>
        public async static Task<AttachmentUploadResponse> UploadAttachment(byte[] image, AttachmentRequest request, AccessTokenInfo tokenInfo, LoginUserInfo loginInfo)
        {
            // The whole array is wrapped from offset 0 to its length, so image must be non-null.
            using (ByteArrayContent byteArrayContent = new ByteArrayContent(image, 0, image.Length))
            {
                SyncDataToAnalizeItemsList dataInfo = DalvaRioConfiguration.IsDebug ? new SyncDataToAnalizeItemsList() : null;

                if (DalvaRioConfiguration.IsDebug)
                {
                    dataInfo.InicioRequisicao = DateTime.Now;
                    dataInfo.NomeRequisicao = "UploadAttachment";
                }

                using (var client = APIHelper.CreateClient(ENDPOINT_GUARDIAN_API_URI, tokenInfo, loginInfo))
                {
                    client.DefaultRequestHeaders.Add("Cookie", "JSESSIONID=sessionId");

                    using (var multiPartContent = new MultipartFormDataContent())
                    {
                        // This message is never sent itself. It only carries the URI and the
                        // assembled multipart content into the lambda.
                        var requestMessage = new HttpRequestMessage(HttpMethod.Post, NETWORKPATH + tokenInfo.AccessTokenKey);
                        // The form fields are the file under "multimediaFile" with the request's
                        // FileName, a fixed "clinical" register id, the access token key, and the
                        // appliance value.
                        multiPartContent.Add(byteArrayContent, "multimediaFile", request.FileName);
                        multiPartContent.Add(new StringContent("clinical"), "applicationRegisterId");
                        multiPartContent.Add(new StringContent(tokenInfo.AccessTokenKey), "accessTokenKey");
                        multiPartContent.Add(new StringContent(request.Appliance), "appliance");

                        // The whole AttachmentRequest is also sent as JSON in the "context" field,
                        // minus its null properties.
                        var json = JsonConvert.SerializeObject(request, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                        multiPartContent.Add(new StringContent(json), "context");

                        requestMessage.Content = multiPartContent;

                        // A request message is sent only once, so each try sends a new one with the same content.
                        using (var response = await Requests.RetryOnFault(() => client.SendAsync(new HttpRequestMessage(HttpMethod.Post, requestMessage.RequestUri) { Content = requestMessage.Content })))
                        {
                            // The debug record is stored only on this branch, so failed uploads
                            // leave the previous record in place.
                            if (response.StatusCode == System.Net.HttpStatusCode.Created)
                            {
                                var jsonResponse = await response.Content.ReadAsStringAsync();

                                //Trata string: remove caracter "\" e o primeiro e o último caracter
                                jsonResponse = jsonResponse.Replace(@"\", "");
                                // The body arrives as a quoted JSON string. With backslashes
                                // removed, the outer quotes are cut: "{\"a\":1}" becomes "{"a":1}"
                                // and then {"a":1}. A body shorter than two characters makes these
                                // Substring calls throw.
                                jsonResponse = jsonResponse.Substring(1);
                                jsonResponse = jsonResponse.Substring(0, jsonResponse.Length - 1);

                                if (DalvaRioConfiguration.IsDebug)
                                {
                                    dataInfo.TerminoRequisicao = DateTime.Now;
                                    dataInfo.Bodylength = response.Content.Headers.ContentLength.ToString();
                                    DalvaRioApplication.SyncDataToAnalizeItemsList = null;
                                    DalvaRioApplication.SyncDataToAnalizeItemsList = dataInfo;
                                }

                                return new AttachmentUploadResponse
                                {
                                    Response = JsonConvert.DeserializeObject<AttachmentUrlObject>(jsonResponse)
                                };
                            }
                            else
                            {
                                // The error body is returned as text.
                                return new AttachmentUploadResponse
                                {
                                    Error = new Error { Description = await response.Content.ReadAsStringAsync() },
                                };
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fetches a scheduled service's status history from the care service by a POST with no
        /// body. Parsing and the choice between Response and Error are left to
        /// APIHelper.GetResponseAsync, with PaginationServiceStatus as the data type.
        /// </summary>
        public async static Task<ServiceStatusResponse> GetServiceStatusAsync(string uuid, AccessTokenInfo tokenInfo)
        {
            using (var client = APIHelper.CreateClient(ENDPOINT_CARE_API_URI, tokenInfo, null))
            {
                var url = "calendars/schedule/" + uuid + "/status/history";

                SyncDataToAnalizeItemsList dataInfo = DalvaRioConfiguration.IsDebug ? new SyncDataToAnalizeItemsList() : null;

                if (DalvaRioConfiguration.IsDebug)
                {
                    dataInfo.InicioRequisicao = DateTime.Now;
                    dataInfo.NomeRequisicao = "GetServiceStatusAsync";
                }

                // The uuid is joined into the path as given.
                using (HttpResponseMessage httpResponse = await Requests.RetryOnFault(() => client.PostAsync(url, null)))
                {
                    if (DalvaRioConfiguration.IsDebug)
                    {
                        dataInfo.TerminoRequisicao = DateTime.Now;
                        dataInfo.Bodylength = httpResponse.Content.Headers.ContentLength.ToString();
                        DalvaRioApplication.SyncDataToAnalizeItemsList = null;
                        DalvaRioApplication.SyncDataToAnalizeItemsList = dataInfo;
                    }

                    return await APIHelper.GetResponseAsync<ServiceStatusResponse, PaginationServiceStatus>(httpResponse, false);
                }
            }
        }

        /// <summary>
        /// Cancels a scheduled service by posting a multipart form with the reason and a fixed
        /// "client" value for cancelBy. Returns true for any 2xx status and false otherwise.
        /// </summary>
        public async static Task<bool> DeleteServiceAsync(string uuid, string reason, AccessTokenInfo tokenInfo, LoginUserInfo user)
        {
            using (var client = APIHelper.CreateClient(ENDPOINT_CARE_API_URI, tokenInfo, user))
            {
                using (var multiPartContent = new MultipartFormDataContent())
                {
                    var url = "calendars/schedule/" + uuid + "/delete";

                    SyncDataToAnalizeItemsList dataInfo = DalvaRioConfiguration.IsDebug ? new SyncDataToAnalizeItemsList() : null;

                    if (DalvaRioConfiguration.IsDebug)
                    {
                        dataInfo.InicioRequisicao = DateTime.Now;
                        dataInfo.NomeRequisicao = "DeleteServiceAsync";
                    }

                    // reason must be non-null, since StringContent is built from it directly.
                    multiPartContent.Add(new StringContent(reason), "reason");
                    multiPartContent.Add(new StringContent("client"), "cancelBy");

                    // The multipart content is created once outside the lambda, so any retry
                    // passes the same instance.
                    using (HttpResponseMessage response = await Requests.RetryOnFault(() => client.PostAsync(url, multiPartContent)))
                    {
                        if (DalvaRioConfiguration.IsDebug)
                        {
                            dataInfo.TerminoRequisicao = DateTime.Now;
                            dataInfo.Bodylength = response.Content.Headers.ContentLength.ToString();
                            DalvaRioApplication.SyncDataToAnalizeItemsList = null;
                            DalvaRioApplication.SyncDataToAnalizeItemsList = dataInfo;
                        }

                        if (response.IsSuccessStatusCode)
                        {
                            return true;
                        }

                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Posts a full DependentRequest to the dependent's party update path and returns
        /// DemographicsData on 201 Created, otherwise Error with the raw body. Unlike the
        /// image-only overload, this one parses the result.
        /// </summary>
        public async static Task<UpdatePatientResponse> UpdateDependent(string dependentUuid, DependentRequest request, AccessTokenInfo token, LoginUserInfo user)
        {
            var uri = string.Format(DEMOGRAPHICS_PARTY_UUID_UPDATE_URI, dependentUuid);

            SyncDataToAnalizeItemsList dataInfo = DalvaRioConfiguration.IsDebug ? new SyncDataToAnalizeItemsList() : null;

            if (DalvaRioConfiguration.IsDebug)
            {
                dataInfo.InicioRequisicao = DateTime.Now;
                dataInfo.NomeRequisicao = "UpdateDependent";
            }

            using (var client = APIHelper.CreateClient(ENDPOINT_CLINICAL_URI, token, user))
            {
                using (HttpResponseMessage response = await Requests.RetryOnFault(() => client.PostAsync(uri, new StringContent(JsonConvert.SerializeObject(request, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }), Encoding.UTF8, APPLICATION_JSON))))
                {
                    if (response.StatusCode == System.Net.HttpStatusCode.Created)
                    {
                        // The timing record is stored only on 201 Created, so a failed update
                        // leaves the previous request's record in place.
                        if (DalvaRioConfiguration.IsDebug)
                        {
                            dataInfo.TerminoRequisicao = DateTime.Now;
                            dataInfo.Bodylength = response.Content.Headers.ContentLength.ToString();
                            DalvaRioApplication.SyncDataToAnalizeItemsList = null;
                            DalvaRioApplication.SyncDataToAnalizeItemsList = dataInfo;
                        }

                        var serverResponse = await response.Content.ReadAsStringAsync();

                        return new UpdatePatientResponse
                        {
                            Response = JsonConvert.DeserializeObject<DemographicsData>(serverResponse)
                        };
                    }
                    else
                    {
                        var serverResponse = await response.Content.ReadAsStringAsync();

                        return new UpdatePatientResponse
                        {
                            Error = new Error { Description = serverResponse },
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Posts a PersonToNotifyRequest to the party update path of an existing emergency contact.
        /// Returns DemographicsData on 201 Created, otherwise Error with the raw body.
        /// </summary>
        public async static Task<UpdatePatientResponse> UpdatePersonEmergency(string personEmergencyUuid, PersonToNotifyRequest request, AccessTokenInfo token, LoginUserInfo user)
        {
            var uri = string.Format(DEMOGRAPHICS_PARTY_UUID_UPDATE_URI, personEmergencyUuid);
            using (var client = APIHelper.CreateClient(ENDPOINT_CLINICAL_URI, token, user))
            {

                SyncDataToAnalizeItemsList dataInfo = DalvaRioConfiguration.IsDebug ? new SyncDataToAnalizeItemsList() : null;

                if (DalvaRioConfiguration.IsDebug)
                {
                    dataInfo.InicioRequisicao = DateTime.Now;
                    dataInfo.NomeRequisicao = "UpdatePersonEmergency";
                }
                using (HttpResponseMessage response = await Requests.RetryOnFault(() => client.PostAsync(uri, new StringContent(JsonConvert.SerializeObject(request, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }), Encoding.UTF8, APPLICATION_JSON))))
                {
                    if (response.StatusCode == System.Net.HttpStatusCode.Created)
                    {
                        // As in the dependent update, timing is recorded only on success.
                        if (DalvaRioConfiguration.IsDebug)
                        {
                            dataInfo.TerminoRequisicao = DateTime.Now;
                            dataInfo.Bodylength = response.Content.Headers.ContentLength.ToString();
                            DalvaRioApplication.SyncDataToAnalizeItemsList = null;
                            DalvaRioApplication.SyncDataToAnalizeItemsList = dataInfo;
                        }

                        var serverResponse = await response.Content.ReadAsStringAsync();

                        return new UpdatePatientResponse
                        {
                            Response = JsonConvert.DeserializeObject<DemographicsData>(serverResponse)
                        };
                    }
                    else
                    {
                        var serverResponse = await response.Content.ReadAsStringAsync();

                        return new UpdatePatientResponse
                        {
                            Error = new Error { Description = serverResponse },
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Links a dependent to a person by posting the relationship to the guardian relationship
        /// path with the login token and user. Returns true on 201 Created or 200 OK and false for
        /// any other status.
        /// </summary>
        public async static Task<bool> CreateRelationshipWithDependent(SaveRelationshipRequest SaveRelationshipRequest)
        {
            var uri = PERSONRELATIONSHIP_URI;
            using (var client = APIHelper.CreateClient(ENDPOINT_GUARDIAN_MPI_URI, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo))
            {
                SyncDataToAnalizeItemsList dataInfo = DalvaRioConfiguration.IsDebug ? new SyncDataToAnalizeItemsList() : null;

                if (DalvaRioConfiguration.IsDebug)
                {
                    dataInfo.InicioRequisicao = DateTime.Now;
                    dataInfo.NomeRequisicao = "CreateRelationshipWithDependent";
                }
                using (HttpResponseMessage response = await Requests.RetryOnFault(() => client.PostAsync(uri, new StringContent(JsonConvert.SerializeObject(SaveRelationshipRequest, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }), Encoding.UTF8, APPLICATION_JSON))))
                {
                    if (response.StatusCode == System.Net.HttpStatusCode.Created || response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        // Timing is stored only when the link succeeds.
                        if (DalvaRioConfiguration.IsDebug)
                        {
                            dataInfo.TerminoRequisicao = DateTime.Now;
                            dataInfo.Bodylength = response.Content.Headers.ContentLength.ToString();
                            DalvaRioApplication.SyncDataToAnalizeItemsList = null;
                            DalvaRioApplication.SyncDataToAnalizeItemsList = dataInfo;
                        }

                        return true;
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// Searches a person's documents in resumed JSON format. It authenticates with the login
        /// token key in the query string, not with client headers. Returns the raw response for the
        /// caller to read and dispose.
        /// </summary>
        public async static Task<HttpResponseMessage> GetPersonalDocuments(string personUuid)
        {
            // Placeholder only; the awaited result replaces it before any use.
            HttpResponseMessage response = new HttpResponseMessage();
            // AccessTokenToLogin must be set, since its key is read here. For example, key K and
            // uuid U give "...findByPersonUuid?accessTokenKey=K&uuid=U&format=json-resumed".
            var uri = PERSONALDOCUMENTS_URI + DalvaRioApplication.AccessTokenToLogin.AccessTokenKey + "&uuid=" + personUuid + "&format=json-resumed";

            SyncDataToAnalizeItemsList dataInfo = DalvaRioConfiguration.IsDebug ? new SyncDataToAnalizeItemsList() : null;

            if (DalvaRioConfiguration.IsDebug)
            {
                dataInfo.InicioRequisicao = DateTime.Now;
                dataInfo.NomeRequisicao = "GetPersonalDocuments";
            }

            using (var client = APIHelper.CreateClient(ENDPOINT_GUARDIAN_MPI_URI, null, null))
            {
                // Removes whatever default headers CreateClient set, so the request carries only
                // the query-string token.
                client.DefaultRequestHeaders.Clear();

                response = await Requests.RetryOnFault(() => client.GetAsync(uri));
            }

            // The client is already disposed here. GetAsync buffered the body by default, so the
            // response can still be read by the caller.
            if (DalvaRioConfiguration.IsDebug)
            {
                dataInfo.TerminoRequisicao = DateTime.Now;
                dataInfo.Bodylength = response.Content.Headers.ContentLength.ToString();
                DalvaRioApplication.SyncDataToAnalizeItemsList = null;
                DalvaRioApplication.SyncDataToAnalizeItemsList = dataInfo;
            }

            return response;
        }

        /// <summary>
        /// Same flow as GetPersonalDocuments against the contacts search path, with the token key
        /// and uuid in the query.
        /// </summary>
        public async static Task<HttpResponseMessage> GetPersonalContacts(string personUuid)
        {
            HttpResponseMessage response = new HttpResponseMessage();
            var uri = PERSONALCONTACTS_URI + DalvaRioApplication.AccessTokenToLogin.AccessTokenKey + "&uuid=" + personUuid + "&format=json-resumed";

            SyncDataToAnalizeItemsList dataInfo = DalvaRioConfiguration.IsDebug ? new SyncDataToAnalizeItemsList() : null;

            if (DalvaRioConfiguration.IsDebug)
            {
                dataInfo.InicioRequisicao = DateTime.Now;
                dataInfo.NomeRequisicao = "GetPersonalContacts";
            }

            using (var client = APIHelper.CreateClient(ENDPOINT_GUARDIAN_MPI_URI, null, null))
            {
                // Default headers are cleared, so the query-string key is the only credential
                // sent.
                client.DefaultRequestHeaders.Clear();
                response = await Requests.RetryOnFault(() => client.GetAsync(uri));
            }

            if (DalvaRioConfiguration.IsDebug)
            {
                dataInfo.TerminoRequisicao = DateTime.Now;
                dataInfo.Bodylength = response.Content.Headers.ContentLength.ToString();
                DalvaRioApplication.SyncDataToAnalizeItemsList = null;
                DalvaRioApplication.SyncDataToAnalizeItemsList = dataInfo;
            }

            return response;
        }

        /// <summary>
        /// Searches partners by location and text on the care service and returns one page, parsed
        /// by APIHelper.GetResponseAsync as PaginatedPartners. agreementHealthIdAlternative is
        /// fixed in the query.
        /// </summary>
        public async static Task<PartnersPaginatedResponse> GetPartnersAsync(GetPartnersRequest request, AccessTokenInfo token, LoginUserInfo loginUserInfo)
        {
            // Nine values for placeholders {0} to {8}, in the order of the format below; the token
            // key takes {4}. A null entry formats as empty text, for example
            // "q=&accessTokenKey=…".
            string[] vs = new string[] { request.Country, request.State, request.City, request.Q, token.AccessTokenKey,
                request.Format, request.LikedOnly.ToString(), request.Page, request.Size.ToString()
            };
            var uri = string.Format("partners/search/findByFullIndex?country={0}&state={1}&city={2}&q={3}&accessTokenKey={4}&format={5}&likedOnly={6}&page={7}&size={8}&agreementHealthIdAlternative=valmebex-card",
                                                                                      vs);

            using (var client = APIHelper.CreateClient(ENDPOINT_CARE_API_URI, token, loginUserInfo))
            {
                SyncDataToAnalizeItemsList dataInfo = DalvaRioConfiguration.IsDebug ? new SyncDataToAnalizeItemsList() : null;

                if (DalvaRioConfiguration.IsDebug)
                {
                    dataInfo.InicioRequisicao = DateTime.Now;
                    dataInfo.NomeRequisicao = "GetPartnerAsync";
                }

                // Clearing the default headers leaves the token only in the query string.
                client.DefaultRequestHeaders.Clear();
                using (HttpResponseMessage response = await Requests.RetryOnFault(() => client.GetAsync(uri)))
                {
                    if (DalvaRioConfiguration.IsDebug)
                    {
                        dataInfo.TerminoRequisicao = DateTime.Now;
                        dataInfo.Bodylength = response.Content.Headers.ContentLength.ToString();
                        DalvaRioApplication.SyncDataToAnalizeItemsList = null;
                        DalvaRioApplication.SyncDataToAnalizeItemsList = dataInfo;
                    }

                    return await APIHelper.GetResponseAsync<PartnersPaginatedResponse, PaginatedPartners>(response, false);
                }
            }
        }

        /// <summary>
        /// Searches cities that have partners for an agreement type. The token key comes from the
        /// request object, and the client is created with no token or user.
        /// </summary>
        public async static Task<CitiesWithPartnersPaginatedResponse> GetCitiesWithContainsPartinersAsync(GetCitieWithPartnersRequest request)
        {
            // Interpolation inserts each value as given, with a null property printing as empty
            // text; for example a null Q gives "q=&page=…".
            var uri = "cities/search/findByFullIndexWithAgreementHealthType?"
                      + $"q={request.Q}"
                      + $"&page={request.Page}"
                      + $"&sort={request.Sort}"
                      + $"&direction={request.Direction}"
                      + $"&accessTokenKey={request.AccessTokenKey}"
                      + $"&agreementType={request.AgreementType}";

            using (var client = APIHelper.CreateClient(ENDPOINT_CARE_API_URI, null, null))
            {
                SyncDataToAnalizeItemsList dataInfo = DalvaRioConfiguration.IsDebug ? new SyncDataToAnalizeItemsList() : null;

                if (DalvaRioConfiguration.IsDebug)
                {
                    dataInfo.InicioRequisicao = DateTime.Now;
                    dataInfo.NomeRequisicao = "CitiesWithContainsPartners";
                }

                using (HttpResponseMessage response = await Requests.RetryOnFault(() => client.GetAsync(uri)))
                {
                    if (DalvaRioConfiguration.IsDebug)
                    {
                        dataInfo.TerminoRequisicao = DateTime.Now;
                        dataInfo.Bodylength = response.Content.Headers.ContentLength.ToString();
                        DalvaRioApplication.SyncDataToAnalizeItemsList = null;
                        DalvaRioApplication.SyncDataToAnalizeItemsList = dataInfo;
                    }

                    return await APIHelper.GetResponseAsync<CitiesWithPartnersPaginatedResponse, PaginatedCitiesWithPartners>(response, false);
                }
            }
        }

        /// <summary>
        /// Registers a like-type reaction on a partner. EvaluatePartner and CommentPartner post to
        /// the same path and differ only in the request type serialized. The response is parsed as
        /// Reaction by APIHelper.GetResponseAsync.
        /// </summary>
        public async static Task<ReactionResponse> FavoritePartner(FirstReactionRequest request, AccessTokenInfo token, LoginUserInfo loginUserInfo)
        {
            var uri = "reactions/register?format=json-resumed";
            using (var client = APIHelper.CreateClient(ENDPOINT_CARE_API_URI, token, loginUserInfo))
            {
                var json = JsonConvert.SerializeObject(request, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                using (HttpResponseMessage response = await Requests.RetryOnFault(() => client.PostAsync(uri, new StringContent(json, Encoding.UTF8, APPLICATION_JSON))))
                {
                    // The body is read here, and it stays buffered for any later read of the same
                    // response.
                    var serverResponse = await response.Content.ReadAsStringAsync();

                    return await APIHelper.GetResponseAsync<ReactionResponse, Reaction>(response, false);
                }
            }
        }

        /// <summary>
        /// Deletes a composition from the given EHR with a single DeleteAsync, without
        /// RetryOnFault, and returns the raw response to the caller.
        /// </summary>
        public async static Task<HttpResponseMessage> DeleteComposition(string composition, string ehrId, AccessTokenInfo token, LoginUserInfo loginUserInfo)
        {
            // Both ids are joined into the path and query as given.
            var uri = "composition/" + composition + "?ehrId=" + ehrId;
            using (var client = APIHelper.CreateClient(ENDPOINT_CLINICAL_URI, token, loginUserInfo))
            {
                SyncDataToAnalizeItemsList dataInfo = DalvaRioConfiguration.IsDebug ? new SyncDataToAnalizeItemsList() : null;

                if (DalvaRioConfiguration.IsDebug)
                {
                    dataInfo.InicioRequisicao = DateTime.Now;
                    dataInfo.NomeRequisicao = "DeleteComposition";
                }

                var sucess = await client.DeleteAsync(uri);

                if (DalvaRioConfiguration.IsDebug)
                {
                    dataInfo.TerminoRequisicao = DateTime.Now;
                    dataInfo.Bodylength = sucess.Content.Headers.ContentLength.ToString();
                    DalvaRioApplication.SyncDataToAnalizeItemsList = null;
                    DalvaRioApplication.SyncDataToAnalizeItemsList = dataInfo;
                }

                return sucess;
            }
        }

        /// <summary>
        /// Same registration path as FavoritePartner, carrying an EvaluatePartnerRequest. Null
        /// fields are omitted from the body.
        /// </summary>
        public async static Task<ReactionResponse> EvaluatePartner(EvaluatePartnerRequest request, AccessTokenInfo token, LoginUserInfo loginUserInfo)
        {
            var uri = "reactions/register?format=json-resumed";
            using (var client = APIHelper.CreateClient(ENDPOINT_CARE_API_URI, token, loginUserInfo))
            {
                var json = JsonConvert.SerializeObject(request, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                using (HttpResponseMessage response = await Requests.RetryOnFault(() => client.PostAsync(uri, new StringContent(json, Encoding.UTF8, APPLICATION_JSON))))
                {
                    return await APIHelper.GetResponseAsync<ReactionResponse, Reaction>(response, false);
                }
            }
        }

        /// <summary>
        /// Same registration path as FavoritePartner, carrying a CommentPartnerRequest.
        /// </summary>
        public async static Task<ReactionResponse> CommentPartner(CommentPartnerRequest request, AccessTokenInfo token, LoginUserInfo loginUserInfo)
        {
            var uri = "reactions/register?format=json-resumed";
            using (var client = APIHelper.CreateClient(ENDPOINT_CARE_API_URI, token, loginUserInfo))
            {
                var json = JsonConvert.SerializeObject(request, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                using (HttpResponseMessage response = await Requests.RetryOnFault(() => client.PostAsync(uri, new StringContent(json, Encoding.UTF8, APPLICATION_JSON))))
                {
                    return await APIHelper.GetResponseAsync<ReactionResponse, Reaction>(response, false);
                }
            }
        }

        /// <summary>
        /// Changes an existing reaction by a POST with no body to the reaction's change path; the
        /// result is parsed as Reaction.
        /// </summary>
        public async static Task<ReactionResponse> UpdateFavoritePartner(string reactionUuid, AccessTokenInfo token, LoginUserInfo loginUserInfo)
        {
            var uri = "reactions/change/" + reactionUuid + "?format=json-resumed";
            using (var client = APIHelper.CreateClient(ENDPOINT_CARE_API_URI, token, loginUserInfo))
            {
                using (HttpResponseMessage response = await Requests.RetryOnFault(() => client.PostAsync(uri, null)))
                {
                    return await APIHelper.GetResponseAsync<ReactionResponse, Reaction>(response, false);
                }
            }
        }

        /// <summary>
        /// Creates the folder.
        /// </summary>
        /// <returns>The server response.</returns>
        public async static Task<HttpResponseMessage> CreateFolder(string ehrId, string type)
        {
            // Placeholder only; it is replaced by the result of the post.
            HttpResponseMessage response = new HttpResponseMessage();
            // Builds a root "/" folder holding one subfolder named "/TXA-0121/" plus type; for
            // example type "X" yields the value "/TXA-0121/X". type is placed in the JSON text
            // unescaped, so it must not contain characters that need JSON escaping.
            var folderBody = "{\"atClass\": \"FOLDER\", \"name\": {\"atClass\": \"DV_TEXT\", \"value\": \"/\"}, " +
                              "\"folders\": [{\"atClass\": \"FOLDER\", \"name\": {\"atClass\": \"DV_TEXT\", \"value\": \"/TXA-0121/" + type + "\"}}]}";
            var uri = string.Format(EHR_FOLDER_URI, ehrId);
            // The content is created once outside the lambda and disposed after the call returns,
            // while the response goes back to the caller.
            using (var param = new StringContent(folderBody, Encoding.UTF8, APPLICATION_JSON))
            {
                using (var client = APIHelper.CreateClient(ENDPOINT_CLINICAL_URI, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo))
                {
                    SyncDataToAnalizeItemsList dataInfo = DalvaRioConfiguration.IsDebug ? new SyncDataToAnalizeItemsList() : null;

                    if (DalvaRioConfiguration.IsDebug)
                    {
                        dataInfo.InicioRequisicao = DateTime.Now;
                        dataInfo.NomeRequisicao = "CreateFolder";
                    }

                    // Timing is stored whatever the status; success checks are left to the caller.
                    response = await Requests.RetryOnFault(() => client.PostAsync(uri, param));

                    if (DalvaRioConfiguration.IsDebug)
                    {
                        dataInfo.TerminoRequisicao = DateTime.Now;
                        dataInfo.Bodylength = response.Content.Headers.ContentLength.ToString();
                        DalvaRioApplication.SyncDataToAnalizeItemsList = null;
                        DalvaRioApplication.SyncDataToAnalizeItemsList = dataInfo;
                    }
                }
            }

            return response;
        }

        /// <summary>
        /// Creates the folder.
        /// </summary>
        /// <returns>The server response.</returns>
        public async static Task<HttpResponseMessage> CreateFolder(string ehrId)
        {
            // Same folder shape as the two-argument CreateFolder, with the subfolder code fixed,
            // so it matches calling that overload with "TXA-0803".
            var bodyJson = "{\"atClass\": \"FOLDER\", \"name\": {\"atClass\": \"DV_TEXT\", \"value\": \"/\"}, " +
                              "\"folders\": [{\"atClass\": \"FOLDER\", \"name\": {\"atClass\": \"DV_TEXT\", \"value\": \"/TXA-0121/TXA-0803\"}}]}";
            var uri = string.Format(EHR_FOLDER_URI, ehrId);
            using (var param = new StringContent(bodyJson, Encoding.UTF8, APPLICATION_JSON))
            {
                using (var client = APIHelper.CreateClient(ENDPOINT_CLINICAL_URI, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo))
                {
                    var response = new HttpResponseMessage();

                    SyncDataToAnalizeItemsList dataInfo = DalvaRioConfiguration.IsDebug ? new SyncDataToAnalizeItemsList() : null;

                    if (DalvaRioConfiguration.IsDebug)
                    {
                        dataInfo.InicioRequisicao = DateTime.Now;
                        dataInfo.NomeRequisicao = "CreateFolder";
                    }

                    // The returned response is not disposed here; the caller owns it.
                    response = await Requests.RetryOnFault(() => client.PostAsync(uri, param));

                    if (DalvaRioConfiguration.IsDebug)
                    {
                        dataInfo.TerminoRequisicao = DateTime.Now;
                        dataInfo.Bodylength = response.Content.Headers.ContentLength.ToString();
                        DalvaRioApplication.SyncDataToAnalizeItemsList = null;
                        DalvaRioApplication.SyncDataToAnalizeItemsList = dataInfo;
                    }

                    return response;
                }
            }
        }

        public async static Task<HttpResponseMessage> CreateFolderAllergy(string ehrId)
        {
            // Same folder shape with its own fixed subfolder code; only the code differs from the
            // other folder creators.
            var bodyJson = "{\"atClass\": \"FOLDER\", \"name\": {\"atClass\": \"DV_TEXT\", \"value\": \"/\"}, " +
                              "\"folders\": [{\"atClass\": \"FOLDER\", \"name\": {\"atClass\": \"DV_TEXT\", \"value\": \"/TXA-0121/TXA-0917\"}}]}";
            var uri = string.Format(EHR_FOLDER_URI, ehrId);
            using (var param = new StringContent(bodyJson, Encoding.UTF8, APPLICATION_JSON))
            {
                using (var client = APIHelper.CreateClient(ENDPOINT_CLINICAL_URI, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo))
                {
                    var response = new HttpResponseMessage();

                    SyncDataToAnalizeItemsList dataInfo = DalvaRioConfiguration.IsDebug ? new SyncDataToAnalizeItemsList() : null;

                    if (DalvaRioConfiguration.IsDebug)
                    {
                        dataInfo.InicioRequisicao = DateTime.Now;
                        dataInfo.NomeRequisicao = "CreateBloodMatch";
                    }

                    response = await Requests.RetryOnFault(() => client.PostAsync(uri, param));

                    if (DalvaRioConfiguration.IsDebug)
                    {
                        dataInfo.TerminoRequisicao = DateTime.Now;
                        dataInfo.Bodylength = response.Content.Headers.ContentLength.ToString();
                        DalvaRioApplication.SyncDataToAnalizeItemsList = null;
                        DalvaRioApplication.SyncDataToAnalizeItemsList = dataInfo;
                    }

                    return response;
                }
            }
        }

        /// <summary>
        /// Shares its name with the composition-posting CreateBloodMatch above. This overload posts
        /// a folder body with its own fixed subfolder code and returns the raw response.
        /// </summary>
        public async static Task<HttpResponseMessage> CreateBloodMatch(string ehrId)
        {
            var bodyJson = "{\"atClass\": \"FOLDER\", \"name\": {\"atClass\": \"DV_TEXT\", \"value\": \"/\"}, " +
                              "\"folders\": [{\"atClass\": \"FOLDER\", \"name\": {\"atClass\": \"DV_TEXT\", \"value\": \"/TXA-0121/TXA-0922\"}}]}";
            var uri = string.Format(EHR_FOLDER_URI, ehrId);
            using (var param = new StringContent(bodyJson, Encoding.UTF8, APPLICATION_JSON))
            {
                using (var client = APIHelper.CreateClient(ENDPOINT_CLINICAL_URI, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo))
                {
                    var response = new HttpResponseMessage();

                    SyncDataToAnalizeItemsList dataInfo = DalvaRioConfiguration.IsDebug ? new SyncDataToAnalizeItemsList() : null;

                    if (DalvaRioConfiguration.IsDebug)
                    {
                        dataInfo.InicioRequisicao = DateTime.Now;
                        dataInfo.NomeRequisicao = "CreateBloodMatch";
                    }

                    response = await Requests.RetryOnFault(() => client.PostAsync(uri, param));

                    if (DalvaRioConfiguration.IsDebug)
                    {
                        dataInfo.TerminoRequisicao = DateTime.Now;
                        dataInfo.Bodylength = response.Content.Headers.ContentLength.ToString();
                        DalvaRioApplication.SyncDataToAnalizeItemsList = null;
                        DalvaRioApplication.SyncDataToAnalizeItemsList = dataInfo;
                    }

                    return response;
                }
            }
        }

        /// <summary>
        /// Folder creator with its own fixed subfolder code; same request flow as the other folder
        /// creators.
        /// </summary>
        public async static Task<HttpResponseMessage> CreateFolderDisease(string ehrId)
        {
            var bodyJson = "{\"atClass\": \"FOLDER\", \"name\": {\"atClass\": \"DV_TEXT\", \"value\": \"/\"}, " +
                              "\"folders\": [{\"atClass\": \"FOLDER\", \"name\": {\"atClass\": \"DV_TEXT\", \"value\": \"/TXA-0121/TXA-1319\"}}]}";
            var uri = string.Format(EHR_FOLDER_URI, ehrId);
            using (var param = new StringContent(bodyJson, Encoding.UTF8, APPLICATION_JSON))
            {
                using (var client = APIHelper.CreateClient(ENDPOINT_CLINICAL_URI, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo))
                {
                    var response = new HttpResponseMessage();

                    SyncDataToAnalizeItemsList dataInfo = DalvaRioConfiguration.IsDebug ? new SyncDataToAnalizeItemsList() : null;

                    if (DalvaRioConfiguration.IsDebug)
                    {
                        dataInfo.InicioRequisicao = DateTime.Now;
                        dataInfo.NomeRequisicao = "CreateFolderDisease";
                    }

                    response = await Requests.RetryOnFault(() => client.PostAsync(uri, param));

                    if (DalvaRioConfiguration.IsDebug)
                    {
                        dataInfo.TerminoRequisicao = DateTime.Now;
                        dataInfo.Bodylength = response.Content.Headers.ContentLength.ToString();
                        DalvaRioApplication.SyncDataToAnalizeItemsList = null;
                        DalvaRioApplication.SyncDataToAnalizeItemsList = dataInfo;
                    }

                    return response;
                }
            }
        }

        /// <summary>
        /// Folder creator with its own fixed subfolder code; same request flow as the other folder
        /// creators.
        /// </summary>
        public async static Task<HttpResponseMessage> CreateFolderMedicine(string ehrId)
        {
            var bodyJson = "{\"atClass\": \"FOLDER\", \"name\": {\"atClass\": \"DV_TEXT\", \"value\": \"/\"}, " +
                              "\"folders\": [{\"atClass\": \"FOLDER\", \"name\": {\"atClass\": \"DV_TEXT\", \"value\": \"/TXA-0121/TXA-0898\"}}]}";
            var uri = string.Format(EHR_FOLDER_URI, ehrId);
            using (var param = new StringContent(bodyJson, Encoding.UTF8, APPLICATION_JSON))
            {
                using (var client = APIHelper.CreateClient(ENDPOINT_CLINICAL_URI, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo))
                {
                    var response = new HttpResponseMessage();

                    SyncDataToAnalizeItemsList dataInfo = DalvaRioConfiguration.IsDebug ? new SyncDataToAnalizeItemsList() : null;

                    if (DalvaRioConfiguration.IsDebug)
                    {
                        dataInfo.InicioRequisicao = DateTime.Now;
                        dataInfo.NomeRequisicao = "CreateFolderMedicine";
                    }

                    response = await Requests.RetryOnFault(() => client.PostAsync(uri, param));

                    if (DalvaRioConfiguration.IsDebug)
                    {
                        dataInfo.TerminoRequisicao = DateTime.Now;
                        dataInfo.Bodylength = response.Content.Headers.ContentLength.ToString();
                        DalvaRioApplication.SyncDataToAnalizeItemsList = null;
                        DalvaRioApplication.SyncDataToAnalizeItemsList = dataInfo;
                    }

                    return response;
                }
            }
        }

        /// <summary>
        /// Files a composition into a folder by a POST with no body, using the login token and
        /// user. Returns the raw response without checking its status.
        /// </summary>
        public async static Task<HttpResponseMessage> AssociateFolder(string folderId, string compositionId)
        {
            var uri = string.Format(AFFILIATE_FOLDER_URI, folderId, compositionId);
            using (var client = APIHelper.CreateClient(ENDPOINT_CLINICAL_URI, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo))
            {
                var response = new HttpResponseMessage();

                SyncDataToAnalizeItemsList dataInfo = DalvaRioConfiguration.IsDebug ? new SyncDataToAnalizeItemsList() : null;

                if (DalvaRioConfiguration.IsDebug)
                {
                    dataInfo.InicioRequisicao = DateTime.Now;
                    dataInfo.NomeRequisicao = "AssociateFolder";
                }

                response = await Requests.RetryOnFault(() => client.PostAsync(uri, null));

                if (DalvaRioConfiguration.IsDebug)
                {
                    dataInfo.TerminoRequisicao = DateTime.Now;
                    dataInfo.Bodylength = response.Content.Headers.ContentLength.ToString();
                    DalvaRioApplication.SyncDataToAnalizeItemsList = null;
                    DalvaRioApplication.SyncDataToAnalizeItemsList = dataInfo;
                }

                return response;
            }
        }

        /// <summary>
        /// Creates the party for a person to notify by posting the request to the party path with
        /// the login credentials. Returns PersonToNotify on 201 Created, otherwise Error with the
        /// raw body.
        /// </summary>
        public async static Task<PersonToNotifyResponse> CreatePersonToNotify(PersonToNotifyRequest personToNotifyRequest)
        {
            // With no placeholders in the path, string.Format returns it unchanged.
            var uri = string.Format(DEMOGRAPHICS_PARTY_URI);
            using (var client = APIHelper.CreateClient(ENDPOINT_CLINICAL_URI, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo))
            {

                SyncDataToAnalizeItemsList dataInfo = DalvaRioConfiguration.IsDebug ? new SyncDataToAnalizeItemsList() : null;

                if (DalvaRioConfiguration.IsDebug)
                {
                    dataInfo.InicioRequisicao = DateTime.Now;
                    dataInfo.NomeRequisicao = "CreatePersonToNotify";
                }

                using (var response = await Requests.RetryOnFault(() => client.PostAsync(uri, new StringContent(JsonConvert.SerializeObject(personToNotifyRequest, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }), Encoding.UTF8, APPLICATION_JSON))))
                {
                    if (DalvaRioConfiguration.IsDebug)
                    {
                        dataInfo.TerminoRequisicao = DateTime.Now;
                        dataInfo.Bodylength = response.Content.Headers.ContentLength.ToString();
                        DalvaRioApplication.SyncDataToAnalizeItemsList = null;
                        DalvaRioApplication.SyncDataToAnalizeItemsList = dataInfo;
                    }

                    if (response.StatusCode == System.Net.HttpStatusCode.Created)
                    {
                        var serverResponse = await response.Content.ReadAsStringAsync();

                        return new PersonToNotifyResponse
                        {
                            Response = JsonConvert.DeserializeObject<PersonToNotify>(serverResponse)
                        };
                    }
                    else
                    {

                        var serverResponse = await response.Content.ReadAsStringAsync();

                        return new PersonToNotifyResponse
                        {
                            Error = new Error { Description = serverResponse },
                        };
                    }
                }
            }

        }

        /// <summary>
        /// Same relationship post as CreateRelationshipWithDependent, returning true on 201 or 200.
        /// Here the timing record is stored for any status.
        /// </summary>
        public async static Task<bool> CreateRelationshipWithPersonToNotify(SaveRelationshipRequest SaveRelationshipRequest)
        {
            var uri = PERSONRELATIONSHIP_URI;
            using (var client = APIHelper.CreateClient(ENDPOINT_GUARDIAN_MPI_URI, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo))
            {

                SyncDataToAnalizeItemsList dataInfo = DalvaRioConfiguration.IsDebug ? new SyncDataToAnalizeItemsList() : null;

                if (DalvaRioConfiguration.IsDebug)
                {
                    dataInfo.InicioRequisicao = DateTime.Now;
                    dataInfo.NomeRequisicao = "CreateRelationshipWithPersonToNotify";
                }

                using (HttpResponseMessage response = await Requests.RetryOnFault(() => client.PostAsync(uri, new StringContent(JsonConvert.SerializeObject(SaveRelationshipRequest, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }), Encoding.UTF8, APPLICATION_JSON))))
                {
                    if (DalvaRioConfiguration.IsDebug)
                    {
                        dataInfo.TerminoRequisicao = DateTime.Now;
                        dataInfo.Bodylength = response.Content.Headers.ContentLength.ToString();
                        DalvaRioApplication.SyncDataToAnalizeItemsList = null;
                        DalvaRioApplication.SyncDataToAnalizeItemsList = dataInfo;
                    }

                    if (response.StatusCode == System.Net.HttpStatusCode.Created || response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        return true;
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// Fetches a page of a person's relationships of one type, with all query values passed in
        /// by the caller, and returns the raw response.
        /// </summary>
        public async static Task<HttpResponseMessage> GetLastPersonToNotify(string personUuid, string relationshipType, string format, string page, string size, string sort, string direction, string accessTokenKey)
        {
            // The eight arguments fill {0} to {7} in parameter order, each as given; a null
            // argument formats as empty text.
            var uri = string.Format(GETPERSONTONOTIFY_URI, personUuid, relationshipType, format, page, size, sort, direction, accessTokenKey);
            using (var client = APIHelper.CreateClient(ENDPOINT_GUARDIAN_MPI_URI, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo))
            {
                HttpResponseMessage response = new HttpResponseMessage();

                // The default headers are cleared, so the accessTokenKey argument in the query is
                // what authenticates this request.
                client.DefaultRequestHeaders.Clear();

                SyncDataToAnalizeItemsList dataInfo = DalvaRioConfiguration.IsDebug ? new SyncDataToAnalizeItemsList() : null;

                if (DalvaRioConfiguration.IsDebug)
                {
                    dataInfo.InicioRequisicao = DateTime.Now;
                    dataInfo.NomeRequisicao = "GetLastPersonToNotify";
                }

                response = await Requests.RetryOnFault(() => client.GetAsync(uri));

                if (DalvaRioConfiguration.IsDebug)
                {
                    dataInfo.TerminoRequisicao = DateTime.Now;
                    dataInfo.Bodylength = response.Content.Headers.ContentLength.ToString();
                    DalvaRioApplication.SyncDataToAnalizeItemsList = null;
                    DalvaRioApplication.SyncDataToAnalizeItemsList = dataInfo;
                }

                return response;
            }
        }


        /// <summary>
        /// Removes a person to notify by a POST with no body to the delete path, and returns the
        /// raw response for the caller to check.
        /// </summary>
        public async static Task<HttpResponseMessage> DeletePersonToNotify(string personToNotifyId)
        {
            var uri = string.Format(POSTPERSONTONOTIFY_URI, personToNotifyId);
            using (var client = APIHelper.CreateClient(ENDPOINT_GUARDIAN_MPI_URI, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo))
            {
                var response = new HttpResponseMessage();

                SyncDataToAnalizeItemsList dataInfo = DalvaRioConfiguration.IsDebug ? new SyncDataToAnalizeItemsList() : null;

                if (DalvaRioConfiguration.IsDebug)
                {
                    dataInfo.InicioRequisicao = DateTime.Now;
                    dataInfo.NomeRequisicao = "DeletePersonToNotify";
                }

                response = await Requests.RetryOnFault(() => client.PostAsync(uri, null));

                if (DalvaRioConfiguration.IsDebug)
                {
                    dataInfo.TerminoRequisicao = DateTime.Now;
                    dataInfo.Bodylength = response.Content.Headers.ContentLength.ToString();
                    DalvaRioApplication.SyncDataToAnalizeItemsList = null;
                    DalvaRioApplication.SyncDataToAnalizeItemsList = dataInfo;
                }

                return response;
            }
        }

        /// <summary>
        /// Fetches complete compositions of a template within a period and returns the raw
        /// response. _partySelf defaults to null, which string.Format prints as empty text, for
        /// example "...&amp;isPartySelf=&amp;status=COMPLETE".
        /// </summary>
        public async static Task<HttpResponseMessage> GetCompositionsWithUrls(string _template, string _namespace, string _startPeriod, string _endPeriod, string _contentjson, string _resultList, string _partySelf = null)
        {
            // Seven arguments fill {0} to {6} in order; page size and status come from the
            // constant itself.
            var uri = string.Format(GETCOMPOSITIONSWITHTEMPLATE_URI, _template, _namespace, _startPeriod, _endPeriod, _contentjson, _resultList, _partySelf);
            using (var client = APIHelper.CreateClient(ENDPOINT_CLINICAL_URI, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo))
            {
                var response = new HttpResponseMessage();

                SyncDataToAnalizeItemsList dataInfo = DalvaRioConfiguration.IsDebug ? new SyncDataToAnalizeItemsList() : null;

                if (DalvaRioConfiguration.IsDebug)
                {
                    dataInfo.InicioRequisicao = DateTime.Now;
                    dataInfo.NomeRequisicao = "GetCompositionsWithUrls";
                }

                response = await Requests.RetryOnFault(() => client.GetAsync(uri));

                if (DalvaRioConfiguration.IsDebug)
                {
                    dataInfo.TerminoRequisicao = DateTime.Now;
                    dataInfo.Bodylength = response.Content.Headers.ContentLength.ToString();
                    DalvaRioApplication.SyncDataToAnalizeItemsList = null;
                    DalvaRioApplication.SyncDataToAnalizeItemsList = dataInfo;
                }

                return response;
            }
        }
    }
}
