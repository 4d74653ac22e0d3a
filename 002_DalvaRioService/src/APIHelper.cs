using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.APIRequest;
using DalvaRio.Service.APIResponseBase;
using DalvaRio.Service.Helpers;
using DalvaRio.Service.Infra;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace DalvaRio.Service
{
    /// <summary>
    /// Builds the HttpClient every service call uses, reads typed answers, and makes the token and
    /// validation-code calls of the guardian API. The session token travels in the request header
    /// "accessTokenKey"; calls that clear the default headers put it in the query instead.
    /// </summary>
    public static class APIHelper
    {
        private const string ENDPOINT_GUARDIAN_API_URI = "https://guardian.example/restapi/v1/";
        private const string APPLICATION_JSON = "application/json";
        private const string ACCESS_TOKEN_HEADER = "accessTokenKey";
        private const string ACCESS_TOKEN_URI = "token/generate?clientKey={0}";
        private const string RENEW_ACCESS_TOKEN_URI = "token/renew?expiresIn={0}";
        private const string GENERATE_CODE_URI = "validationCode/generate";
        private const string VALIDATE_CODE_URI = "validationCode/check";
        private const string PROFILE_IMAGE_URI = "users/{0}/imageProfile?accessTokenKey={1}";

        /// <summary>
        /// The client's BaseAddress is baseUri as the server setting rewrites it, so relative paths
        /// go under the original host's prefix. A token with a key is sent in the accessTokenKey
        /// header; the token alone names the session, so user adds nothing to the request.
        /// </summary>
        public static HttpClient CreateClient(string baseUri, AccessTokenInfo token, LoginUserInfo user)
        {
            var client = new HttpClient
            {
                BaseAddress = new Uri(DalvaRioConfiguration.ServerUrl(baseUri))
            };

            if (!string.IsNullOrEmpty(token?.AccessTokenKey))
                client.DefaultRequestHeaders.TryAddWithoutValidation(ACCESS_TOKEN_HEADER, token.AccessTokenKey);

            return client;
        }

        /// <summary>
        /// Any 2xx status gives Response read from the body, as plain JSON of TData or, when
        /// mapObject is true, unwrapped by MapObject. Any other status gives Error with the body.
        /// The response is left for the caller to dispose.
        /// </summary>
        public async static Task<TResponse> GetResponseAsync<TResponse, TData>(HttpResponseMessage response, bool mapObject)
            where TResponse : APIResponseBase<TData>, new()
            where TData : class, new()
        {
            var body = await response.Content.ReadAsStringAsync();

            if (response.IsSuccessStatusCode)
            {
                return new TResponse
                {
                    Response = mapObject ? new MapObject<TData>(body).SerializeToObject() : JsonConvert.DeserializeObject<TData>(body)
                };
            }

            return new TResponse
            {
                Error = new Error { Description = body }
            };
        }

        /// <summary>
        /// Asks a token for one passport client (login, register, forgot password, code generation
        /// or check). The token has no user until a login is made with it.
        /// </summary>
        public async static Task<AccessTokenResponse> GetAccessToken(string clientKey)
        {
            using (var client = CreateClient(ENDPOINT_GUARDIAN_API_URI, null, null))
            {
                var json = JsonConvert.SerializeObject(new FirstAccessTokenRequest());
                using (HttpResponseMessage response = await Requests.RetryOnFault(() => client.PostAsync(string.Format(ACCESS_TOKEN_URI, clientKey), new StringContent(json, Encoding.UTF8, APPLICATION_JSON))))
                {
                    return await GetResponseAsync<AccessTokenResponse, AccessTokenInfo>(response, false);
                }
            }
        }

        /// <summary>
        /// Extends the session token by expiresInSeconds; the answer carries the key and its new
        /// expiration.
        /// </summary>
        public async static Task<AccessTokenResponse> RenewAccessToken(int expiresInSeconds, AccessTokenInfo token)
        {
            using (var client = CreateClient(ENDPOINT_GUARDIAN_API_URI, token, null))
            {
                using (HttpResponseMessage response = await Requests.RetryOnFault(() => client.PostAsync(string.Format(RENEW_ACCESS_TOKEN_URI, expiresInSeconds), null)))
                {
                    return await GetResponseAsync<AccessTokenResponse, AccessTokenInfo>(response, false);
                }
            }
        }

        /// <summary>
        /// Has the server send a validation code to the user; true on any 2xx status.
        /// </summary>
        public async static Task<bool> GenerateCodeValidation(GenerateCodeRequest request, AccessTokenInfo token)
        {
            using (var client = CreateClient(ENDPOINT_GUARDIAN_API_URI, token, null))
            {
                var json = JsonConvert.SerializeObject(request, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                using (HttpResponseMessage response = await Requests.RetryOnFault(() => client.PostAsync(GENERATE_CODE_URI, new StringContent(json, Encoding.UTF8, APPLICATION_JSON))))
                {
                    return response.IsSuccessStatusCode;
                }
            }
        }

        /// <summary>
        /// True on any 2xx status, which the server answers only for the code it sent.
        /// </summary>
        public async static Task<bool> ValidateCode(ValidateCodeRequest request, AccessTokenInfo token)
        {
            using (var client = CreateClient(ENDPOINT_GUARDIAN_API_URI, token, null))
            {
                var json = JsonConvert.SerializeObject(request, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                using (HttpResponseMessage response = await Requests.RetryOnFault(() => client.PostAsync(VALIDATE_CODE_URI, new StringContent(json, Encoding.UTF8, APPLICATION_JSON))))
                {
                    return response.IsSuccessStatusCode;
                }
            }
        }

        /// <summary>
        /// The user's profile image, or null when the server has none (any status but 2xx).
        /// </summary>
        public async static Task<byte[]> GetProfileImageByteArray(string uuid, AccessTokenInfo token)
        {
            using (var client = CreateClient(ENDPOINT_GUARDIAN_API_URI, token, null))
            {
                using (HttpResponseMessage response = await Requests.RetryOnFault(() => client.GetAsync(string.Format(PROFILE_IMAGE_URI, uuid, token.AccessTokenKey))))
                {
                    if (response.IsSuccessStatusCode)
                        return await response.Content.ReadAsByteArrayAsync();

                    return null;
                }
            }
        }

        /// <summary>
        /// The address of the user's profile image, with the token in the query so an image loader
        /// can fetch it without headers.
        /// </summary>
        public static Uri GetProfileImageUrl(string uuid, AccessTokenInfo token)
        {
            return new Uri(DalvaRioConfiguration.ServerUrl(ENDPOINT_GUARDIAN_API_URI + string.Format(PROFILE_IMAGE_URI, uuid, token.AccessTokenKey)));
        }

        /// <summary>
        /// Downloads the picture of a Google or Facebook account. A status other than 2xx throws
        /// HttpRequestException.
        /// </summary>
        public async static Task<ImageSource> GetSocialNetworkImageAsync(Uri uri)
        {
            using (var client = CreateClient(uri.AbsoluteUri, null, null))
            {
                var bytes = await Requests.RetryOnFault(() => client.GetByteArrayAsync(client.BaseAddress));

                return ImageSource.FromStream(() => new MemoryStream(bytes));
            }
        }
    }
}
