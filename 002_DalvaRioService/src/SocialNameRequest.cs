/*
 * Sends a social name and an organisation identifier under flat openEHR path keys. The second key
 * matches the one used in EthnicityRequest and PersonToNotifyRequest exactly.
 */
using Newtonsoft.Json;

namespace DalvaRio.Service
{
    namespace APIRequest
    {
        public class SocialNameRequest
        {
            [JsonProperty("[openEHR-DEMOGRAPHIC-PERSON.person-patient.v1]/identities[at0002.1][openEHR-DEMOGRAPHIC-PARTY_IDENTITY.person_name.v1]/details[at0001]/items[at0002]/value")]
            public string SocialName { get; set; }
            [JsonProperty("[openEHR-DEMOGRAPHIC-ROLE.healthcare_provider_organisation.v1]/details[at0001]/items[at0010][openEHR-DEMOGRAPHIC-CLUSTER.provider_identifier.v1]/items[at0001]/value")]
            public string Nameanddomain { get; set; }
            public SocialNameRequest()
            {
               
            }
        }
    }
}
