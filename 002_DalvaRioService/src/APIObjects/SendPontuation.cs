/*
 * Carries a score posting for a person and a user: a 64-bit long amount, a score type, an i18n
 * source and a description, each bound to a camel-case JSON key.
 */
using Newtonsoft.Json;


namespace DalvaRio.Service.APIObjects
{
    public class SendPontuation
    {
        [JsonProperty("uuidPerson")]
        public string UuidPerson { get; set; }

        [JsonProperty("uuidUser")]
        public string UuidUser { get; set; }

        [JsonProperty("value")]
        public long Value { get; set; }

        [JsonProperty("scoreType")]
        public string ScoreType { get; set; }

        [JsonProperty("i18nSource")]
        public string I18nSource { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }
    }
}
