/*
 * Sends an account recovery request as email and locale under lowercase keys.
 */
using Newtonsoft.Json;

namespace DalvaRio.Service.APIObjects
{
    public class RecoveryAccount
    {
        [JsonProperty("email")]
        public string Email { get; set; }
        [JsonProperty("locale")]
        public string Locale { get; set; }

    }
}
