/*
 * Defines the JSON shapes for sign-in. SocialLoginInfo sends a username and token with their SSO
 * source and format, LoginExternalInfo carries an external SSO id and access token, and Client
 * describes a client record with its uuids and resource id.
 */
using Newtonsoft.Json;

namespace DalvaRio.Service.APIObjects
{
    public class SocialLoginInfo
    {
        [JsonProperty(PropertyName = "username")]
        public string Username { get; set; }

        [JsonProperty(PropertyName = "token")]
        public string Token { get; set; }

        [JsonProperty(PropertyName = "ssoSource")]
        public string SsoSource { get; set; }

        [JsonProperty(PropertyName = "format")]
        public string Format { get; set; }
    }

    public class LoginExternalInfo
    {
        [JsonProperty(PropertyName = "ssoSource")]
        public string SsoSource { get; set; }

        /// <summary>
        /// The C# name ExternalSsoID differs from the JSON key "ssoId", so renaming the property
        /// leaves the wire format unchanged, but changing the attribute does change it.
        /// </summary>
        [JsonProperty(PropertyName = "ssoId")]
        public string ExternalSsoID { get; set; }

        [JsonProperty(PropertyName = "ssoAccessToken")]
        public string ExternalSsoAccessToken { get; set; }
    }

    public class Client
    {
        [JsonProperty("resourceId")]
        public int ResourceId { get; set; }
        
        [JsonProperty("name")]
        public string Name { get; set; }
        
        [JsonProperty("uuid")]
        public string Uuid { get; set; }
        
        [JsonProperty("idDomainAlternative")]
        public string IdDomainAlternative { get; set; }
        
        [JsonProperty("uuidPerson")]
        public string UuidPerson { get; set; }
    }
}
