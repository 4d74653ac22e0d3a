/*
 * Plain data object that Newtonsoft.Json fills from the JSON keys urlCwGED and code.
 */
using Newtonsoft.Json;

namespace DalvaRio.Service.APIObjects
{
    public class AttachmentUrlObject
    {
        [JsonProperty(PropertyName = "urlCwGED")]
        public string Url { get; set; }

        [JsonProperty(PropertyName = "code")]
        public string Code { get; set; }
    }
}
