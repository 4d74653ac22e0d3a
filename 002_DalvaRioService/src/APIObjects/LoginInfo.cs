/*
 * Carries credentials and single sign-on data for a login exchange. Properties with JsonProperty
 * bind fixed camelCase keys. RefreshToken, ExpireIn and Picture have no attribute, so their keys
 * follow the property names and the serializer's naming settings.
 */
using Newtonsoft.Json;

namespace DalvaRio.Service.APIObjects
{
    public class LoginInfo
    {
        [JsonProperty(PropertyName = "username")]
        public string Username { get; set; }

        [JsonProperty(PropertyName = "password")]
        public string Password { get; set;  }

        [JsonProperty(PropertyName = "format")]
        public string Format { get; set; }

        [JsonProperty(PropertyName = "token")]
        public string Token { get; set; }

        /// <summary>
        /// ExternalSsoAccessToken and ExternalSsoID bind the shorter keys ssoAccessToken and ssoId,
        /// so renaming these properties leaves the JSON unchanged.
        /// </summary>
        [JsonProperty(PropertyName = "ssoAccessToken")]
        public string ExternalSsoAccessToken { get; set; }

        [JsonProperty(PropertyName = "ssoSource")]
        public string SsoSource { get; set; }

        [JsonProperty(PropertyName = "ssoId")]
        public string ExternalSsoID { get; set; }

        public string RefreshToken { get; set; }
        public string ExpireIn { get; set; }
        public string Picture { get; set; }
    }
}
