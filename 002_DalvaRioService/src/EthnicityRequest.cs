/*
 * Sends an ethnicity value and an organisation identifier as two flat openEHR path keys. It has no
 * base class, so plain Json.NET serialization applies.
 */
using Newtonsoft.Json;

namespace DalvaRio.Service
{
    namespace APIRequest
    {
        
        public class EthnicityRequest
        {
            //Raca ou Cor
            [JsonProperty("[openEHR-DEMOGRAPHIC-PERSON.person-patient.v1]/details[at0001][openEHR-DEMOGRAPHIC-ITEM_TREE.person_details]/items[at0034]/value")]
            public string Ethnicity { get; set; }
            /// <summary>
            /// This key is the same as SocialNameRequest.Nameanddomain.
            /// </summary>
            [JsonProperty("[openEHR-DEMOGRAPHIC-ROLE.healthcare_provider_organisation.v1]/details[at0001]/items[at0010][openEHR-DEMOGRAPHIC-CLUSTER.provider_identifier.v1]/items[at0001]/value")]
            public string Nameanddomain { get; set; }
            public EthnicityRequest()
            {
               
            }
        }
    }
}
