/*
 * Maps the JSON keys domainUsedIdAlternative, uuidPerson and uuidUser to AlternativeId, PersonId
 * and UserId, which stay strings rather than Guids.
 */
using Newtonsoft.Json;

using Xamarin.Forms;

namespace DalvaRio.Service.APIObjects
{
    public class UserIdentities
    {
        [JsonProperty(PropertyName = "domainUsedIdAlternative")]
        public string AlternativeId { get; set; }

        [JsonProperty(PropertyName = "uuidPerson")]
        public string PersonId { get; set; }

        [JsonProperty(PropertyName = "uuidUser")]
        public string UserId { get; set; }

    }
}
