/*
 * Three string fields mapped to the JSON keys actionAudit, uuidEntity and uuid; the property names
 * are spelled exactly like the keys.
 */
using System;

using Newtonsoft.Json;

namespace DalvaRio.Service.APIObjects
{
    public class ShowPriceOrPhone
    {
        [JsonProperty(PropertyName = "actionAudit")]
        public String actionAudit { get; set; }

        [JsonProperty(PropertyName = "uuidEntity")]
        public String uuidEntity { get; set; }

        [JsonProperty(PropertyName = "uuid")]
        public String uuid { get; set; }
    }
}
