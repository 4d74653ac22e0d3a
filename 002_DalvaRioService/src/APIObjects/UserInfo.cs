/*
 * Carries a user's profile, contact, login and single-sign-on fields under the JSON keys named in
 * each attribute. Every value, including birthDay, is a plain string, so any format checking or
 * date parsing happens outside this type. A key absent from the JSON leaves its property null.
 */
using Newtonsoft.Json;

namespace DalvaRio.Service.APIObjects
{
    public class UserInfo
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("birthDay")]
        public string BirthDay { get; set; }

        [JsonProperty("gender")]
        public string Gender { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }

        [JsonProperty("countryCodeArea")]
        public string CountryCodeArea { get; set; }

        [JsonProperty("local")]
        public string Local { get; set; }

        [JsonProperty("number")]
        public string Number { get; set; }

        [JsonProperty("username")]
        public string Username { get; set; }

        /// <summary>
        /// Held as a plain string like every other field here; this type applies no hashing or
        /// masking of its own.
        /// </summary>
        [JsonProperty("password")]
        public string Password { get; set; }

        [JsonProperty("ssoSource")]
        public string SsoSource { get; set; }

        [JsonProperty("ssoId")]
        public string SsoId { get; set; }

        [JsonProperty("imgProfileUrl")]
        public string ImgProfileUrl { get; set; }

        [JsonProperty("domainUsed")]
        public string DomainUsed { get; set; }

        [JsonProperty("ssoAccessToken")]
        public string SsoAccessToken { get; set; }

        [JsonProperty("userAgent")]
        public string UserAgent { get; set; }
    }
}
