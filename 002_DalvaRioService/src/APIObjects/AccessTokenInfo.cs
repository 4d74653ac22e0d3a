/*
 * Describes the JSON reply that carries an access token together with status codes, error text and
 * a redirect target; Newtonsoft.Json fills each property from the key in its JsonProperty
 * attribute, and a key missing from the reply leaves its property null.
 */
using Newtonsoft.Json;
using System;

namespace DalvaRio.Service.APIObjects
{
    public class AccessTokenInfo
    {

        [JsonProperty(PropertyName = "com.sytario.common.web.response.ResponseHttpGeneral")]
        public string ResponseHttpGeneral { get; set; }

        [JsonProperty(PropertyName = "code")]
        public string Code { get; set; }

        [JsonProperty(PropertyName = "specificCode")]
        public string SpecificCode { get; set; }

        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }

        [JsonProperty(PropertyName = "stacktrace")]
        public string Stacktrace { get; set; }

        [JsonProperty(PropertyName = "redirectUrl")]
        public string RedirectUrl { get; set; }

        [JsonProperty(PropertyName = "meta")]
        public string Meta { get; set; }

        [JsonProperty(PropertyName = "action")]
        public string Action { get; set; }

        [JsonProperty(PropertyName = "accessTokenKey")]
        public string AccessTokenKey { get; set; }

        [JsonProperty(PropertyName = "content")]
        public string Content { get; set; }

        [JsonProperty(PropertyName = "codeResultHttp")]
        public string codeResultHttp { get; set; }

        [JsonProperty(PropertyName = "exception")]
        public string Exception { get; set; }

        /// <summary>
        /// Nullable, so a reply with no expiration, or with a null one, maps to null instead of
        /// DateTime.MinValue.
        /// </summary>
        [JsonProperty(PropertyName = "expiration")]
        public DateTime? Expiration { get; set; }
    }
}
